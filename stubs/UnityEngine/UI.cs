// Stand-in for Unity's UI components (UnityEngine.UI, with Canvas, CanvasGroup and RectOffset): they keep the values they are given.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		public virtual void SetNativeSize()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		// The size of the sprite.
		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite pressedSprite;
		public Sprite disabledSprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;

		/// <summary>
		/// Reads only the flag in this stub, while Unity's Selectable also returns false when a
		/// CanvasGroup above it disallows interaction.
		/// </summary>
		public bool IsInteractable()
		{
			return interactable;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Dropdown : Selectable
	{
		/// <summary>
		/// A plain field here: setting it neither clamps to the options nor raises onValueChanged,
		/// as Unity's Dropdown.value does.
		/// </summary>
		public int value;
	}

	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition;
	}

	public class LayoutElement : UIBehaviour
	{
		// -1: not set, as in Unity.
		public float preferredWidth = -1f;
		public float preferredHeight = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
