using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 全局事件的参数：对象的变化和所属应用
    /// The arguments of a site-wide event: what happened, and in which application.
    /// </summary>
    public class GlobalEventArgs : EventArgs
    {
        private ObjectState state;
        private ApplicationType applicationType;

        public GlobalEventArgs(ObjectState state, ApplicationType applicationType)
        {
            this.state = state;
            this.applicationType = applicationType;
        }

        public ObjectState State
        {
            get { return state; }
        }

        public ApplicationType ApplicationType
        {
            get { return applicationType; }
        }
    }
}
