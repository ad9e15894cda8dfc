/*
 * Encodes text as a high-error-correction QR code, returning a full SVG (red on white, 2-module
 * border) or bare SVG path data (1-module border).
 */
using static Net.Codecrete.QrCodeGenerator.QrCode;

namespace ZenreVex.Core.Tool
{
    public class QrCodeGenerator
    {
        public static string GenerateSvgQrCode(string text)
        {
            var qr = Net.Codecrete.QrCodeGenerator.QrCode.EncodeText(text, Ecc.High);

            return qr.ToSvgString(2, "#FF0000", "#FFFFFF");
        }
        public static string GenerateQrCode(string text)
        {
            var qr = Net.Codecrete.QrCodeGenerator.QrCode.EncodeText(text, Ecc.High);
            return qr.ToGraphicsPath(1);
        }
    }
}
