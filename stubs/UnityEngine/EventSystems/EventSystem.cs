// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem.current, the pointer event data
// and the handler interfaces. No input module: the host calls the handlers (OnDrag, OnPointerClick...).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem() { EngineLoop.OnReset += s_Systems.Clear; }

        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        void OnEnable() => s_Systems.Add(this);
        void OnDisable() => s_Systems.Remove(this);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The argument is dropped here, unlike Unity, whose event data keeps its event system.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists here; Unity's enum also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
