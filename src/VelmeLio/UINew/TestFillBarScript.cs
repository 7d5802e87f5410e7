/*
 * At start, creates barElementCount copies of a prefab under the layout and calls Init on each
 * copy's IBarItem to fill it with its test data.
 */
using UnityEngine;


namespace VelmeLio.UINew
{
	public class TestFillBarScript : MonoBehaviour
	{
		public RectTransform barLayout;
		public GameObject barElementPrefab;
		public int barElementCount;


		// Use this for initialization
		void Start()
		{
			TestFillBar();
		}

		private void TestFillBar()
		{
			for (int i = 0; i < barElementCount; i++)
			{
				GameObject go = Instantiate(barElementPrefab);
				go.transform.SetParent(barLayout, false);
				go.GetComponent<IBarItem>().Init();
			}
		}
	}
}
