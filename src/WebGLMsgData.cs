/*
 * A type and msg string pair that ToJson serializes with LitJson; both default to empty.
 */
using UnityEngine;

public class WebGLMsgData
{
    public string type = "";
    public string msg = "";

    public WebGLMsgData(string type, string msg)
    {
        this.type = type;
        this.msg = msg;
    }

    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
