/*
 * Stand-in for iText 7 (iText.Kernel.Colors): the colours the page-event handler makes. Nothing
 * draws with them, so they keep no value.
 */
namespace iText.Kernel.Colors;

public class Color
{
}

/// <summary>A colour given by cyan, magenta, yellow and black, each from 0 to 1.</summary>
public class DeviceCmyk : Color
{
    public DeviceCmyk(float c, float m, float y, float k)
    {
    }
}

public static class ColorConstants
{
    public static readonly Color WHITE = new Color();
}
