namespace ZenreVex.Core.Tool;

public class TrigCheck
{
    /// <summary>
    /// 检测一个 uint 类型的标志变量的上升沿（false -> true）
    /// </summary>
    /// <param name="currentFlag">当前的 Flag 值</param>
    /// <param name="previousFlag">上一个周期的 Flag 值（ref）</param>
    /// <returns>返回检测到的上升沿标志位</returns>
    public static uint DetectRTrigFlag(uint currentFlag, ref uint previousFlag)
    {
        // 当前为 true 且之前为 false 才算是上升沿（false -> true）
        uint risingEdgeFlags = currentFlag & (~previousFlag);

        // previousFlag is updated on every call, so each edge is reported only once.
        previousFlag = currentFlag;

        return risingEdgeFlags;
    }

    /// <summary>
    /// 检测一个 uint 类型的标志变量的下降沿（true -> false）
    /// </summary>
    /// <param name="currentFlag">当前的 Flag 值</param>
    /// <param name="previousFlag">上一个周期的 Flag 值（ref）</param>
    /// <returns>返回检测到的下降沿标志位</returns>
    public static uint DetectFTrigFlag(uint currentFlag, ref uint previousFlag)
    {
        // 当前为 false 且之前为 true 才算是下降沿（true -> false）
        uint fallingEdgeFlags = (~currentFlag) & previousFlag;

        previousFlag = currentFlag;

        return fallingEdgeFlags;
    }

    /// <summary>
    /// 检查 Flag 中某一位是否为 true（工具方法）
    /// </summary>
    /// <param name="flag">要检查的 Flag</param>
    /// <param name="bitMask">要检查的位</param>
    /// <returns>如果该位为 1，则返回 true，否则返回 false</returns>
    public static bool GetBit(uint flag, int bitMask)
    {
        // A mask, not a shift count: passing 4 tests bit 2.
        return (flag & bitMask) > 0;
    }
}
