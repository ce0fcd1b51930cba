// Stand-in for UnityEngine.UI's selectables (Selectable, Button, Slider, InputField) and ScrollRect: values and events, no input handling beyond a click.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Each setter that changes a value fires its UnityEvent at once, and Button selects itself
	/// through EventSystem.current before onClick runs.
	/// </summary>
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }

		public static ColorBlock defaultColorBlock {
			get {
				ColorBlock c = new ColorBlock();
				c.normalColor = new Color32(255, 255, 255, 255);
				c.highlightedColor = new Color32(245, 245, 245, 255);
				c.pressedColor = new Color32(200, 200, 200, 255);
				c.disabledColor = new Color32(200, 200, 200, 128);
				c.colorMultiplier = 1f;
				c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public SpriteState spriteState { get; set; }
		public Graphic targetGraphic { get; set; }

		// the target graphic as an Image; when none is set, the Image on the same object (as the editor wires it)
		public Image image {
			get {
				Image img = targetGraphic as Image;
				if (img == null) { img = GetComponent<Image>(); if (img != null) targetGraphic = img; }
				return img;
			}
			set { targetGraphic = value; }
		}

		// interactable and no CanvasGroup above it turns interaction off
		public virtual bool IsInteractable()
		{
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		// A tap on the button: when it is active and interactable it becomes the selected object and onClick runs.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// eventData is ignored, so any button counts, while Unity's Button answers only the
			// left one and leaves selection to pointer down.
			if (!IsActive() || !IsInteractable()) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
			m_OnClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float m_Value, m_Min, m_Max = 1f;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public bool wholeNumbers { get; set; }
		public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value, true); } }
		public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value, true); } }
		public float value { get { return m_Value; } set { Set(value, true); } }

		public float normalizedValue {
			get { return m_Min == m_Max ? 0f : Mathf.InverseLerp(m_Min, m_Max, m_Value); }
			set { this.value = Mathf.Lerp(m_Min, m_Max, value); }
		}

		// clamped to min..max (rounded when wholeNumbers); onValueChanged runs when the value changes
		void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, Mathf.Min(m_Min, m_Max), Mathf.Max(m_Min, m_Max));
			if (wholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			// Fill and handle rects are not moved, unlike Unity's Slider.
			m_Value = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		string m_Text = "";
		int m_CharacterLimit;

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public Text textComponent;
		public Graphic placeholder { get; set; }

		public int characterLimit {
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = value < 0 ? 0 : value; text = m_Text; }
		}

		// cut to characterLimit; the shown Text follows; onValueChanged runs when the text changes
		public string text {
			get { return m_Text; }
			set {
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (v == m_Text) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		Vector2 m_Normalized = new Vector2(0f, 1f);

		public Vector2 normalizedPosition {
			get { return m_Normalized; }
			// Content is not moved, and the event fires here, while Unity's ScrollRect moves
			// content and reports the change in LateUpdate.
			set { if (value == m_Normalized) return; m_Normalized = value; onValueChanged.Invoke(value); }
		}
		public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { normalizedPosition = new Vector2(value, m_Normalized.y); } }
		public float verticalNormalizedPosition { get { return m_Normalized.y; } set { normalizedPosition = new Vector2(m_Normalized.x, value); } }

		public void StopMovement() { velocity = Vector2.zero; }
	}
}
