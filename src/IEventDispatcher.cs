/// <summary>
/// 事件派发接口, implemented by EventDispatcher.
/// </summary>
public interface IEventDispatcher
{
    void AddEventListener(string strType, EventCallback0 callback);

    void AddEventListener(string strType, EventCallback1 callback);

    void RemoveEventListener(string strType, EventCallback0 callback);

    void RemoveEventListener(string strType, EventCallback1 callback);

    bool DispatchEvent(string strType, params object[] args);
}
