/*
 * Places a popup panel at a screen point, normally the mouse, and flips its pivot so the panel
 * opens away from the right and top screen edges. EnablePopup turns the object on or off and
 * chooses whether Update keeps following the mouse every frame. SetPopupPosition sets the pivot
 * first and then applies the origin offsets, mirrored on any flipped axis.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
	public class UIPopupToggler : MonoBehaviour
	{
		[SerializeField]
		private RectTransform popupRectTransform;
		[SerializeField]
		private RectTransform myCanvas;

		[SerializeField]
		private bool isEnabled;

		[SerializeField]
		private bool updatePosition;

		[SerializeField]
		private float xOriginOffset;
		[SerializeField]
		private float yOriginOffset;

		private int xOffsetMultiplier;
		private int yOffsetMultiplier;

		[SerializeField]
		private float xMargin;
		[SerializeField]
		private float yMargin;

		// Use this for initialization
		void Start()
		{
			if (popupRectTransform == null)
				popupRectTransform = transform as RectTransform;

		}

		// Update is called once per frame
		void Update()
		{
			if (isEnabled && updatePosition)
			{
				SetPopupPosition(Input.mousePosition);
			}
		}

		public void EnablePopup(bool enable, bool keepUpdatingPosition)
		{
			if (enable)
			{
				gameObject.SetActive(true);
				isEnabled = true;
			}
			else
			{
				gameObject.SetActive(false);
				isEnabled = false;
			}
			updatePosition = keepUpdatingPosition;
		}

		public void SetPopupPosition(Vector3 position)
		{

			SetCorrectPivot(position);

			// With a pivot of 1 the offset is subtracted, pushing the panel further left or down,
			// away from the point.
			if (popupRectTransform.pivot.x == 1)
				xOffsetMultiplier = -1;
			else
				xOffsetMultiplier = 1;

			if (popupRectTransform.pivot.y == 1)
				yOffsetMultiplier = -1;
			else
				yOffsetMultiplier = 1;

			Vector3 offsetPosition = new Vector3(position.x + xOriginOffset * xOffsetMultiplier, position.y + yOriginOffset * yOffsetMultiplier);
			popupRectTransform.position = offsetPosition;
		}

		private void SetCorrectPivot(Vector3 originPoint)
		{

			// Panel size is multiplied by the canvas lossy scale to compare in screen pixels. For
			// example, at width 1920 with a 300-wide panel, scale 1 and margin 20, any point past
			// x 1600 flips the pivot to the right.
			if (originPoint.x > Screen.width - popupRectTransform.sizeDelta.x * myCanvas.lossyScale.x - xMargin)
				popupRectTransform.pivot = new Vector2(1, popupRectTransform.pivot.y);
			else
				popupRectTransform.pivot = new Vector2(0, popupRectTransform.pivot.y);

			if (originPoint.y + popupRectTransform.sizeDelta.y * myCanvas.lossyScale.y + yMargin > Screen.height)
				popupRectTransform.pivot = new Vector2(popupRectTransform.pivot.x, 1);
			else
				popupRectTransform.pivot = new Vector2(popupRectTransform.pivot.x, 0);
		}

	}
}
