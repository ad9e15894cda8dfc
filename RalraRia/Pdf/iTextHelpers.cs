/*
 * Stamps header text, footer text, a footer logo and a running page counter onto every page of an
 * existing PDF, and writes the stamped copy to a second file. PdfHeaderFooter takes all texts and
 * logo paths in its constructor. AddHeaderAndFooter then walks the pages in order and draws on
 * each with a fresh canvas, which is closed before the next page. MyEventHandler is an iText
 * page-event handler that opens a canvas beneath a page's content and releases it.
 */
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Xobject;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace RalraRia.Pdf;

public class MyEventHandler : IEventHandler
{
    public void HandleEvent(Event pdfEvent)
    {
        PdfFont pdfFont = PdfFontFactory.CreateFont("C:/Windows/Fonts/simsun.ttc,1", "Identity-H");
        // Expects a PdfDocumentEvent; any other event type makes this cast throw
        // InvalidCastException.
        PdfDocumentEvent pdfDocumentEvent = (PdfDocumentEvent)pdfEvent;
        PdfDocument pdfDocument = pdfDocumentEvent.GetDocument();
        PdfPage page = pdfDocumentEvent.GetPage();
        int pageNumber = pdfDocument.GetPageNumber(page);
        Rectangle pageSize = page.GetPageSize();
        // NewContentStreamBefore places this canvas's stream ahead of the page's existing content,
        // so anything drawn here would sit underneath it.
        PdfCanvas pdfCanvas = new PdfCanvas(page.NewContentStreamBefore(), page.GetResources(), pdfDocument);
        new DeviceCmyk(0.208f, 0f, 0.584f, 0f);
        new DeviceCmyk(0.445f, 0.0546f, 0f, 0.0667f);
        _ = ColorConstants.WHITE;
        pdfCanvas.Release();
    }
}


public class PdfHeaderFooter
{
    public string HeaderLogoPath { get; protected set; }

    public string FooterLogoPath { get; protected set; }

    public string HeaderTitle { get; protected set; }

    public string HeaderRText { get; protected set; }

    public string FooterLText { get; protected set; }

    public string FooterTitle { get; protected set; }

    /// <summary>
    /// 添加页眉和页脚
    /// </summary>
    /// <param name="logoPath">页眉logo URL</param>
    /// <param name="footerLogoPath">页脚logo URL</param>
    /// <param name="hlTitle">页眉左侧标题</param>
    /// <param name="hrText">页眉右侧文本</param>
    /// <param name="flText">页脚左侧文本</param>
    /// <param name="frTitle">页脚中间标题</param>
    public PdfHeaderFooter(string logoPath, string footerLogoPath, string hlTitle, string hrText, string flText, string frTitle)
    {
        HeaderLogoPath = logoPath;
        FooterLogoPath = footerLogoPath;
        HeaderTitle = hlTitle;
        HeaderRText = hrText;
        FooterLText = flText;
        FooterTitle = frTitle;
    }

    /// <summary>
    /// Reads inputPdfPath and writes the stamped result to outputPdfPath; every page keeps its
    /// content and gains the overlay.
    /// </summary>
    public void AddHeaderAndFooter(string inputPdfPath, string outputPdfPath)
    {
        using PdfDocument pdfDocument = new PdfDocument(new PdfReader(inputPdfPath), new PdfWriter(outputPdfPath));
        Document document = new Document(pdfDocument);
        PdfFont font = PdfFontFactory.CreateFont("C:/Windows/Fonts/simsun.ttc,1", "Identity-H");
        int numberOfPages = pdfDocument.GetNumberOfPages();
        // iText numbers pages from 1, so the loop runs from 1 to numberOfPages inclusive.
        for (int i = 1; i <= numberOfPages; i++)
        {
            PdfPage page = pdfDocument.GetPage(i);
            Rectangle mediaBox = page.GetPageSize();
            float width = mediaBox.GetWidth();
            float height = mediaBox.GetHeight();
            float left = mediaBox.GetLeft();
            float right = mediaBox.GetRight();
            float leftMargin = document.GetLeftMargin();
            float rightMargin = document.GetRightMargin();
            float topMargin = document.GetTopMargin();
            float bottomMargin = document.GetBottomMargin();
            // Anchor points sit halfway into each margin. For a 595 by 842 page with 36-point
            // margins, centre x is 297.5, left x is 18 and right x is 577, while header y is 824
            // and footer y is 18.
            float centerX = width / 2f;
            float leftX = leftMargin / 2f;
            float rightX = width - rightMargin / 2f;
            float headerY = height - topMargin / 2f;
            float footerY = bottomMargin / 2f;
            // The footer logo is loaded again for every page and is placed by layout margins (500
            // left, 750 top) rather than by coordinates.
            Image image = new Image(ImageDataFactory.Create(FooterLogoPath));
            image.ScaleAbsolute(60f, 60f).SetMarginTop(750f).SetMarginLeft(500f);
            // Drawing into the last content stream puts the header and footer above the existing
            // page content.
            PdfStream contentStream = page.GetLastContentStream();
            PdfResources resources = page.GetResources();
            PdfCanvas pdfCanvas = new PdfCanvas(contentStream, resources, page.GetDocument());
            Canvas canvas = new Canvas(pdfCanvas, mediaBox);
            canvas.SetFont(font).SetFontSize(7f).SetBold();
            pdfCanvas.AddXObject(new PdfFormXObject(new Rectangle(0f, 0f, 20f, 20f)));
            canvas.Add(image);
            // A null text is printed as "/", so every slot shows something.
            canvas.ShowTextAligned(HeaderTitle ?? "/", centerX, headerY, TextAlignment.CENTER);
            canvas.ShowTextAligned(HeaderRText ?? "/", rightX, headerY, TextAlignment.RIGHT);
            canvas.ShowTextAligned(FooterLText ?? "/", leftX, footerY, TextAlignment.LEFT);
            canvas.ShowTextAligned(FooterTitle ?? "/", centerX, footerY, TextAlignment.CENTER);
            // The right-hand footer shows the page counter, so page 3 of 10 prints "3 / 10".
            canvas.ShowTextAligned($"{i} / {numberOfPages}", rightX, footerY, TextAlignment.RIGHT);
            // Closing the canvas and releasing the PdfCanvas finish this page's drawing before the
            // next page opens its own.
            canvas.Close();
            pdfCanvas.Release();
        }
        // Closing the document flushes the stamped pages to the output file.
        document.Close();
        pdfDocument.Close();
    }
}
