/// <summary>
/// Pairs an event name with an object array of parameters, stored as given.
/// </summary>
public class NotiData
{
    public string evName;
    public System.Object[] evParam;

    public NotiData(string name, object[] param)
    {
        evName = name;
        evParam = param;
    }
}
