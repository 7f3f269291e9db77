namespace PELDEBEX.Client.Search.Main
{
    /// <summary>
    /// 按钮类型
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Later members take 1 through 5 in order, so reordering changes values.
        /// </summary>
        First = 0, // 第一页
        PrevPage,  // 上一页
        Prev,      // 上一条
        Next,      // 下一条
        NextPage,  // 下一页
        Last       // 最后一页
    }
}
