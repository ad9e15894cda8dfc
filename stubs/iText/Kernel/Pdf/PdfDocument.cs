/*
 * Stand-in for iText 7 (iText.Kernel.Pdf), handing the work on to PDFsharp: a PdfDocument wraps
 * a PDFsharp document, either new (written by a PdfWriter) or read by a PdfReader and saved,
 * stamped, to the writer's path when it is closed.
 */
using iText.Kernel.Geom;
using PdfSharp.Drawing;
using SharpDocument = PdfSharp.Pdf.PdfDocument;
using SharpPage = PdfSharp.Pdf.PdfPage;
using SharpReader = PdfSharp.Pdf.IO.PdfReader;
using SharpOpenMode = PdfSharp.Pdf.IO.PdfDocumentOpenMode;

namespace iText.Kernel.Pdf;

public class PdfWriter
{
    public PdfWriter(string filename)
    {
        Path = filename;
    }

    internal string Path { get; }
}

public class PdfReader
{
    public PdfReader(string filename)
    {
        Path = filename;
    }

    internal string Path { get; }
}

public class PdfDocument : IDisposable
{
    private readonly PdfWriter writer;
    private bool closed;

    /// <summary>Starts a new, empty document that Close writes to the writer's path.</summary>
    public PdfDocument(PdfWriter writer)
    {
        this.writer = writer;
        Inner = new SharpDocument();
    }

    /// <summary>Opens the reader's PDF for stamping; Close writes the result to the writer's path.</summary>
    public PdfDocument(PdfReader reader, PdfWriter writer)
    {
        this.writer = writer;
        Inner = SharpReader.Open(reader.Path, SharpOpenMode.Modify);
    }

    internal SharpDocument Inner { get; }

    /// <summary>The size of pages that a Document adds; A4 unless set.</summary>
    internal PageSize DefaultPageSize { get; private set; } = PageSize.A4;

    public void SetDefaultPageSize(PageSize pageSize)
    {
        DefaultPageSize = pageSize;
    }

    public int GetNumberOfPages()
    {
        return Inner.PageCount;
    }

    /// <summary>Gets a page by its number, counting from 1.</summary>
    public PdfPage GetPage(int pageNum)
    {
        return new PdfPage(this, Inner.Pages[pageNum - 1]);
    }

    /// <summary>Gets the number of a page of this document, counting from 1; -1 if it is not one.</summary>
    public int GetPageNumber(PdfPage page)
    {
        for (int i = 0; i < Inner.PageCount; i++)
        {
            if (Inner.Pages[i] == page.Inner)
            {
                return i + 1;
            }
        }
        return -1;
    }

    /// <summary>Adds an empty page of the default size at the end.</summary>
    internal PdfPage AddNewPage()
    {
        SharpPage page = Inner.AddPage();
        page.Width = XUnit.FromPoint(DefaultPageSize.GetWidth());
        page.Height = XUnit.FromPoint(DefaultPageSize.GetHeight());
        return new PdfPage(this, page);
    }

    /// <summary>Writes the document to the writer's path. Closing again does nothing.</summary>
    public void Close()
    {
        if (closed)
        {
            return;
        }
        closed = true;
        Inner.Save(writer.Path);
        Inner.Dispose();
    }

    public void Dispose()
    {
        Close();
    }
}

public class PdfPage
{
    private readonly PdfDocument document;

    internal PdfPage(PdfDocument document, SharpPage inner)
    {
        this.document = document;
        Inner = inner;
    }

    internal SharpPage Inner { get; }

    /// <summary>The page's media box, in points.</summary>
    public Rectangle GetPageSize()
    {
        PdfSharp.Pdf.PdfRectangle box = Inner.MediaBox;
        return new Rectangle((float)box.X1, (float)box.Y1, (float)box.Width, (float)box.Height);
    }

    public PdfDocument GetDocument()
    {
        return document;
    }

    public PdfResources GetResources()
    {
        return new PdfResources();
    }

    /// <summary>A new content stream drawn before, so beneath, the page's content.</summary>
    public PdfStream NewContentStreamBefore()
    {
        return new PdfStream(this, XGraphicsPdfPageOptions.Prepend);
    }

    /// <summary>The end of the page's content: what is drawn there lies on top of the rest.</summary>
    public PdfStream GetLastContentStream()
    {
        return new PdfStream(this, XGraphicsPdfPageOptions.Append);
    }
}

/// <summary>A content stream of a page, where a PdfCanvas draws.</summary>
public class PdfStream
{
    internal PdfStream(PdfPage page, XGraphicsPdfPageOptions placement)
    {
        Page = page;
        Placement = placement;
    }

    internal PdfPage Page { get; }

    internal XGraphicsPdfPageOptions Placement { get; }
}

/// <summary>A page's resources; PDFsharp adds fonts and images to them as it draws.</summary>
public class PdfResources
{
    internal PdfResources()
    {
    }
}
