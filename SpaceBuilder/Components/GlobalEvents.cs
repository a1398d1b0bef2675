namespace SpaceBuilder.Components
{
    /// <summary>
    /// 触发全局事件
    /// Raises the site-wide events to the global modules.
    /// </summary>
    public static class GlobalEvents
    {
        public static void AfterUserChange(User user, ObjectState state)
        {
            GlobalEventManager.Instance().ExecuteAfterUserChange(user, state);
        }
    }
}
