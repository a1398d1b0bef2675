namespace SpaceBuilder.Components
{
    /// <summary>
    /// 对象的变化：创建、更新或删除
    /// What happened to an object: created, updated or deleted.
    /// </summary>
    public enum ObjectState
    {
        Create,
        Update,
        Delete
    }
}
