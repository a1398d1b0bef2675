using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 标记只能在配置文件中修改的设置
    /// Marks a setting that only the configuration file sets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadFromConfigurationFileOnlyAttribute : Attribute
    {
    }
}
