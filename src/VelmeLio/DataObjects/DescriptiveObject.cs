/*
 * Data asset base that adds a short name and a longer multi-line description to the Id.
 */
using UnityEngine;

namespace VelmeLio.DataObjects
{
    public class DescriptiveObject : ClayScriptableObject
    {
        public string ShortDesc;
        [TextArea(2, 10)]
        public string Description;

    }


}
