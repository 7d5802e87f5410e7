/*
 * Settings for path layers: bounds on path count and on path length, plus a PathMode.
 * ConstructLayer builds a PathLayer from the LevelMap alone.
 */
using UnityEngine;
namespace CalviLix.LevelGeneration.DataObjects {
    public class PathParameters : LayerParameters {
        [System.Serializable]
        public enum PathMode {
            FollowAndContinue,
            StartOver,
            RandomContinue
        }

        public int PathMaxCount;
        public int PathMinCount;

        public int PathMaxLen;
        public int PathMinLen;

        public PathMode Mode;
        public override LevelLayer ConstructLayer(LevelMap levelMap) {
            return new PathLayer(levelMap);
        }
    }
}
