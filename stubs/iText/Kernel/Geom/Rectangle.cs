/*
 * Stand-in for iText 7 (iText.Kernel.Geom), handing the work on to PDFsharp: rectangles in PDF
 * points, with the origin at the bottom left and y growing upwards.
 */
namespace iText.Kernel.Geom;

public class Rectangle
{
    private readonly float x;
    private readonly float y;
    private readonly float width;
    private readonly float height;

    public Rectangle(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public float GetWidth()
    {
        return width;
    }

    public float GetHeight()
    {
        return height;
    }

    public float GetLeft()
    {
        return x;
    }

    public float GetRight()
    {
        return x + width;
    }

    internal float Top => y + height;
}

public class PageSize : Rectangle
{
    /// <summary>ISO A4, 595 by 842 points.</summary>
    public static readonly PageSize A4 = new PageSize(595f, 842f);

    public PageSize(float width, float height)
        : base(0f, 0f, width, height)
    {
    }
}
