/// <summary>
/// Adds, removes and dispatches listeners by event name; EventDispatcher implements it.
/// </summary>
public interface IEventDispatcher
{
    void AddEventListener(string strType, EventCallback0 callback);
    void AddEventListener(string strType, EventCallback1 callback);
    void RemoveEventListener(string strType, EventCallback0 callback);
    void RemoveEventListener(string strType, EventCallback1 callback);
    void RemoveAllEventListener(string strType);
    bool DispatchEvent(EventContext context);
    bool DispatchEvent(string strType);
    bool DispatchEvent(string strType, params object[] args);
}
