/*
 * Stand-in for iText 7 (iText.Kernel.Pdf.Xobject), handing the work on to PDFsharp: an empty form
 * XObject of a given bounding box, drawn as a PDFsharp XForm by PdfCanvas.AddXObject.
 */
using iText.Kernel.Geom;

namespace iText.Kernel.Pdf.Xobject;

public class PdfFormXObject
{
    public PdfFormXObject(Rectangle bBox)
    {
        BBox = bBox;
    }

    internal Rectangle BBox { get; }
}
