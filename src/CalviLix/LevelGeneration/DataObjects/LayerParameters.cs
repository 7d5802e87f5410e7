/*
 * Abstract settings asset for one level layer; each subclass turns itself into a LevelLayer for a
 * given LevelMap.
 */
using UnityEngine;
using VelmeLio.DataObjects;


namespace CalviLix.LevelGeneration.DataObjects {
    [System.Serializable]
    public abstract class LayerParameters : ClayScriptableObject {

        public abstract LevelLayer ConstructLayer(LevelMap levelMap);
    }
}
