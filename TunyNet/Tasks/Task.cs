/*
 * Wraps one task element of the configuration. The constructor reads its name, type and enabled
 * attributes. Execute makes a new instance of the named ITask type on each run, passes it the
 * element, and records start, end and success.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace TunyNet.Tasks
{
    /// <summary>
    /// 一个配置的任务和它最近一次执行的情况
    /// One configured task and how its last run went.
    /// </summary>
    public class Task
    {
        private readonly XmlNode node;

        internal Task(XmlNode node)
        {
            this.node = node;
            Name = node.Attributes["name"].Value;
            Type = node.Attributes["type"].Value;
            // Without an enabled attribute the task is enabled; any value other than true or false
            // makes bool.Parse throw.
            Enabled = node.Attributes["enabled"] == null || bool.Parse(node.Attributes["enabled"].Value);
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public bool Enabled { get; private set; }
        public bool IsRunning { get; private set; }
        public DateTime LastStarted { get; private set; }
        public DateTime LastEnd { get; private set; }
        public bool LastSucceeded { get; private set; }

        /// <summary>
        /// 执行任务；出错时记录到跟踪日志
        /// Runs the task; a failure is written to the trace log.
        /// </summary>
        internal void Execute()
        {
            // A disabled task, or one already marked running, returns at once and leaves its
            // last-run times unchanged.
            if (!Enabled || IsRunning)
                return;
            IsRunning = true;
            LastStarted = DateTime.Now;
            try
            {
                // The true argument makes GetType throw when the type is missing, so that case
                // reaches the catch like a failed run and sets LastSucceeded to false.
                ITask task = (ITask)Activator.CreateInstance(System.Type.GetType(Type, true));
                task.Execute(node);
                LastSucceeded = true;
            }
            catch (Exception ex)
            {
                LastSucceeded = false;
                Trace.TraceError("Task {0} failed: {1}", Name, ex);
            }
            finally
            {
                LastEnd = DateTime.Now;
                IsRunning = false;
            }
        }
    }
}
