// Stand-in for Unity's event system (UnityEngine.EventSystems), which is not here:
// the event data and handler interfaces that the menu buttons use. The host calls the handlers.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    /// <summary>
    /// This stub needs no EventSystem to build, unlike Unity's, whose constructor takes one.
    /// </summary>
    public class BaseEventData
    {
    }

    public class AxisEventData : BaseEventData
    {
        public MoveDirection moveDir;
    }

    public interface IMoveHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface ISubmitHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}
