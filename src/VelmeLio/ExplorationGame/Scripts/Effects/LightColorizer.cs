/*
 * At Start, when randomizeColor is set, gives the first Light on this object or its children one
 * colorList entry picked uniformly. Integer Random.Range excludes its upper bound, so every index
 * can be picked.
 */
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts.Effects
{
    public class LightColorizer : MonoBehaviour
    {
        public Color[] colorList = new Color[] {
            Color.blue,
            Color.red,
            Color.white,
            Color.yellow
        };

        public bool randomizeColor = true;

        void Start()
        {
            if (!randomizeColor) return;
            var color = colorList[Random.Range(0, colorList.Length)];
            GetComponentInChildren<Light>().color = color;
        }
    }
}
