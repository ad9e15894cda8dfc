/*
 * Stand-in for iText 7 (iText.Kernel.Pdf.Canvas), handing the work on to PDFsharp: a PdfCanvas
 * is a PDFsharp XGraphics over one content stream of a page, open until Release.
 */
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Xobject;
using PdfSharp.Drawing;

namespace iText.Kernel.Pdf.Canvas;

public class PdfCanvas
{
    private readonly PdfStream contentStream;
    private readonly PdfDocument document;
    private XGraphics graphics;

    public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document)
    {
        this.contentStream = contentStream;
        this.document = document;
        PageBox = contentStream.Page.GetPageSize();
    }

    /// <summary>
    /// Draws in points with the origin at the page's top left and y growing downwards. It is made
    /// on first use, so a canvas that draws nothing adds no content to the page.
    /// </summary>
    internal XGraphics Graphics => graphics ??= XGraphics.FromPdfPage(contentStream.Page.Inner, contentStream.Placement);

    internal Rectangle PageBox { get; }

    /// <summary>Converts a point in PDF coordinates (origin bottom left) to the XGraphics ones.</summary>
    internal XPoint ToGraphics(float x, float y)
    {
        return new XPoint(x - PageBox.GetLeft(), PageBox.Top - y);
    }

    /// <summary>Places the form with its bounding box's origin at the page's origin.</summary>
    public PdfCanvas AddXObject(PdfFormXObject xObject)
    {
        Rectangle box = xObject.BBox;
        XForm form = new XForm(document.Inner, XUnit.FromPoint(box.GetWidth()), XUnit.FromPoint(box.GetHeight()));
        // Opening and closing a drawing on the form gives it its (empty) content stream.
        XGraphics.FromForm(form).Dispose();
        XPoint topLeft = ToGraphics(box.GetLeft(), box.Top);
        Graphics.DrawImage(form, topLeft.X, topLeft.Y);
        return this;
    }

    /// <summary>Ends the drawing on this content stream.</summary>
    public void Release()
    {
        graphics?.Dispose();
        graphics = null;
    }
}
