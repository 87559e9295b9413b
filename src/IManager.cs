using System;

/// <summary>
/// 管理器接口
/// </summary>
public interface IManager
{
    /// <summary>
    /// 启动服务
    /// </summary>
    void StartUp(Action cb);

    /// <summary>
    /// 关闭服务
    /// </summary>
    void ShutDown(Action cb);
}
