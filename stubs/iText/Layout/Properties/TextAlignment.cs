/*
 * Stand-in for iText 7 (iText.Layout.Properties), handing the work on to PDFsharp: how a line of
 * text sits against its anchor point.
 */
namespace iText.Layout.Properties;

public enum TextAlignment
{
    LEFT,
    CENTER,
    RIGHT
}
