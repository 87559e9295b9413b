/*
 * Holds an error count and a list of LoadABRequest entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class ABRequestErrorInfo
{
    public int ErrorCount;
    public List<LoadABRequest> LoadABRequestList = new List<LoadABRequest>();
}
