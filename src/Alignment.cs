namespace myGrid
{
    /// <summary>
    /// Horizontal alignment choices, implicitly numbered 0, 1 and 2 in the order listed.
    /// </summary>
    public enum Alignment
    {
        Center,//居中
        Left,//左对齐
        Right,//右对齐
    }
}
