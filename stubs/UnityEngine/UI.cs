// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, Canvas): the components hold their state (text, color, sprite, fillAmount, isOn, interactable, listeners); nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Runtime listeners belong to one object: Instantiate gives the copy a new, empty event.
	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		// A listener may change the list while it runs; the calls made are those present at the start.
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;
		Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		// Blank sprites have no size to take, so the RectTransform keeps its own.
		public void SetNativeSize() { }
	}

	public class Selectable : UIBehaviour
	{
		Graphic m_TargetGraphic;

		public bool interactable = true;

		// Unset, it is the object's own Graphic, as the inspector wires a new Button to its Image.
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
			set { m_TargetGraphic = value; }
		}

		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable)
				m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;
		ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

		// As Unity: a toggle switched on turns the others of its group off; in a group that does not
		// allow switching off, the last one on stays on.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (m_Group != null && IsActive())
				{
					if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
					{
						m_IsOn = true;
						m_Group.NotifyToggleOn(this);
					}
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable)
				isOn = !isOn;
		}
	}

	// The group's toggles are the active Toggles under the same root whose group is this one.
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		Toggle[] Toggles()
		{
			List<Toggle> list = new List<Toggle>();
			foreach (Toggle t in transform.root.GetComponentsInChildren<Toggle>())
			{
				if (t.group == this && t.IsActive())
					list.Add(t);
			}
			return list.ToArray();
		}

		public bool AnyTogglesOn()
		{
			foreach (Toggle t in Toggles())
			{
				if (t.isOn)
					return true;
			}
			return false;
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in Toggles())
			{
				if (t != toggle)
					t.isOn = false;
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class HorizontalLayoutGroup : UIBehaviour
	{
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	// Holds the vertices of a UI mesh; with nothing drawn here it starts empty.
	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();

		public int currentVertCount { get { return vertices.Count; } }

		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
