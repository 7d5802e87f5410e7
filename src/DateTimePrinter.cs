using TMPro;
using UnityEngine;

public class DateTimePrinter : MonoBehaviour {
	private TextMeshProUGUI m_text;

	private void Start() {
		m_text = GetComponent<TextMeshProUGUI>();
	}

	// Update is called once per frame
	void Update() {
		// The text is rebuilt from the calendar every frame, so it shows time as soon as it
		// passes.
		m_text.text = VelmeLio.Game.Instance.World.Calendar.ToString();
	}
}
