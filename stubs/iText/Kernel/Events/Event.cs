/*
 * Stand-in for iText 7 (iText.Kernel.Events), handing the work on to PDFsharp: the page-event
 * types a handler is written against. Nothing in this stand-in raises events.
 */
using iText.Kernel.Pdf;

namespace iText.Kernel.Events;

public abstract class Event
{
}

public interface IEventHandler
{
    void HandleEvent(Event even);
}

/// <summary>An event about one page of a document; none is made here, as no event is raised.</summary>
public class PdfDocumentEvent : Event
{
    private readonly PdfPage page;

    public PdfDocument GetDocument()
    {
        return page.GetDocument();
    }

    public PdfPage GetPage()
    {
        return page;
    }
}
