/*
 * Stand-in for iText 7 (iText.Kernel.Colors), handing the work on to PDFsharp: a colour is kept
 * as a PDFsharp XColor.
 */
using PdfSharp.Drawing;

namespace iText.Kernel.Colors;

public class Color
{
    internal Color(XColor value)
    {
        Value = value;
    }

    internal XColor Value { get; }
}

/// <summary>A colour given by cyan, magenta, yellow and black, each from 0 to 1.</summary>
public class DeviceCmyk : Color
{
    public DeviceCmyk(float c, float m, float y, float k)
        : base(XColor.FromCmyk(c, m, y, k))
    {
    }
}

public static class ColorConstants
{
    public static readonly Color WHITE = new Color(XColors.White);
}
