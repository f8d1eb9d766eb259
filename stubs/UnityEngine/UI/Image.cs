// Stand-in for Unity's UnityEngine.UI.Image (UnityEngine is not on this machine): sprite, fill and
// native size, kept as data; nothing is rendered.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// Clamped to 0..1 as in Unity.
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		// Unity sizes the rect to the sprite's pixel rect, scaled by the sprite's pixels per unit
		// against the canvas's 100, and collapses the anchors so the size is the sizeDelta.
		public virtual void SetNativeSize()
		{
			if (m_Sprite == null)
			{
				return;
			}
			float pixelsPerUnit = m_Sprite.pixelsPerUnit / 100f;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(m_Sprite.rect.width / pixelsPerUnit, m_Sprite.rect.height / pixelsPerUnit);
		}
	}
}
