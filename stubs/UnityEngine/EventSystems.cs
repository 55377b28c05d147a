// Stand-in for Unity's engine: the UI event system (EventSystem, PointerEventData, RaycastResult). The UI
// object under the pointer is the one the host gives with Host.SetPointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The scene's EventSystem.
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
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

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
