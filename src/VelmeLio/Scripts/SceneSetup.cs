/*
 * Registers LoadScenes with Game during Awake, so Game decides when it runs; it then adds every
 * other scene, then every UI scene, then calls CleanUIScenes.
 */
using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.Scripts {
public class SceneSetup : MonoBehaviour {

	public string[] uiScenes;
	public string[] otherScenes;

	void Awake() {
		ULog.Log("Scene Setup Awake " + this.GetHashCode());
		Game.Instance.OnSceneLoaded(LoadScenes);
	}

	 public void LoadScenes() {
		foreach( string s in otherScenes ) {
			Game.Instance.AddScene(s);
		}
		foreach( string s in uiScenes) {
			Debug.Log("Loading scene: " + s);
			Game.Instance.AddUI(s);
		}
		Game.Instance.CleanUIScenes();
	}
}

}
