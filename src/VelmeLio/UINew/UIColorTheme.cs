using UnityEngine;

namespace VelmeLio.UINew
{
	/// <summary>
	/// Creates theme assets from the Create menu under VelmeLio.
	/// </summary>
	[CreateAssetMenu(fileName = "UIColorTheme", menuName = "VelmeLio/UI Color Theme", order = 1)]
	public class UIColorTheme : ScriptableObject
	{
		public Color primaryColor;
		public Color secondaryColor;
	}
}
