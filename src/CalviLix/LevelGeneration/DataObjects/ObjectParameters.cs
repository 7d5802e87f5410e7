/*
 * Layer settings whose ConstructLayer always throws NotSupportedException, so no layer can be
 * built from this type.
 */
using System;

using UnityEngine;
namespace CalviLix.LevelGeneration.DataObjects {
    public class ObjectParameters : LayerParameters {
        public override LevelLayer ConstructLayer(LevelMap levelMap) {
            throw new NotSupportedException("Object layers are not supported.");
        }
    }
}
