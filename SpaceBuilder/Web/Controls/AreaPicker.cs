/*
 * A templated Web Forms control lets a user pick an area from a hierarchy, using up to four
 * cascading drop-down lists and a radio list that holds the children of the current choice. Every
 * load reads AreaID and Purpose from the query string. Purpose picks which configuration gives the
 * depth, and on the first request a positive AreaID pre-fills the lists from that area's
 * ancestors. A drop-down change records its level in nowAreaDepth and refills the radio list; a
 * radio choice opens the next drop-down level and may enable Save. Save takes the deepest
 * non-empty choice and closes the modal page with a script array.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Posts.Components;

using TunyNet.Utils;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Controls
{
    /// <summary>
    /// Child controls come from the skin file chosen in OnInit, which must contain FirstLevel,
    /// SecondLevel, ThirdLevel, ForthLevel, ChildAreas and Save; AttachChildControls casts them
    /// with as and subscribes to them at once.
    /// </summary>
    public class AreaPicker : TemplatedWebControl
    {
        #region 事件



        #endregion

        #region 属性

        private SBContext wlContext = SBContext.Current;
        /// <summary>
        /// Level (1 to 4) of the drop-down that last changed, or one past the radio area's depth
        /// after BindAreas. It is a plain field, so it restarts at 1 on each request and is set by
        /// the event handler before use.
        /// </summary>
        int nowAreaDepth = 1;

        private DropDownList firstLevel;
        private DropDownList secondLevel;
        private DropDownList thirdLevel;
        private DropDownList forthLevel;

        private RadioButtonList childAreas;

        private LinkButton save;

        /// <summary>
        /// -1 means no preset area; OnLoad overwrites it from the query string, and only values
        /// above 0 make Bind pre-fill the lists.
        /// </summary>
        private int areaID = -1;

        /// <summary>
        /// Maps purposeInt to a configured depth: 1 is the user profile depth, 2 the club domain
        /// depth, 3 the event depth, and any other value falls back to the profile depth.
        /// </summary>
        public int Depth
        {
            get
            {
                switch (purposeInt)
                {
                    case 1:
                        return SBConfiguration.Instance().AreaDepthInUserProfile;
                    case 2:
                        return SpaceBuilder.Clubs.Configuration.ClubDomainConfiguration.Instance().AreaDepth;

                    case 3:
                        return SpaceBuilder.Events.Configuration.EventConfiguration.Instance().AreaDepth;

                    default:
                        return SBConfiguration.Instance().AreaDepthInUserProfile;
                }
            }

        }

        /// <summary>
        /// Set from the Purpose query value in OnLoad; change events run after OnLoad, so Depth
        /// sees the same value in event handlers.
        /// </summary>
        int purposeInt = 1;

        /// <summary>
        /// When true, Save starts disabled and BindAreas enables it only while the chosen radio
        /// area sits at Depth - 1.
        /// </summary>
        private bool forceDepth = true;

        public bool ForceDepth
        {
            get { return forceDepth; }
            set { forceDepth = value; }
        }

        #endregion

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            // Without a SkinName the default area-picker skin is used; the file name must be set
            // before base.OnInit loads the template.
            if (SkinName == null)
                this.ExternalSkinFileName = "Utility/Skin-AreaPicker.ascx";
            else
                this.ExternalSkinFileName = SkinName;

            wlContext = SBContext.Current;

            base.OnInit(e);
        }
        #endregion

        #region AttachChildControls
        protected override void AttachChildControls()
        {

            firstLevel = this.FindControl("FirstLevel") as DropDownList;
            firstLevel.SelectedIndexChanged += new EventHandler(firstLevel_SelectedIndexChanged);

            secondLevel = this.FindControl("SecondLevel") as DropDownList;
            secondLevel.SelectedIndexChanged += new EventHandler(secondLevel_SelectedIndexChanged);

            thirdLevel = this.FindControl("ThirdLevel") as DropDownList;
            thirdLevel.SelectedIndexChanged += new EventHandler(thirdLevel_SelectedIndexChanged);

            forthLevel = this.FindControl("ForthLevel") as DropDownList;
            forthLevel.SelectedIndexChanged += new EventHandler(forthLevel_SelectedIndexChanged);

            childAreas = this.FindControl("ChildAreas") as RadioButtonList;
            childAreas.SelectedIndexChanged += new EventHandler(childAreas_SelectedIndexChanged);

            save = this.FindControl("Save") as LinkButton;
            save.Text = ResourceManager.GetString("Save");
            save.Click += new EventHandler(save_Click);

            // This runs on every request, so Save is disabled again each time and only BindAreas
            // turns it back on.
            if (this.forceDepth)
                save.Enabled = false;

          
        }

        /// <summary>
        /// A radio choice does not refill the current list's children; it moves the chosen area
        /// into the next drop-down level.
        /// </summary>
        void childAreas_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindAreas();
        }

        void forthLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each level handler shows only its own list and the ones above it, then fills the
            // radio list with the children of its selected value; for example, changing the second
            // level hides the third and fourth lists.
            nowAreaDepth = 4;
            BindChildAreas();
        }

        void thirdLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            nowAreaDepth = 3;
            BindChildAreas();
        }

        void secondLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            nowAreaDepth = 2;
            BindChildAreas();
        }

        void firstLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            nowAreaDepth = 1;
            BindChildAreas();
        }

        /// <summary>
        /// The local areaID hides the field of the same name. The fallback order is radio list,
        /// then fourth, third, second and first list; for example, with an empty radio list, an
        /// empty fourth list and "35" in the third, the result is "35".
        /// </summary>
        void save_Click(object sender, EventArgs e)
        {
            string areaID = childAreas.SelectedValue;

            if (ValueHelper.IsNullOrEmpty(areaID))
            {
                if (!ValueHelper.IsNullOrEmpty(forthLevel.SelectedValue))
                {
                    areaID = forthLevel.SelectedValue;
                }
                else
                {
                    if (!ValueHelper.IsNullOrEmpty(thirdLevel.SelectedValue))
                    {
                        areaID = thirdLevel.SelectedValue;
                    }
                    else
                    {
                        if (!ValueHelper.IsNullOrEmpty(secondLevel.SelectedValue))
                        {
                            areaID = secondLevel.SelectedValue;
                        }
                        else
                        {
                            areaID = firstLevel.SelectedValue;
                        }

                    }
                }
            }

            // Builds a JavaScript array literal holding the formatted area text and the raw ID,
            // which ModalHelper.ClosePage receives together with the page.
            string script = String.Format("new Array(\"{0}\",\"{1}\")", SpaceBuilder.Utils.Formatter.FormatArea(Convert.ToInt32(areaID), 0, 2), areaID);

            ModalHelper.ClosePage(Page, script);
            
           


        }

        #endregion

        #region OnLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

          

            // Child controls must exist before Bind fills the lists.
            this.EnsureChildControls();

            SpaceBuilder.Controls.Header.AddTitle("地区选择", this.Context);

            this.areaID = wlContext.GetIntFromQueryString("AreaID", -1);
            purposeInt = wlContext.GetIntFromQueryString("Purpose", 1);
            // Lists are filled only on the first request; on postbacks their items come back from
            // view state.
            if (!Page.IsPostBack)
                this.Bind();
        }

        #endregion

        #region 数据绑定
        /// <summary>
        /// With a positive areaID the lists are built from its ancestors; otherwise only the root
        /// areas are placed in the first list.
        /// </summary>
        private void Bind()
        {

            //如果areaID>0 就绑定
            if (areaID > 0)
            {
                SpaceBuilder.Components.Area area = SpaceBuilder.Components.Areas.GetAreaStatistics(areaID);
                if (area != null)
                {
                    // 各级列表填上同级的地区并选中上级，单选列表填上这个地区的同级地区
                    // Each list is filled with its level's areas and the upper area chosen in it;
                    // the radio list holds the area's own level.
                    this.AreaDropDownListVisibleSet(Depth);
                    // The switch goes by the configured Depth, not by area.Depth, so ancestors are
                    // placed as if the area lies at level Depth. For example, with Depth 3 the
                    // parent is selected among its siblings in secondLevel and the grandparent in
                    // firstLevel. Case 1 fills no drop-down.
                    switch (Depth)
                    {
                        case 1:
                            break;

                        case 2:
                            if (area.ParentID > 0)
                            {
                                ShowAreas(SpaceBuilder.Components.Areas.GetAreaStatistics(area.ParentID), firstLevel);
                            }

                            break;

                        case 3:
                            if (area.ParentID > 0)
                            {
                                ShowAreas(SpaceBuilder.Components.Areas.GetAreaStatistics(area.ParentID), secondLevel);
                            }
                            SpaceBuilder.Components.Area parent = SpaceBuilder.Components.Areas.GetAreaStatistics(area.ParentID);
                            if (parent != null && parent.ParentID > 0)
                            {
                                ShowAreas(SpaceBuilder.Components.Areas.GetAreaStatistics(parent.ParentID), firstLevel);
                            }
                            break;
                        case 4:
                            if (area.ParentID > 0)
                            {
                                ShowAreas(SpaceBuilder.Components.Areas.GetAreaStatistics(area.ParentID), thirdLevel);
                            }
                            SpaceBuilder.Components.Area parent1 = SpaceBuilder.Components.Areas.GetAreaStatistics(area.ParentID);
                            if (parent1 != null && parent1.ParentID > 0)
                            {
                                ShowAreas(SpaceBuilder.Components.Areas.GetAreaStatistics(parent1.ParentID), secondLevel);
                            }
                            SpaceBuilder.Components.Area parent2 = SpaceBuilder.Components.Areas.GetAreaStatistics(parent1.ParentID);
                            if (parent2 != null && parent2.ParentID > 0)
                                ShowAreas(SpaceBuilder.Components.Areas.GetAreaStatistics(parent2.ParentID), firstLevel);
                            break;
                    }

                    // Each ShowAreas call above also overwrites the radio list, so this final call
                    // leaves it holding the area's siblings. The area must be among its parent's
                    // children, because setting SelectedValue to a value that is not in the list
                    // throws.
                    ShowChildAreas(area.ParentID);
                    childAreas.SelectedValue = Convert.ToString(area.AreaID);



                }


            }
            else
            {
                List<SpaceBuilder.Components.AreaStatistics> Areas = new List<SpaceBuilder.Components.AreaStatistics>();

                Areas = SpaceBuilder.Components.Areas.GetRootAreas();

                // When there are no root areas, firstLevel keeps whatever items the skin gave it.
                if (Areas != null && Areas.Count > 0)
                {
                    firstLevel.Visible = true;
                    firstLevel.Items.Clear();
                    foreach (SpaceBuilder.Components.Area area in Areas)
                    {
                        firstLevel.Items.Add(new ListItem(area.Name, Convert.ToString(area.AreaID)));
                    }
                }

            }





        }


        /// <summary>
        /// Shows the lists up to the changed level and fills the radio list from that list's
        /// selected value; Convert.ToInt32 turns that value into the parent ID.
        /// </summary>
        private void BindChildAreas()
        {
            this.AreaDropDownListVisibleSet(nowAreaDepth);
            switch (nowAreaDepth)
            {
                case 1:
                    ShowChildAreas(Convert.ToInt32(firstLevel.SelectedValue));
                    break;
                case 2:
                    ShowChildAreas(Convert.ToInt32(secondLevel.SelectedValue));
                    break;
                case 3:
                    ShowChildAreas(Convert.ToInt32(thirdLevel.SelectedValue));
                    break;
                case 4:
                    ShowChildAreas(Convert.ToInt32(forthLevel.SelectedValue));
                    break;
            }

        }

        /// <summary>
        /// Level n shows lists 1 to n and hides the rest; any value outside 1 to 4 leaves
        /// visibility unchanged.
        /// </summary>
        private void AreaDropDownListVisibleSet(int level)
        {


            switch (level)
            {
                case 1:
                    firstLevel.Visible = true;
                    secondLevel.Visible = false;
                    thirdLevel.Visible = false;
                    forthLevel.Visible = false;
                    break;
                case 2:
                    firstLevel.Visible = true;
                    secondLevel.Visible = true;
                    thirdLevel.Visible = false;
                    forthLevel.Visible = false;
                    break;
                case 3:
                    firstLevel.Visible = true;
                    secondLevel.Visible = true;
                    thirdLevel.Visible = true;
                    forthLevel.Visible = false;
                    break;
                case 4:
                    firstLevel.Visible = true;
                    secondLevel.Visible = true;
                    thirdLevel.Visible = true;
                    forthLevel.Visible = true;
                    break;
            }
        }


        /// <summary>
        /// The radio list is cleared first, so an unknown ID or an area whose ChildCount is 0
        /// leaves it empty.
        /// </summary>
        private void ShowChildAreas(int AreaID)
        {
            List<SpaceBuilder.Components.AreaStatistics> childArea;//初始化按父ID查询得到的列表
            SpaceBuilder.Components.Area nowArea = SpaceBuilder.Components.Areas.GetAreaStatistics(AreaID);
            childAreas.Items.Clear();
            if (nowArea != null && nowArea.ChildCount > 0)//先根据输入ID查询是否属于父地区且其子地区不为0
            {
                childArea = SpaceBuilder.Components.Areas.GetChildAreas(AreaID);//根据其ID查询其子地区
                if (childArea != null && childArea.Count > 0)
                {
                    foreach (SpaceBuilder.Components.Area area in childArea)//绑定子地区
                    {
                        childAreas.Items.Add(new ListItem(area.Name, Convert.ToString(area.AreaID)));
                    }
                }
            }
        }

        /// <summary>
        /// Drop-down level k holds areas whose Depth is k - 1, so the radio area moves into level
        /// thisArea.Depth + 1. For example, with Depth 3 a radio choice of Depth 1 gives 1 &lt; 2,
        /// so it goes into secondLevel with its siblings and the radio list gets its children.
        /// </summary>
        private void BindAreas()
        {


            SpaceBuilder.Components.Area thisArea = SpaceBuilder.Components.Areas.GetAreaStatistics(Convert.ToInt32(childAreas.SelectedValue));
            if (thisArea.Depth < this.Depth - 1)
            {
                if (thisArea != null)
                {
                    nowAreaDepth = thisArea.Depth + 1;
                    AreaDropDownListVisibleSet(nowAreaDepth);
                    switch (nowAreaDepth)
                    {
                        case 2:
                            ShowAreas(thisArea, secondLevel);
                            break;
                        case 3:
                            ShowAreas(thisArea, thirdLevel);
                            break;
                        case 4:
                            ShowAreas(thisArea, forthLevel);
                            break;
                    }
                }
            }

            // Continuing that example, Save becomes enabled only when the radio choice has Depth
            // 2, which is the deepest level.
            if (this.ForceDepth)
            {
                if (thisArea.Depth == this.Depth - 1)
                    save.Enabled = true;
                else
                    save.Enabled = false;
            }

           

        }

        /// <summary>
        /// Puts nowArea's children into the radio list, then fills nowLevel with nowArea's siblings
        /// (its parent's children) and selects nowArea there. Each part is skipped when its child
        /// list is null.
        /// </summary>
        private void ShowAreas(SpaceBuilder.Components.Area nowArea, DropDownList nowLevel)
        {
            List<SpaceBuilder.Components.AreaStatistics> childAreaList = SpaceBuilder.Components.Areas.GetChildAreas(nowArea.AreaID);


            if (childAreaList != null)
            {
                childAreas.Items.Clear();
                foreach (SpaceBuilder.Components.Area childArea in childAreaList)
                {
                    childAreas.Items.Add(new ListItem(childArea.Name, Convert.ToString(childArea.AreaID)));
                }
            }

            childAreaList = SpaceBuilder.Components.Areas.GetChildAreas(nowArea.ParentID);
            if (childAreaList != null)
            {
                nowLevel.Items.Clear();
                foreach (SpaceBuilder.Components.Area childArea in childAreaList)
                {
                    nowLevel.Items.Add(new ListItem(childArea.Name, Convert.ToString(childArea.AreaID)));
                }
                // nowArea is one of its parent's children, so its ID is present in the list just
                // filled.
                nowLevel.SelectedValue = Convert.ToString(nowArea.AreaID);
            }
        }


        #endregion




    }
}
