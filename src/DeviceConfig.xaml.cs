/*
 * Tab that turns the device configuration into a set of barcode images and lets the user view,
 * zoom, print or save them. Selection changes and the include-changes check box both call
 * GenerateBarcode. It fetches the configuration XML, shows the progress indicator and hands JSON
 * built from that XML to BarcodeUtility along with a callback. The callback returns to the UI
 * thread and rebuilds a two-column grid of numbers and images. That grid is the only source for
 * printing, previewing and saving, and a scale transform on it drives zooming.
 */
using Dxu;
using DXU_SDK;
using Scan2Config.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using ZXing;
using ZXing.Common;
using ZXing.Aztec;

namespace Scan2Config
{
    /// <summary>
    /// Interaction logic for DeviceConfig.xaml
    /// </summary>
    public partial class DeviceConfig : TabItem
    {
        private static List<Model.BarcodeImage> imageList = new List<Model.BarcodeImage>();

        public DeviceConfig()
        {
            InitializeComponent();
            this.Loaded += DeviceConfig_Loaded;
        }

        private void DeviceConfig_Loaded(object sender, RoutedEventArgs e)
        {
            if (DxuHelper.ConnectionType.Equals(DxuConsts.CONFIGFILE))
            {
                // With a configuration-file connection the check box starts ticked, so generated
                // barcodes carry the pending changes.
                IncludeChanges.IsChecked = true;
            }
        }

        internal void GenerateBarcode()
        {
            // IncludeChanges is null if this runs before InitializeComponent has created it, for
            // example from a selection event raised while the XAML is loading.
            if (IncludeChanges != null)
            {
                if (DxuHelper.IsDeviceConnected)
                {
                    // Nothing happens when no device is connected or the XML is blank, and the old
                    // barcodes stay on screen.
                    string configurationXml = CommManager.GetConfigurationXml(IncludeChanges.IsChecked == true, false);
                    if (!String.IsNullOrWhiteSpace(configurationXml))
                    {
                        // The grid and zoom controls stay hidden until OnBarcodesGenerated shows
                        // them again.
                        ProgressIndicator.Visibility = Visibility.Visible;
                        ImageListGrid.Visibility = Visibility.Hidden;
                        ZoomStack.Visibility = Visibility.Hidden;
                        BarcodeUtility.GenerateBarcode(BarcodeUtility.CreateJson(configurationXml), GetSelectedBarcodeType(), true, OnBarcodesGenerated);
                    }
                }
            }
        }

        /// <summary>
        /// May run off the UI thread, so the grid update is marshalled through the Dispatcher. An
        /// empty or null result hides the progress bar and leaves the previous barcodes on screen.
        /// </summary>
        private void OnBarcodesGenerated(ImageSource[] images)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (images != null && images.Length != 0)
                {
                    PopulateImageListGrid(images);
                }
                ProgressIndicator.Visibility = Visibility.Hidden;
                ImageListGrid.Visibility = Visibility.Visible;
                ZoomStack.Visibility = Visibility.Visible;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Rows are rebuilt from scratch on every call, so the grid holds only the latest set of
        /// images.
        /// </summary>
        private void PopulateImageListGrid(ImageSource[] images)
        {
            // Clear the image list grid of all items.
            ImageListGrid.Children.Clear();
            ImageListGrid.RowDefinitions.Clear();

            // Add a row for each image.
            var index = 0;
            foreach (var image in images)
            {
                var rowDefinition = new RowDefinition
                {
                    Height = GridLength.Auto
                };
                ImageListGrid.RowDefinitions.Add(rowDefinition);

                var textBlock = new TextBlock();
                // Row labels are 1-based, so the first image is labelled "1".
                textBlock.Text = (index + 1).ToString();
                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(textBlock, 0);
                Grid.SetRow(textBlock, index);
                ImageListGrid.Children.Add(textBlock);

                var img = new Image();
                img.Source = image;
                img.HorizontalAlignment = HorizontalAlignment.Left;
                img.VerticalAlignment = VerticalAlignment.Center;
                img.Margin = new Thickness(16);
                Grid.SetColumn(img, 1);
                Grid.SetRow(img, index);
                // Index 2 is the PDF417 choice in GetSelectedBarcodeType, and those images get a
                // fixed width of 350 instead of their natural size.
                if (BarcodeType.SelectedIndex == 2)
                {
                    img.Width = 350;
                }
                ImageListGrid.Children.Add(img);

                index++;
            }
        }

