using UnityEngine;

namespace VelmeLio.UINew
{
	/// <summary>
	/// Base for elements that show an icon string beside a value text.
	/// </summary>
	public abstract class CustomUIElement : MonoBehaviour
	{
		/// <summary>
		/// The string inside the object that you search for to change its value.
		/// </summary>
		public abstract string Icon { get; set; }
		public abstract string ValueText { get; set; }
	}
}
