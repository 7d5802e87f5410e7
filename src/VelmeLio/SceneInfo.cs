/*
 * Pairs a Unity scene with a dirty flag that starts false.
 */
using UnityEngine.SceneManagement;

namespace VelmeLio {
    public class SceneInfo {
        public Scene scene;
        public bool isDirty;

        public SceneInfo(Scene s) {
            this.scene = s;
        }
    }
}
