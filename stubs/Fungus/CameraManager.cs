// Stand-in for Fungus.CameraManager (Fungus): the screen fade; the fade level moves to its target over the duration
// (a LeanTween) and then the callback runs; nothing is drawn.
using System;
using UnityEngine;

namespace Fungus
{
    public class CameraManager : MonoBehaviour
    {
        private float m_fadeAlpha;

        /// The texture the fade would cover the screen with; nothing is drawn, so it is not kept.
        public Texture2D ScreenFadeTexture
        {
            set { }
        }

        public static Texture2D CreateColorTexture(Color color, int width, int height)
        {
            var texture = new Texture2D(width, height);
            var pixels = new Color[width * height];
            Array.Fill(pixels, color);
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }

        public virtual void Fade(float targetAlpha, float fadeDuration, Action fadeAction)
        {
            if (fadeDuration <= 0f)
            {
                m_fadeAlpha = targetAlpha;
                fadeAction?.Invoke();
                return;
            }
            LeanTween.value(m_fadeAlpha, targetAlpha, fadeDuration)
                .setOnUpdate(x => m_fadeAlpha = x)
                .setOnComplete(() =>
                {
                    m_fadeAlpha = targetAlpha;
                    fadeAction?.Invoke();
                });
        }
    }
}
