namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户资料中受隐私设置保护的项目
    /// The parts of a user's profile that privacy covers.
    /// </summary>
    public enum PrivacyItem
    {
        /// <summary>真实姓名 Real name</summary>
        RealName = 1,
        /// <summary>公开的电子邮件 Public e-mail</summary>
        PublicEmail = 2,
        /// <summary>手机 Mobile</summary>
        Mobile = 3,
        /// <summary>MSN</summary>
        Msn = 11,
        /// <summary>雅虎通 Yahoo</summary>
        Yahoo = 12,
        /// <summary>QQ</summary>
        QQ = 13,
        /// <summary>Skype</summary>
        Skype = 14,
        /// <summary>家庭住址、电话和传真 Home address, phone and fax</summary>
        HomeAddress = 21,
        /// <summary>工作单位、地址、电话和传真 Work place, address, phone and fax</summary>
        WorkAddress = 22,
        /// <summary>发起和参与的活动 The events started and joined</summary>
        ViewEvents = 31,

        /// <summary>我的圈子 My clubs</summary>
        ViewMyClub = 32
    }
}
