// Stand-in for Unity's UnityEngine.EventSystems: the EventSystem (selection only, no raycasting),
// event data classes, drag handler interfaces and ExecuteEvents dispatch to handler components.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        // The object that receives the drag events of the current gesture.
        public GameObject pointerDrag { get; set; }
    }

    // Holds the selected UI object. There is no pointer raycasting, so the pointer is never over
    // a UI object.
    public class EventSystem : MonoBehaviour
    {
        // Enabled event systems; the first one is current.
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        private GameObject selected;

        // Destroyed systems are dropped (the engine's reset destroys objects without disabling them).
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                systems.RemoveAll(s => ReferenceEquals(s, value));
                if (value != null)
                    systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        protected virtual void OnEnable()
        {
            if (!systems.Exists(s => ReferenceEquals(s, this)))
                systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            systems.RemoveAll(s => ReferenceEquals(s, this));
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (handler, data) => handler.OnBeginDrag(AsPointerData(data)); }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (handler, data) => handler.OnEndDrag(AsPointerData(data)); }
        }

        private static PointerEventData AsPointerData(BaseEventData data)
        {
            PointerEventData pointer = data as PointerEventData;
            if (pointer == null)
                throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting PointerEventData");
            return pointer;
        }

        // Calls the function on every active and enabled component of the target that implements
        // T. Returns true if at least one handler was found. A handler's exception is logged and
        // the remaining handlers still run.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return false;

            List<T> handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                if (!(component is T))
                    continue;
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                    continue;
                handlers.Add((T)(object)component);
            }

            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    // Logged and recorded like any exception thrown by the game's messages.
                    Engine.report(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
