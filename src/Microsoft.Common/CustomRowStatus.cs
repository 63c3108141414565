namespace Microsoft.Common
{
    /// <summary>
    /// 數據行的自訂狀態(寫入RowError,供SaveCustomTable使用)
    /// </summary>
    public enum CustomRowStatus
    {
        /// <summary>
        /// 新增
        /// </summary>
        Insert,
        /// <summary>
        /// 修改
        /// </summary>
        Update,
        /// <summary>
        /// 刪除
        /// </summary>
        Delete
    }
}
