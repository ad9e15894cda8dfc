/*
 * Stand-in for iText 7 (iText.IO.Image), handing the work on to PDFsharp: ImageData holds a
 * picture file read into a PDFsharp XImage, and ImageDataFactory makes one from a file path.
 */
using PdfSharp.Drawing;

namespace iText.IO.Image;

public class ImageData
{
    internal ImageData(XImage picture)
    {
        Picture = picture;
    }

    /// <summary>The decoded picture; its size in pixels is the image's natural size in points.</summary>
    internal XImage Picture { get; }
}

public static class ImageDataFactory
{
    /// <summary>
    /// Reads a PNG, JPEG or BMP file. The bytes are read at once, so the file is not held open.
    /// </summary>
    public static ImageData Create(string filename)
    {
        MemoryStream bytes = new MemoryStream(File.ReadAllBytes(filename));
        return new ImageData(XImage.FromStream(bytes));
    }
}
