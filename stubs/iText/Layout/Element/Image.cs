/*
 * Stand-in for iText 7 (iText.Layout.Element), handing the work on to PDFsharp: an Image is a
 * picture with a size and margins, placed by a Document or Canvas and drawn with XGraphics;
 * Paragraph and Text are made but not laid out.
 */
using iText.IO.Image;
using iText.Layout.Properties;
using PdfSharp.Drawing;

namespace iText.Layout.Element;

public class Image
{
    private readonly ImageData data;
    private float scaleX = 1f;
    private float scaleY = 1f;
    private float? absoluteWidth;
    private float? absoluteHeight;

    public Image(ImageData img)
    {
        data = img;
    }

    internal float MarginLeft { get; private set; }

    internal float MarginTop { get; private set; }

    /// <summary>The width in points: one point per pixel, times the scale.</summary>
    internal float Width => absoluteWidth ?? data.Picture.PixelWidth * scaleX;

    internal float Height => absoluteHeight ?? data.Picture.PixelHeight * scaleY;

    /// <summary>Scales the natural size (one point per pixel) by these factors.</summary>
    public Image Scale(float horizontalScaling, float verticalScaling)
    {
        scaleX = horizontalScaling;
        scaleY = verticalScaling;
        absoluteWidth = null;
        absoluteHeight = null;
        return this;
    }

    /// <summary>Sets the size in points.</summary>
    public Image ScaleAbsolute(float fitWidth, float fitHeight)
    {
        absoluteWidth = fitWidth;
        absoluteHeight = fitHeight;
        return this;
    }

    public Image SetMarginLeft(float value)
    {
        MarginLeft = value;
        return this;
    }

    public Image SetMarginTop(float value)
    {
        MarginTop = value;
        return this;
    }

    /// <summary>Aligns text inside the element, so it does not move the image itself.</summary>
    public Image SetTextAlignment(TextAlignment alignment)
    {
        return this;
    }

    /// <summary>Draws the picture at its size with its top left at (x, y) in XGraphics coordinates.</summary>
    internal void Draw(XGraphics graphics, double x, double y)
    {
        graphics.DrawImage(data.Picture, x, y, Width, Height);
    }
}

/// <summary>Made by PrintView but never added to a document, so it keeps nothing.</summary>
public class Paragraph
{
    public Paragraph(Text text)
    {
    }
}

public class Text
{
    public Text(string text)
    {
    }
}
