/*
 * Stand-in for iText 7 (iText.Kernel.Font), handing the work on to PDFsharp: a font is a font
 * file (one face of it, for a TrueType collection) that this stand-in's font resolver serves to
 * PDFsharp under a family name of its own.
 */
using System.Buffers.Binary;
using System.Collections.Concurrent;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace iText.Kernel.Font;

public class PdfFont
{
    internal PdfFont(string familyName, PdfFontEncoding encoding)
    {
        FamilyName = familyName;
        Encoding = encoding;
    }

    internal string FamilyName { get; }

    internal PdfFontEncoding Encoding { get; }

    internal XFont ToXFont(float size, bool bold)
    {
        XFontStyleEx style = bold ? XFontStyleEx.Bold : XFontStyleEx.Regular;
        return new XFont(FamilyName, size, style, new XPdfFontOptions(Encoding));
    }
}

public static class PdfFontFactory
{
    /// <summary>
    /// Loads a TrueType file. "file.ttc,1" names face 1 of a collection; the encoding
    /// "Identity-H" writes the text as Unicode glyph ids.
    /// </summary>
    public static PdfFont CreateFont(string fontProgram, string encoding)
    {
        string path = fontProgram;
        int face = 0;
        int comma = fontProgram.LastIndexOf(',');
        if (comma > 0 && int.TryParse(fontProgram.Substring(comma + 1), out int index))
        {
            path = fontProgram.Substring(0, comma);
            face = index;
        }
        FontFileResolver.Register(fontProgram, File.ReadAllBytes(path), face);
        return new PdfFont(fontProgram, encoding == "Identity-H" ? PdfFontEncoding.Unicode : PdfFontEncoding.Automatic);
    }
}

/// <summary>
/// Serves the fonts made by PdfFontFactory to PDFsharp, which finds fonts only through a resolver.
/// Bold is simulated, since each font is a single face.
/// </summary>
internal class FontFileResolver : IFontResolver
{
    private static readonly FontFileResolver Instance = new FontFileResolver();
    private static readonly ConcurrentDictionary<string, byte[]> Faces = new ConcurrentDictionary<string, byte[]>();

    internal static void Register(string familyName, byte[] file, int face)
    {
        Faces[familyName] = IsCollection(file) ? ExtractFace(file, face) : file;
        // PDFsharp wants the same resolver every time it is set.
        GlobalFontSettings.FontResolver = Instance;
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
    {
        if (!Faces.ContainsKey(familyName))
        {
            return null;
        }
        return new FontResolverInfo(familyName, bold ? XStyleSimulations.BoldSimulation : XStyleSimulations.None);
    }

    public byte[] GetFont(string faceName)
    {
        return Faces[faceName];
    }

    private static bool IsCollection(byte[] file)
    {
        return file.Length >= 4 && file[0] == 't' && file[1] == 't' && file[2] == 'c' && file[3] == 'f';
    }

    /// <summary>
    /// PDFsharp 6.2.4 reads single-face font files only, so one face of a collection is copied out
    /// into a file of its own: its table directory, with each table's offset made to fit.
    /// </summary>
    private static byte[] ExtractFace(byte[] file, int face)
    {
        int directory = (int)ReadUInt32(file, 12 + 4 * face);
        int numTables = BinaryPrimitives.ReadUInt16BigEndian(file.AsSpan(directory + 4));
        int headerLength = 12 + 16 * numTables;
        int total = headerLength;
        for (int i = 0; i < numTables; i++)
        {
            total += ((int)ReadUInt32(file, directory + 12 + 16 * i + 12) + 3) & ~3;
        }
        byte[] result = new byte[total];
        Array.Copy(file, directory, result, 0, headerLength);
        int offset = headerLength;
        for (int i = 0; i < numTables; i++)
        {
            int record = 12 + 16 * i;
            int tableOffset = (int)ReadUInt32(file, directory + record + 8);
            int tableLength = (int)ReadUInt32(file, directory + record + 12);
            Array.Copy(file, tableOffset, result, offset, tableLength);
            BinaryPrimitives.WriteUInt32BigEndian(result.AsSpan(record + 8), (uint)offset);
            offset += (tableLength + 3) & ~3;
        }
        return result;
    }

    private static uint ReadUInt32(byte[] bytes, int offset)
    {
        return BinaryPrimitives.ReadUInt32BigEndian(bytes.AsSpan(offset));
    }
}
