/*
 * Shows administrators a report of the background task threads and the tasks each one runs.
 * BindData binds the thread list from the task manager to an outer repeater. For each thread row,
 * the ItemDataBound handler binds a nested repeater to that thread's tasks. It then fills the
 * row's title, timestamps, running flag and interval.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TunyNet.Utils;
using TunyNet.Tasks;

using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Communications;


namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
    /// 站点后台任务执行报告
    /// </summary>
	public class TasksReport : ManageBaseControl
	{
        SBContext wlContext;
        /// <summary>
        /// Numbers thread rows in bind order, starting at 1 for each request's control instance.
        /// </summary>
        private int threadCount = 1;

        Repeater ThreadsRepeater;

        protected override void Authorize()
        {
            base.Authorize();

            // After the base checks, only administrators may see the report; anyone else is
            // redirected or gets a NoPermission exception.
            if (!SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null){
                SkinName = "Settings/Skin-TasksReport.ascx";
			}
			
            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            // The handler is attached on every load, before BindData, so it is already in place
            // when the rows are created.
            ThreadsRepeater.ItemDataBound += new RepeaterItemEventHandler(ThreadsRepeater_ItemDataBound);

            if (!Page.IsPostBack)
                BindData();

        }

        protected override void AttachChildControls()
        {
            ThreadsRepeater = this.FindControl("ThreadsRepeater") as Repeater;
        }


        /// <summary>
        /// 绑定任务报告
        /// </summary>
        private void BindData()
        {
            ThreadsRepeater.DataSource = TaskManager.Instance().TaskThreads;
            ThreadsRepeater.DataBind();
        }

        private void ThreadsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled; header, footer and separator items are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                TaskThread tt = e.Item.DataItem as TaskThread;
                if (tt == null) return;
                Repeater tr = e.Item.FindControl("TasksRepeater") as Repeater;
                if (tr != null)
                {
                    tr.DataSource = tt.Tasks;
                    tr.DataBind();
                }

                Literal tf = e.Item.FindControl("ThreadTitle") as Literal;
                Label lb_creat = e.Item.FindControl("Created") as Label;
                Label lb_start = e.Item.FindControl("LastStart") as Label;
                Label lb_stop = e.Item.FindControl("LastStop") as Label;
                Label lb_IsRuning = e.Item.FindControl("IsRunning") as Label;
                Label lb_interval = e.Item.FindControl("Minutes") as Label;

                // The increment runs once per data row. For example, three threads are titled #1,
                // #2 and #3.
                tf.Text = string.Format("Thread #{0} 任务列表", threadCount++);
                // DateTime.MinValue shows as "--", and any other time is printed with ToString().
                lb_creat.Text = (tt.Created == DateTime.MinValue ? "--" : tt.Created.ToString());
                lb_start.Text = (tt.Started == DateTime.MinValue ? "--" : tt.Started.ToString());
                lb_stop.Text = (tt.Completed == DateTime.MinValue ? "--" : tt.Completed.ToString());
                lb_IsRuning.Text = tt.IsRunning.ToString();
                // The interval is divided by 60,000 using integer division. For example, 90000
                // shows as 1 and 30000 shows as 0.
                lb_interval.Text = (tt.Interval / (1000 * 60)).ToString();

            }
        }
    }
}
