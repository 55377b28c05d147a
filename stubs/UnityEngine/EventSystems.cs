// Stand-in for Unity's engine: the UI event system (EventSystem, PointerEventData, RaycastResult). The UI
// object under the pointer is the one the host gives with Host.SetPointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem fallback;

        // The last enabled EventSystem of the scene, or a default one.
        public static EventSystem current
        {
            get
            {
                for (int i = Host.behaviours.Count - 1; i >= 0; i--)
                {
                    if (Host.behaviours[i] is EventSystem es && !es.destroyed && es.isActiveAndEnabled)
                    {
                        return es;
                    }
                }
                return fallback ?? (fallback = new EventSystem());
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            GameObject ui = Host.PointerObject;
            // As Unity's raycasters, a hidden UI object is not hit.
            if (ui != null && ui.activeInHierarchy)
            {
                raycastResults.Add(new RaycastResult { gameObject = ui });
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
