// Stand-in for Unity's UnityEngine.EventSystems: the UI base behaviour, pointer event data and
// handler interfaces, and PointerInput, the host's way to press and click UI objects (in place of
// the EventSystem's raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    /// <summary>
    /// Only pointerPress is carried, while Unity builds PointerEventData from an EventSystem and
    /// fills in position, button, click count and raycast data.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public GameObject pointerPress;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public static class PointerInput
    {
        // Pointer down, up and click on an active object. As the event system does, each event goes
        // to the nearest object from go upwards that handles it; a Button there comes last.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            PointerEventData data = new PointerEventData();
            data.pointerPress = go;
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        public static void Down(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            PointerEventData data = new PointerEventData();
            data.pointerPress = go;
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (c is T && (b == null || b.enabled))
                    {
                        handlers.Add(c as T);
                    }
                }
                if (handlers.Count == 0)
                {
                    continue;
                }
                foreach (T h in handlers)
                {
                    if (!(h is UnityEngine.UI.Button))
                    {
                        call(h);
                    }
                }
                foreach (T h in handlers)
                {
                    if (h is UnityEngine.UI.Button)
                    {
                        call(h);
                    }
                }
                return;
            }
        }
    }
}
