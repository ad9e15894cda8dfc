/*
 * Stand-in for iText 7 (iText.Layout.Document), handing the work on to PDFsharp: a Document lays
 * the images added to it one under the other inside 36-point page margins, in the order added,
 * and starts a new page of the PdfDocument's default size when the next one does not fit.
 */
using iText.Kernel.Pdf;
using iText.Layout.Element;
using PdfSharp.Drawing;

namespace iText.Layout;

public class Document
{
    private const float Margin = 36f;

    private readonly PdfDocument pdf;
    private XGraphics page;
    private double cursor;
    private bool pageEmpty;

    public Document(PdfDocument pdfDoc)
    {
        pdf = pdfDoc;
    }

    public float GetLeftMargin()
    {
        return Margin;
    }

    public float GetRightMargin()
    {
        return Margin;
    }

    public float GetTopMargin()
    {
        return Margin;
    }

    public float GetBottomMargin()
    {
        return Margin;
    }

    /// <summary>
    /// Places the image below the previous one, its margins counted from the page margins and
    /// the previous image, at its own size.
    /// </summary>
    public Document Add(Image image)
    {
        float areaHeight = pdf.DefaultPageSize.GetHeight() - 2 * Margin;
        if (page == null || (!pageEmpty && cursor + image.MarginTop + image.Height > Margin + areaHeight))
        {
            page?.Dispose();
            page = XGraphics.FromPdfPage(pdf.AddNewPage().Inner);
            cursor = Margin;
            pageEmpty = true;
        }
        image.Draw(page, Margin + image.MarginLeft, cursor + image.MarginTop);
        cursor += image.MarginTop + image.Height;
        pageEmpty = false;
        return this;
    }

    /// <summary>Finishes the last page and closes, so saves, the PdfDocument.</summary>
    public void Close()
    {
        page?.Dispose();
        page = null;
        pdf.Close();
    }
}
