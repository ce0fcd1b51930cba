// Stand-in for UnityEngine.EventSystems: the EventSystem (selection, drag threshold), pointer event data and the handler interfaces; no raycasting.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_All = new List<EventSystem>();

		GameObject m_Selected;

		public int pixelDragThreshold { get; set; } = 5;

		public EventSystem() { s_All.Add(this); }

		// The first live, enabled one in an active object; every scene of a Unity game has one, so one is made when none is.
		public static EventSystem current {
			get {
				s_All.RemoveAll(e => e == null);
				foreach (EventSystem e in s_All)
					if (e.enabled && e.gameObject != null && e.gameObject.activeInHierarchy)
						return e;
				return new GameObject("EventSystem").AddComponent<EventSystem>();
			}
		}

		public GameObject currentSelectedGameObject { get { return m_Selected != null ? m_Selected : null; } }

		public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

		// no pointer is over any UI (no touches or hits unless the host sets them)
		public bool pointerOverUI { get; set; }
		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
