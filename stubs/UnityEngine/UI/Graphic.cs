// Stand-in for UnityEngine.UI.Graphic, Image, RawImage and Text: nothing is drawn; the values are kept and CrossFadeAlpha moves color.a over time.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        float fadeFrom, fadeTo, fadeTime, fadeDuration;
        bool fading, fadeUnscaled;

        /// <summary>Moves color.a to alpha over duration seconds (at once if the object is inactive, as in Unity).</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = color.a;
            fadeTo = alpha;
            fadeTime = 0f;
            fadeDuration = gameObject.activeInHierarchy ? duration : 0f;
            fadeUnscaled = ignoreTimeScale;
            fading = true;
            Fade();
        }

        protected internal override void EngineUpdate()
        {
            if (!fading) return;
            fadeTime += fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            Fade();
        }

        void Fade()
        {
            float t = fadeDuration > 0f ? Mathf.Clamp01(fadeTime / fadeDuration) : 1f;
            color.a = Mathf.Lerp(fadeFrom, fadeTo, t);
            fading = t < 1f;
        }

        // No mesh is built here, so there is nothing to rebuild.
        public virtual void SetVerticesDirty() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
