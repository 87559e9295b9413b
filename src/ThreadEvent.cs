/*
 * Pairs a key and NotiData callback with a list of parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThreadEvent
{
    public string Key;
    public System.Action<NotiData> Func;
    public List<System.Object> EvParams = new List<System.Object>();
}
