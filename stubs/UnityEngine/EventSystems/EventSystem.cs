// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, PointerEventData, UIBehaviour):
// plain C#; a host or test delivers pointer events by calling the handler interfaces, as the EventSystem would.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 delta { get; set; }
    }
}
