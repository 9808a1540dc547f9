/*
 * Saves barcode images shown in WPF Image controls as PNG files under one name picked in a save
 * dialog. Each image's source is written as a single-frame PNG.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Scan2Config.Utility
{
    static class ImageUtils
    {
        /// <summary>
        /// Asks for a PNG file and writes each image there; several images get _1, _2, ... before
        /// the extension, in the order given.
        /// </summary>
        public static void SaveImages(List<Image> images)
        {
            // An empty list returns before the dialog opens, so the user is never asked for a file
            // that would stay unwritten.
            if (images.Count == 0) return;

            SaveFileDialog dialog = new SaveFileDialog()
            {
                DefaultExt = ".png",
                Filter = "PNG Files (*.png)|*.png"
            };
            // Cancelling gives false and closing may give null; both leave without writing
            // anything.
            if (dialog.ShowDialog() != true) return;

            for (int i = 0; i < images.Count; i++)
            {
                string fileName = dialog.FileName;
                if (images.Count > 1)
                {
                    // Choosing codes.png for three images writes codes_1.png, codes_2.png and
                    // codes_3.png in the same directory.
                    fileName = Path.Combine(Path.GetDirectoryName(fileName), String.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(fileName), i + 1, Path.GetExtension(fileName)));
                }

                PngBitmapEncoder encoder = new PngBitmapEncoder();
                // Each Image's Source must be a BitmapSource, or this cast throws.
                encoder.Frames.Add(BitmapFrame.Create((BitmapSource)images[i].Source));
                // File.Create replaces any existing file of that name.
                using (FileStream stream = File.Create(fileName))
                {
                    encoder.Save(stream);
                }
            }
        }
    }
}
