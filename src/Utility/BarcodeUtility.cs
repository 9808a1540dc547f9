using Scan2Config.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace Scan2Config.Utility
{
    /// <summary>
    /// Turns payloads into barcode images. Holds no WPF type in a field, so that it loads without
    /// WPF.
    /// </summary>
    static class BarcodeUtility
    {
        /// <summary>
        /// The device's configuration as a JSON array with one entry for each element that has an
        /// id attribute, in document order.
        /// </summary>
        public static string CreateJson(string configurationXml)
        {
            List<JsonAttributes> attributes = XDocument.Parse(configurationXml).Descendants()
                .Where(element => element.Attribute("id") != null)
                .Select(element => new JsonAttributes
                {
                    Id = (string)element.Attribute("id"),
                    typ = (string)element.Attribute("type"),
                    val = (string)element.Attribute("value")
                })
                .ToList();
            return JsonHelper.JsonSerializer(attributes);
        }

        /// <summary>
        /// Cuts the JSON into pieces of the capacity stored for the format and calls back with one
        /// frozen image a piece, in order, or with null when a piece cannot be encoded. In the
        /// background, the work and the callback run on a worker thread.
        /// </summary>
        public static void GenerateBarcode(string json, BarcodeFormat format, bool inBackground, Action<ImageSource[]> callback)
        {
            if (inBackground)
            {
                Task.Run(() => callback(CreateImages(json, format)));
            }
            else
            {
                callback(CreateImages(json, format));
            }
        }

        private static ImageSource[] CreateImages(string json, BarcodeFormat format)
        {
            bool linear = format == BarcodeFormat.CODE_128 || format == BarcodeFormat.PDF_417;
            var writer = new BarcodeWriterPixelData
            {
                Format = format,
                Options = new EncodingOptions { Width = 400, Height = linear ? 150 : 400, Margin = 4 }
            };
            writer.Options.Hints[EncodeHintType.CHARACTER_SET] = "UTF-8";

            int capacity = GetCapacity(format);
            var images = new List<ImageSource>();
            try
            {
                for (int start = 0, length; start < json.Length; start += length)
                {
                    // A piece never ends between the two halves of a surrogate pair.
                    length = Math.Min(capacity, json.Length - start);
                    if (length > 1 && Char.IsHighSurrogate(json[start + length - 1])) length--;
                    PixelData pixels = writer.Write(json.Substring(start, length));
                    BitmapSource image = BitmapSource.Create(pixels.Width, pixels.Height, 96, 96, PixelFormats.Bgr32, null, pixels.Pixels, pixels.Width * 4);
                    image.Freeze();
                    images.Add(image);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return images.ToArray();
        }

        private static int GetCapacity(BarcodeFormat format)
        {
            Scan2ConfigSettings settings = SettingsManager.CurrentSettings;
            switch (format)
            {
                case BarcodeFormat.AZTEC: return settings.AztecCapacity;
                case BarcodeFormat.CODE_128: return settings.Code128Capacity;
                case BarcodeFormat.DATA_MATRIX: return settings.DataMatrixCapacity;
                case BarcodeFormat.PDF_417: return settings.PDFCapacity;
                default: return settings.QRCodeCapacity;
            }
        }
    }
}
