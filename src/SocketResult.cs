namespace REStartup
{
    /// <summary>
    /// 定义enum
    /// </summary>
    public enum SocketResult
    {
        /// <summary>
        /// The members carry no explicit values, so reordering them changes their underlying
        /// numbers.
        /// </summary>
        Networkconnectionnormal,//网络连接正常
        Newapplicationsarebeingpushedtousers,//推送给用户的新应用程序
        Nonewapplicationispushedtotheuser, //没有将新应用程序推送给用户
        SocketResultUndefined
    }
}
