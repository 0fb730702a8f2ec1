// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic and CanvasRenderer: keep the colour,
// material and ray-cast flag the game sets and reads back; nothing is drawn. CrossFadeColor/Alpha
// fade the canvas renderer's colour over (simulated) time, as Unity's tween does.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        private Material m_Material;
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private CanvasRenderer m_CanvasRenderer;
        private IEnumerator m_ColorTween;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        // Nothing is drawn, so nothing is rebuilt when a graphic changes.
        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        public virtual void SetNativeSize() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            Color current = canvasRenderer.GetColor();
            if (!useRGB)
            {
                targetColor.r = current.r;
                targetColor.g = current.g;
                targetColor.b = current.b;
            }
            if (!useAlpha)
                targetColor.a = current.a;
            if (current == targetColor)
                return;

            if (m_ColorTween != null)
            {
                StopCoroutine(m_ColorTween);
                m_ColorTween = null;
            }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetColor(targetColor);
                return;
            }
            m_ColorTween = ColorTween(current, targetColor, duration, ignoreTimeScale);
            StartCoroutine(m_ColorTween);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        private IEnumerator ColorTween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            canvasRenderer.SetColor(to);
            m_ColorTween = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The colour the canvas draws a graphic with, on top of the graphic's own colour (what
    /// CrossFadeColor/CrossFadeAlpha change).
    /// </summary>
    public class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
    }
}
