/*
 * Asset that can be made from the editor's create menu, with an integer Id, a name, a width and
 * height, and an X and Y position. It holds data only and has no methods.
 */
using CalviLix.Json;
using VelmeLio.DataObjects;

using Newtonsoft.Json;
using System;

using UnityEngine;


namespace CalviLix.LevelGeneration.DataObjects {
    [CreateAssetMenu(fileName = "newPreparedObject", menuName = "VelmeLio/LevelGeneration/Prepared Object")]
    public class PreparedObjectData : ClayScriptableObject {
        public int Id;
        public string Name;
        public int Width;
        public int Heigth;
        public int X;
        public int Y;
    }
}
