using UnityEngine;

namespace Multiverse.Tools
{
    /// <summary>
    /// 工具模块基类
    /// </summary>
    internal abstract class TopestManager
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected TopestManager()
        {
        }

        /// <summary>
        /// 轮循更新
        /// </summary>
        /// <param name="elapseSeconds">每帧的时间差,受timeScale影响受Time.deltaTime影响</param>
        /// <param name="realElapseSeconds">每帧的时间差,不受timeScale影响受Time.deltaTime影响</param>
        internal abstract void Update(float elapseSeconds, float realElapseSeconds);

        /// <summary>
        /// 关闭
        /// </summary>
        internal abstract void Shutdown();

        /// <summary>
        /// 获取优先级，优先级较高的优先轮询,优先级较低的会被优先关闭
        /// </summary>
        internal virtual int Priority
        {
            get
            {
                // The default is 0. Per the summary, higher values are polled first and shut down
                // last.
                return 0;
            }
        }
    }
}
