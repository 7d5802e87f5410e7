/*
 * Shows and hides a UI panel by fading its CanvasGroup and, optionally, sliding its RectTransform
 * between its starting anchored position and a serialized hidden position. Init records the
 * starting anchored position as the shown position and applies the start state at once, with no
 * animation. ToggleHide and SetHidden then run LeanTween move and fade tweens with the configured
 * durations, and both keep isHidden in step so that later toggles go the right way.
 */
using UnityEngine;

namespace VelmeLio.UINew
{
	public class CanvasHideToggler : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup canvasGroup;
		private Vector3 unhiddenPosition;
		[SerializeField]
		private Vector3 hiddenPosition;
		private RectTransform rectTransform;

		[SerializeField]
		private bool startHidden = true;

		[SerializeField]
		private bool useMoveAnim = true;

		[SerializeField]
		private float moveAnimTime = 1f;

		[SerializeField]
		private float fadeAnimTime = 1f;

		private bool isHidden = true;

		// Use this for initialization
		void Start()
		{
			Init();
		}

		void Init()
		{
			rectTransform = GetComponent<RectTransform>();
			unhiddenPosition = rectTransform.anchoredPosition;
			isHidden = startHidden;
			if (startHidden)
			{
				if (useMoveAnim)
				{
					rectTransform.anchoredPosition = hiddenPosition;
				}
				canvasGroup.alpha = 0;
			}
			else
			{
				canvasGroup.alpha = 1;
			}

			// Without the move animation both targets are the same point, so the move tweens still
			// run but leave the panel where it is.
			if (!useMoveAnim)
			{
				hiddenPosition = unhiddenPosition;
			}
		}

		public void ToggleHide()
		{
			if (isHidden)
			{
				LeanTween.move(rectTransform, unhiddenPosition, moveAnimTime);
				LeanTween.alphaCanvas(canvasGroup, 1, fadeAnimTime);
				isHidden = false;
			}
			else
			{
				LeanTween.move(rectTransform, hiddenPosition, moveAnimTime);
				LeanTween.alphaCanvas(canvasGroup, 0, fadeAnimTime);
				isHidden = true;
			}
		}

		public void SetHidden(bool hidden)
		{
			if (hidden)
			{
				LeanTween.move(rectTransform, hiddenPosition, moveAnimTime);
				LeanTween.alphaCanvas(canvasGroup, 0, fadeAnimTime);
				isHidden = true;
			}
			else
			{
				LeanTween.move(rectTransform, unhiddenPosition, moveAnimTime);
				LeanTween.alphaCanvas(canvasGroup, 1, fadeAnimTime);
				isHidden = false;
			}
		}
	}
}
