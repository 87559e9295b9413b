using UnityEngine;
using System;

/// <summary>
/// 管理器基类
/// </summary>
public class Manager : ManagerBase, IManager
{
    /// <summary>
    /// 启动服务
    /// </summary>
    /// <param name="cb"></param>
    public virtual void StartUp(System.Action cb) { }

    /// <summary>
    /// 关闭服务
    /// </summary>
    /// <param name="cb"></param>
    public virtual void ShutDown(System.Action cb) { }

}
