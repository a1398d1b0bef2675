/*
 * Holds one group of scheduled tasks read from a Thread element and runs them in turn on a
 * System.Threading.Timer. The constructor reads the interval and builds one Task per task child,
 * and Start creates the timer. Each tick calls Run, which records Started and Completed around the
 * tasks and skips a tick that comes while IsRunning is still set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;

namespace TunyNet.Tasks
{
    /// <summary>
    /// 一组按相同间隔执行的任务，每隔 minutes 分钟依次执行一次
    /// A group of tasks that run in turn every "minutes" minutes.
    /// </summary>
    public class TaskThread
    {
        private readonly List<Task> tasks = new List<Task>();
        private Timer timer;

        internal TaskThread(XmlNode node)
        {
            double minutes = double.Parse(node.Attributes["minutes"].Value, CultureInfo.InvariantCulture);
            // Minutes may be fractional: minutes="1.5" gives 1.5 * 60 * 1000 = 90000 ms.
            Interval = (int)(minutes * 60 * 1000);
            foreach (XmlNode taskNode in node.SelectNodes("task"))
                tasks.Add(new Task(taskNode));
            Created = DateTime.Now;
        }

        /// <summary>
        /// 执行间隔（毫秒）
        /// The interval between runs, in milliseconds.
        /// </summary>
        public int Interval { get; private set; }
        public DateTime Created { get; private set; }
        public DateTime Started { get; private set; }
        public DateTime Completed { get; private set; }
        public bool IsRunning { get; private set; }

        public List<Task> Tasks
        {
            get { return tasks; }
        }

        internal void Start()
        {
            // The first run comes one interval after Start, not at once; an interval of 0 makes
            // the timer fire once immediately and never again.
            timer = new Timer(Run, null, Interval, Interval);
        }

        internal void Stop()
        {
            if (timer != null)
                timer.Dispose();
        }

        private void Run(object state)
        {
            if (IsRunning)
                return;
            IsRunning = true;
            Started = DateTime.Now;
            foreach (Task task in tasks)
                task.Execute();
            Completed = DateTime.Now;
            IsRunning = false;
        }
    }
}
