using System.Xml;

namespace TunyNet.Tasks
{
    /// <summary>
    /// 计划任务：在 TunyNet.config 的 TunyNet/Tasks 中配置，由 TaskManager 定时执行
    /// A scheduled task, configured in TunyNet/Tasks of TunyNet.config and run by TaskManager;
    /// node is its configuration element.
    /// </summary>
    public interface ITask
    {
        void Execute(XmlNode node);
    }
}
