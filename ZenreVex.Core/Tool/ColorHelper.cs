using System.Windows.Media;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// 为<see cref="Color"/>创建的扩展方法集合
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// 转换为HTML颜色字符串（不包含透明度）
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ToHexWithoutAlpha(Color color)
        {
            // Two uppercase hex digits per channel; e.g. R=255, G=128, B=0 gives "#FF8000".
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// 转换为HTML颜色字符串（包含透明度）
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ToHexWithAlpha(this Color color)
        {
            // Color.ToString yields "#AARRGGBB", with alpha first.
            return color.ToString();
        }
    }
}