        private BarcodeFormat GetSelectedBarcodeType()
        {
            // Any index not listed, including -1 for no selection, falls back to QR code.
            switch (BarcodeType.SelectedIndex)
            {
                case 1:
                    return BarcodeFormat.CODE_128;
                case 2:
                    return BarcodeFormat.PDF_417;
                case 3:
                    return BarcodeFormat.DATA_MATRIX;
                default:
                    return BarcodeFormat.QR_CODE;
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls to the top and defers the preview at Background priority, so the layout
            // after scrolling is done before the grid is captured.
            ScrollContainer.ScrollToTop();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // ShowPrintPreview lets its exceptions escape, which is what triggers the
                    // fallback below.
                    PrintPreview.ShowPrintPreview(Properties.Resources.Clone_Configuration, ImageListGrid);
                }
                catch (Exception)
                {
                    // Falls back to a plain print dialog if showing the preview throws.
                    OldPrintDialog(sender, e);
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Any exception during printing is shown to the user in a message box.
        /// </summary>
        private void OldPrintDialog(object sender, RoutedEventArgs e)
        {
            try
            {
                ScrollContainer.ScrollToTop();

                PrintDialog dialog = new PrintDialog();
                if (dialog.ShowDialog() == true)
                {
                    ScrollContainer.ScrollToTop();

                    // PrintVisual prints the grid as it is currently rendered, which is why the
                    // view is scrolled to the top first.
                    dialog.PrintVisual(ImageListGrid, Properties.Resources.Barcode_Configuration);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.Scan2Config, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var images = new List<Image>();
            // Only Image children are taken, skipping the number labels. Child order matches row
            // order, so the images are saved in barcode order.
            foreach (var child in ImageListGrid.Children)
            {
                if (child is Image image)
                {
                    images.Add(image);
                }
            }
            ImageUtils.SaveImages(images);
        }

        private void ValueChanged(object sender, SelectionChangedEventArgs e)
        {
            GenerateBarcode();
        }

        private void IncludeChanges_Click(object sender, RoutedEventArgs e)
        {
            GenerateBarcode();
        }

        private void Zoom_In(object sender, RoutedEventArgs e)
        {
            double zoomFactor = 1.1;
            double zoomLimit = 2.75;

            // The limit is checked before scaling, so the scale can pass it by one step (2.7
            // becomes 2.97). The button is disabled only on the next click.
            if (Scale.ScaleX < zoomLimit)
            {
                ZoomIn.IsEnabled = true;
                ZoomOut.IsEnabled = true;

                Scale.ScaleX *= zoomFactor;
                Scale.ScaleY *= zoomFactor;
            }
            else
            {
                ZoomIn.IsEnabled = false;
            }
        }

        private void Zoom_Out(object sender, RoutedEventArgs e)
        {
            double zoomFactor = 1.1;
            double zoomLimit = 1;

            // Uses the same check-before-scale pattern as Zoom_In, with 1 as the lower bound.
            // ScaleX and ScaleY change together, so the aspect ratio holds.
            if (Scale.ScaleX > zoomLimit)
            {
                ZoomIn.IsEnabled = true;
                ZoomOut.IsEnabled = true;

                Scale.ScaleX /= zoomFactor;
                Scale.ScaleY /= zoomFactor;
            }
            else
            {
                ZoomOut.IsEnabled = false;
            }
        }
    }
}
