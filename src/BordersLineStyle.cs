namespace myGrid
{
    /// <summary>
    /// xlLineStyleNone is 6 here but 0 in BordersEdge, so values of the two enums must not be
    /// mixed.
    /// </summary>
    public enum BordersLineStyle
    {
// 摘要:
//     连续线。
        xlContinuous = 0,
        //
        // 摘要:
        //     虚线。
        xlDash = 1,
        //
        // 摘要:
        //     点划线。
        xlDashDot = 2,
        //
        // 摘要:
        //     双点划线。
        xlDashDotDot = 3,
        //
        // 摘要:
        //     逗号线。
        xlDot = 4,
        //
        // 摘要:
        //     双线。
        xlDouble = 5,
        //
        // 摘要:
        //     无任何线。
        xlLineStyleNone = 6,
        //
        // 摘要:
        //     斜线虚线。
        xlSlantDashDot = 7
    }
}
