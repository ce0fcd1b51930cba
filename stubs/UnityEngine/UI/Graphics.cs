// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Text, Image, RawImage, Mask, Shadow, Outline): values stored and read back, nothing drawn or laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Font : Object { }

	// preferredWidth/Height: a plain estimate from the text (no font metrics): half the font size per
	// narrow character, the full size per wide (CJK) one; line height 1.15 times the font size.
	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public bool resizeTextForBestFit { get; set; }

		public float preferredWidth {
			get {
				float best = 0f;
				foreach (string line in m_Text.Split('\n')) {
					float w = 0f;
					foreach (char c in line) w += c >= 0x1100 ? fontSize : fontSize * 0.5f;
					if (w > best) best = w;
				}
				return best;
			}
		}

		public float preferredHeight {
			get { return m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * fontSize * 1.15f; }
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		float m_FillAmount = 1f;
		Sprite m_Override;

		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return m_Override != null ? m_Override : sprite; } set { m_Override = value; } }
		public Type type { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		public float preferredWidth { get { Sprite s = overrideSprite; return s != null ? s.rect.width : 0f; } }
		public float preferredHeight { get { Sprite s = overrideSprite; return s != null ? s.rect.height : 0f; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}

	public class Outline : Shadow { }
}
