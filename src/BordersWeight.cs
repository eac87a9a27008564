namespace myGrid
{
    /// <summary>
    /// 边框
    /// </summary>
    public enum BordersWeight
    {
        /// <summary>
        /// Numbered in the order listed, not by thickness; xlThin comes after xlThick.
        /// </summary>
        xlHairline = 0,//边框为细实线
        xlMedium = 1,//边框为中等实线
        xlThick = 2,//边框为粗线
        xlThin = 3//边框为薄线
    }
}
