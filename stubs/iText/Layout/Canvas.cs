/*
 * Stand-in for iText 7 (iText.Layout.Canvas), handing the work on to PDFsharp: a Canvas lays out
 * images and text in an area of a page through a PdfCanvas's XGraphics. Its coordinates are PDF
 * ones (origin bottom left), turned into XGraphics ones (origin top left) when drawing.
 */
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Element;
using iText.Layout.Properties;
using PdfSharp.Drawing;

namespace iText.Layout;

public class Canvas
{
    private readonly PdfCanvas pdfCanvas;
    private readonly Rectangle area;
    private float cursor;
    private PdfFont font;
    private float fontSize = 12f;
    private bool bold;

    public Canvas(PdfCanvas pdfCanvas, Rectangle rootArea)
    {
        this.pdfCanvas = pdfCanvas;
        area = rootArea;
        cursor = rootArea.Top;
    }

    public Canvas SetFont(PdfFont font)
    {
        this.font = font;
        return this;
    }

    public Canvas SetFontSize(float fontSize)
    {
        this.fontSize = fontSize;
        return this;
    }

    /// <summary>Draws later text in bold, simulated when the font has no bold face.</summary>
    public Canvas SetBold()
    {
        bold = true;
        return this;
    }

    /// <summary>
    /// Places the image at the area's left edge plus its left margin, below what was added before
    /// plus its top margin.
    /// </summary>
    public Canvas Add(Image image)
    {
        float top = cursor - image.MarginTop;
        XPoint topLeft = pdfCanvas.ToGraphics(area.GetLeft() + image.MarginLeft, top);
        image.Draw(pdfCanvas.Graphics, topLeft.X, topLeft.Y);
        cursor = top - image.Height;
        return this;
    }

    /// <summary>
    /// Draws one line of text with its baseline at y; x is where it starts (LEFT), its middle
    /// (CENTER) or where it ends (RIGHT).
    /// </summary>
    public Canvas ShowTextAligned(string text, float x, float y, TextAlignment textAlign)
    {
        XStringFormat format = textAlign switch
        {
            TextAlignment.CENTER => XStringFormats.BaseLineCenter,
            TextAlignment.RIGHT => XStringFormats.BaseLineRight,
            _ => XStringFormats.BaseLineLeft
        };
        XPoint anchor = pdfCanvas.ToGraphics(x, y);
        pdfCanvas.Graphics.DrawString(text, font.ToXFont(fontSize, bold), XBrushes.Black, anchor, format);
        return this;
    }

    /// <summary>Ends the layout; the PdfCanvas stays open until it is released.</summary>
    public void Close()
    {
    }
}
