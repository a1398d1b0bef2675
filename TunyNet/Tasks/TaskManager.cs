using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using TunyNet.Configuration;

namespace TunyNet.Tasks
{
    /// <summary>
    /// 计划任务的管理：按 TunyNet.config 中的 TunyNet/Tasks 配置节创建任务组并定时执行
    /// Runs the scheduled tasks: makes the task threads of TunyNet/Tasks in TunyNet.config and
    /// runs each at its interval.
    /// </summary>
    public class TaskManager
    {
        private static readonly TaskManager instance = new TaskManager();
        private static readonly object sync = new object();
        private readonly List<TaskThread> taskThreads = new List<TaskThread>();
        private bool started = false;

        public static TaskManager Instance()
        {
            return instance;
        }

        public List<TaskThread> TaskThreads
        {
            get { return taskThreads; }
        }

        /// <summary>
        /// 启动任务（只启动一次）
        /// Starts the tasks, once.
        /// </summary>
        public void Start()
        {
            lock (sync)
            {
                if (started)
                    return;
                started = true;
                XmlNode section = GlobalConfig.GetConfig().GetConfigSection("TunyNet/Tasks");
                if (section == null)
                    return;
                foreach (XmlNode node in section.SelectNodes("Thread"))
                {
                    TaskThread thread = new TaskThread(node);
                    taskThreads.Add(thread);
                    thread.Start();
                }
            }
        }
    }

    /// <summary>
    /// 站点启动时启动计划任务（在 Web.config 中注册）
    /// Starts the scheduled tasks when the site starts; registered in Web.config.
    /// </summary>
    public class TaskModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            TaskManager.Instance().Start();
        }

        public void Dispose()
        {
        }
    }
}
