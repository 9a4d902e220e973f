// Stands in for the Unity engine API: UnityEngine.UI components as plain state with their events (nothing drawn).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public bool pixelPerfect { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        Material m_material;
        // Unity answers the default UI material when none is set; here each graphic gets its own.
        public virtual Material material
        {
            get { return m_material ?? (m_material = new Material((Shader)null) { name = "Default UI Material" }); }
            set { m_material = value; }
        }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Unity's Graphic gives a plain white texture when it has none of its own; this stub gives
        /// null.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        Sprite m_sprite;
        float m_fillAmount = 1f;
        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
        // The rectangle takes the sprite's size.
        public override void SetNativeSize()
        {
            if (m_sprite != null) rectTransform.sizeDelta = m_sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        /// <summary>
        /// With no texture set, Unity's RawImage falls back to a texture of its material or a white
        /// texture, but here the result is null.
        /// </summary>
        public override Texture mainTexture { get { return texture; } }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        bool m_interactable = true;
        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
        public Graphic targetGraphic { get; set; }
        // Interactable unless a CanvasGroup above says otherwise.
        public bool IsInteractable()
        {
            if (!m_interactable) return false;
            foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_onClick; } set { m_onClick = value; } }
        // A press by the pointer (the host's click): only an active, interactable button responds.
        public void Press()
        {
            if (isActiveAndEnabled && IsInteractable()) m_onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;

        // Setting the state tells the listeners of a change.
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
        public void SetIsOnWithoutNotify(bool value) { m_isOn = value; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string m_text = "";
        int m_characterLimit;
        OnChangeEvent m_onValueChanged = new OnChangeEvent();
        SubmitEvent m_onEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_onEndEdit; } set { m_onEndEdit = value; } }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public bool isFocused { get; private set; }

        public int characterLimit
        {
            get { return m_characterLimit; }
            set { m_characterLimit = Math.Max(0, value); if (m_characterLimit > 0 && m_text.Length > m_characterLimit) text = m_text; }
        }
        // Setting the text keeps it within the limit and tells the listeners of a change.
        public string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? "";
                if (m_characterLimit > 0 && v.Length > m_characterLimit) v = v.Substring(0, m_characterLimit);
                if (v == m_text) return;
                m_text = v;
                if (textComponent != null) textComponent.text = v;
                m_onValueChanged.Invoke(v);
            }
        }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_onEndEdit.Invoke(m_text);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_value;
        float m_min;
        float m_max = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float minValue { get { return m_min; } set { m_min = value; this.value = m_value; } }
        public float maxValue { get { return m_max; } set { m_max = value; this.value = m_value; } }
        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp(value, m_min, m_max);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_min, m_max) ? 0f : Mathf.InverseLerp(m_min, m_max, m_value); }
            set { this.value = Mathf.Lerp(m_min, m_max, value); }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }
}
