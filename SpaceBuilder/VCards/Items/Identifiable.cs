namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 中在列表里逐项保存的项目（如电话号码）
    /// Marks the vCard items that a contact keeps one by one in a list (phone numbers).
    /// </summary>
    public interface Identifiable
    {
    }
}
