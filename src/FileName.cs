namespace REStartup
{
    /// <summary>
    /// 文件名前缀
    /// </summary>
    public enum FileName
    {
        /// <summary>
        /// 由开发则上传的图片 
        /// </summary>
        Tool_Image = 0,
        /// <summary>
        /// 由开发则上传的压缩包
        /// </summary>
        Tool_ZIP = 1,
        /// <summary>
        /// 工具的简介的图片
        /// </summary>
        Tool_TipImage = 2,
        /// <summary>
        /// 使用次数路径编码
        /// </summary>
        Tool_Buffer = 3,
        /// <summary>
        /// 用户自定义的头像
        /// </summary>
        User_HeadImage = 4,
        /// <summary>
        /// 用户认证
        /// </summary>
        User_Authentication = 5

    }
}
