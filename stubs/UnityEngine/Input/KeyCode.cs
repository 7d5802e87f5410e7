// Stand-in for UnityEngine.KeyCode (Unity engine): the keys and mouse buttons src, the example and the tests use. Alpha0 to
// Alpha9 stand in a row (src counts keys from Alpha1), as do Mouse0 and Mouse1 (Input counts buttons from Mouse0).
namespace UnityEngine
{
    public enum KeyCode
    {
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        C,
        Space,
        Escape,
        LeftShift,
        RightShift,
        F8, F9, F10, F11, F12,
        Mouse0, Mouse1,
    }
}
