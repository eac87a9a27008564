namespace myGrid
{
    public enum SelectMode
    {
        /// <summary>
        /// Selection by single cell or by whole row; cell is 0.
        /// </summary>
        cell,//单元格
        row//行
    }
}
