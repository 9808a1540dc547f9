/*
 * Turns Wi-Fi and deployment settings into scannable configuration barcodes, and lets them be
 * printed or saved. On load, the tab fills the local IP list and picks a port based on whether a
 * deploy manifest is set. After that, input changes call GenerateBarcode, which packs the settings
 * into a ConfigData object, serializes it to JSON and hands it to BarcodeUtility. The images come
 * back through OnBarcodesGenerated and are laid out as numbered rows in ImageListGrid, which the
 * print and save handlers then read. A manifest can also be built with ManifestWizard, which fills
 * the manifest box.
 */
using Dxu;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Net;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using ZXing;
using DXU_SDK;
using Microsoft.Win32;
using Scan2Config.Model;
using Scan2Config.Utility;
using DevExpress.Xpf.Core;
using Scan2Config.Properties;

namespace Scan2Config
{
    /// <summary>
    /// Interaction logic for WifiConfig.xaml
    /// </summary>
    /// 
    public partial class WifiConfig : TabItem
    {
        /// <summary>
        /// The Loaded handler, not the constructor, reads the IP list and the stored manifest; the
        /// change handlers skip their work until IsLoaded is true.
        /// </summary>
        public WifiConfig()
        {
            InitializeComponent();
            this.Loaded += WifiConfig_Loaded;
        }

        void WifiConfig_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is filled only when the named control exists, and the first address is
            // preselected.
            if (IP_Address != null)
            {
                List<String> ips = WiFiUtils.GetLocalIpAddresses();
                foreach (string ip in ips)
                {
                    IP_Address.Items.Add(ip);
                }
                if (IP_Address.Items.Count > 0) IP_Address.SelectedIndex = 0;
            }

            String manifest = CommManager.DeployManifest;
            DeployManifest.Text = manifest;
            // With a manifest the service port is used, otherwise the PC update port.
            PortNumber.Text = !String.IsNullOrWhiteSpace(manifest) ? DxuHelper.ServicePort.ToString() : DxuHelper.PC_UPD_PORT.ToString();

            // Subscribed only after the initial text is set, so loading the stored manifest does
            // not run the handler.
            DeployManifest.TextChanged += DeployManifest_TextChanged;
        }
        private void DeployManifest_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (String.IsNullOrWhiteSpace(DeployManifest.Text))
            {
                PortNumber.IsEnabled = true;
                PortNumber.Text = CommManager.PC_UPD_PORT.ToString();
            }
            else
            {
                // The port is reset only on the change from an empty to a non-empty manifest;
                // while the box stays non-empty, the locked port is left alone.
                if (PortNumber.IsEnabled)
                {
                    PortNumber.IsEnabled = false;
                    PortNumber.Text = DxuHelper.ServicePort.ToString();
                }
            }
        }
        internal void GenerateBarcode()
        {
            // These checks let change handlers call the method before the named elements exist, in
            // which case it does nothing.
            if (NetworkName != null && NetworkPassword != null && SecurityType != null)
            {
                ConfigData configData = new ConfigData();
                configData.dxu = new DXUDiscovery();
                configData.wifi = new Scan2Config.Model.WifiConfig();

                if (IP_Address.SelectedItem != null) configData.dxu.ip = IP_Address.SelectedItem.ToString();

                // A port that does not parse leaves configData.dxu.port at the model default.
                int port;
                if (Int32.TryParse(PortNumber.Text, out port)) configData.dxu.port = port;
                if (!String.IsNullOrWhiteSpace(DeployManifest.Text)) configData.dxu.manifest = DeployManifest.Text;

                configData.wifi.ssid = NetworkName.Text;
                configData.wifi.pwd = NetworkPasswordValue.Password;
                configData.wifi.sec = SecurityType.SelectedIndex;

                // Security index 3 carries the extra EAP fields; for the other types they stay at
                // their model defaults.
                if (SecurityType.SelectedIndex == 3)
                {
                    configData.wifi.eap = EapMethodType.SelectedIndex;
                    configData.wifi.p2a = Phase2AuthType.SelectedIndex;
                    configData.wifi.pro = ProvisioningType.SelectedIndex;
                    configData.wifi.cc = CaCertificateValue.Text;
                    configData.wifi.uc = UserCertificateValue.Text;
                    configData.wifi.id = IdentityValue.Text;
                    configData.wifi.aid = AnonymousIdentityValue.Text;
                }

                // The static IP fields, including iptype, are set only for index 1; any other
                // choice leaves them at their defaults.
                if (IPSettingsType.SelectedIndex == 1)
                {
                    configData.wifi.iptype = IPSettingsType.SelectedIndex;
                    configData.wifi.staticip = IPAddressValue.Text;
                    configData.wifi.gateway = GatewayValue.Text;
                    configData.wifi.npl = NetworkPrefixlengthValue.Text;
                }

                string json = JsonHelper.JsonSerializer(configData);
                // The result arrives through OnBarcodesGenerated rather than as a return value.
                BarcodeUtility.GenerateBarcode(json, GetSelectedBarcodeType(), false, OnBarcodesGenerated);

            }

        }
        private void OnBarcodesGenerated(ImageSource[] images)
        {
            // A null or empty result keeps the barcodes already shown.
            if (images != null && images.Length > 0)
            {
                // Queuing the grid update on the dispatcher keeps control access on the UI thread,
                // whichever thread runs the callback.
                this.Dispatcher.BeginInvoke(
                    (Action)delegate()
                    {
                        PopulateImageListGrid(images);
                    },
                    DispatcherPriority.Background);
            }
        }
        private void PopulateImageListGrid(ImageSource[] images)
        {
            // Rows and children are cleared so a new batch replaces the old one instead of adding
            // to it.
            ImageListGrid.Children.Clear();
            ImageListGrid.RowDefinitions.Clear();

            int count = 0;
            foreach (ImageSource image in images)
            {


                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = GridLength.Auto;
                ImageListGrid.RowDefinitions.Add(rowDefinition);

                TextBlock textBlock = new TextBlock();
                // Column 0 shows a 1-based number, so three images are labelled 1, 2 and 3, with
                // the barcodes in column 1.
                textBlock.Text = (count + 1).ToString();
                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(textBlock, 0);
                Grid.SetRow(textBlock, count);
                ImageListGrid.Children.Add(textBlock);

                Image toAdd = new Image();
                toAdd.Source = image;
                toAdd.HorizontalAlignment = HorizontalAlignment.Center;
                toAdd.VerticalAlignment = VerticalAlignment.Center;
                // Indexes 0, 1 and 3 map to QR, Aztec and Data Matrix, which are drawn as fixed 85
                // by 85 squares; PDF417 and Code 128 keep the image's own size.
                if (WifiBarcodeType.SelectedIndex == 0 || WifiBarcodeType.SelectedIndex == 1 || WifiBarcodeType.SelectedIndex == 3)
                {
                    toAdd.Width = 85;
                    toAdd.Height = 85;
                }
                toAdd.Margin = new Thickness(16);
                Grid.SetColumn(toAdd, 1);
                Grid.SetRow(toAdd, count);
                ImageListGrid.Children.Add(toAdd);

                count++;
            }

        }

        private BarcodeFormat GetSelectedBarcodeType()
        {
            // The default covers index 0 and a list with no selection (index -1), and both give
            // QR.
            switch (WifiBarcodeType.SelectedIndex)
            {
                case 1: return BarcodeFormat.AZTEC;
                case 2: return BarcodeFormat.PDF_417;
                case 3: return BarcodeFormat.DATA_MATRIX;
                case 4: return BarcodeFormat.CODE_128;
                default: return BarcodeFormat.QR_CODE;
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            string errorMessage = null;
            if(validateSettings(ref errorMessage))
            {
                // Scrolling to the top and deferring the preview to Background priority lets
                // layout settle before the grid is captured.
                ScrollContainer.ScrollToTop();
                this.Dispatcher.BeginInvoke(
                    (Action)delegate()
                    {
                        try
                        {
                            PrintPreview.ShowPrintPreview(Properties.Resources.Barcode_Configuration, ImageListGrid);
                        }
                        catch (Exception)
                        {
                            // If the preview throws, printing falls back to the standard print
                            // dialog.
                            OldPrintDialog(sender, e);
                        }
                    },
                    DispatcherPriority.Background);
            }
            else
            {
                DXMessageBox.Show(errorMessage, Properties.Resources.Scan2Config, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void BrowseManifest_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                FileName = "example",
                DefaultExt = ".ini",
                Filter = "Deploy Files (*.ini)|*.ini"
            };

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                DeployManifest.Text = dialog.FileName;
            }
        }

        private void OldPrintDialog(object sender, RoutedEventArgs e)
        {
            try
            {
                ScrollContainer.ScrollToTop();
                PrintDialog printDlg = new PrintDialog();
                printDlg.PageRangeSelection = PageRangeSelection.AllPages;
                printDlg.UserPageRangeEnabled = true;
                double printableAreaHeight = printDlg.PrintableAreaHeight;
                double printableAreaWidth = printDlg.PrintableAreaWidth;


                MessageBox.Show(printableAreaHeight + "," + printableAreaWidth);

                // Printing happens only when the dialog is confirmed; any exception is shown in an
                // error box instead of propagating.
                if (printDlg.ShowDialog() == true)
                {
                    ScrollContainer.ScrollToTop();
                    printDlg.PrintVisual(ImageListGrid, Properties.Resources.Barcode_Configuration);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.Scan2Config, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            string errorMessage = null;
            if (validateSettings(ref errorMessage))
            {
                List<Image> images = new List<Image>();
                // Only Image children are collected, skipping the number labels, in the order they
                // were added to the grid.
                foreach (UIElement child in ImageListGrid.Children)
                {
                    if (child is Image image)
                    {
                        images.Add(image);
                    }
                }
                ImageUtils.SaveImages(images);
            }
            else
            {
                DXMessageBox.Show(errorMessage, Properties.Resources.Scan2Config, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void ValueChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded) return;
            GenerateBarcode();
        }

        private void DeployManifestValueChanged(object sender, RoutedEventArgs e)
        {
            // The manifest text is stored in DxuHelper even before the tab has loaded; only
            // barcode generation waits for load.
            DxuHelper.DeployManifest = DeployManifest.Text;
            if (!this.IsLoaded) return;
            GenerateBarcode();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the input is tested for being a digit.
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
            {
                e.Handled = true;
            }
            else
            {
                TextBox tbox = sender as TextBox;
                if (tbox != null)
                {
                    long port = 0;
                    // Builds the text the box would hold once the input replaces the selection.
                    // For example, "6553" with the caret at the end plus a typed "6" gives 65536,
                    // which exceeds IPEndPoint.MaxPort (65535) and is rejected.
                    long.TryParse(tbox.Text.Remove(tbox.SelectionStart, tbox.SelectionLength).Insert(tbox.SelectionStart, e.Text), out port);
                    // A result that fails to parse leaves port at 0 and is rejected too, so only
                    // values from 1 through 65535 can be typed.
                    if (port < 1 || port > IPEndPoint.MaxPort)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void ValueChanged(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded) return;
            GenerateBarcode();
        }

        private bool validateSettings(ref string errorMessage)
        {
            // The password is required only while its box is visible; the network name is always
            // required.
            if (NetworkName.Text.Equals("") || (NetworkPasswordValue.Password.Equals("") && NetworkPasswordValue.IsVisible))
            {
                errorMessage = Properties.Resources.Fill_mandatory_fields;
                return false;
            }

            // Index 2 is WPA/WPA2 PSK: a 64-character key must be hex, in either case; any other
            // length must be 8..63 characters.
            if (SecurityType.SelectedIndex == 2)
            {
                if (NetworkPasswordValue.SecurePassword.Length == 64)
                {
                    if (!isValidHexPassword(NetworkPasswordValue.Password))
                    {
                        errorMessage = Properties.Resources.Pwd_Error;
                        return false;
                    }
                }
                else if (NetworkPasswordValue.SecurePassword.Length < 8 || NetworkPasswordValue.SecurePassword.Length > 63)
                {
                    errorMessage = Properties.Resources.Pwd_Error_Length;
                    return false;
                }
            }
            return true;
        }

        private bool isValidHexPassword(string password)
        {
            // Hex digits in either case.
            Regex regex = new Regex("^[A-Fa-f0-9]+$");
            return regex.IsMatch(password);
        }

        private void Zoom_In(object sender, RoutedEventArgs e)
        {
            double zoomFactor = 1.1;
            double zoomLimit = 2.75;

            // The limit is checked before scaling, so the scale can pass 2.75 once. From 1, ten
            // steps give about 2.594 and the eleventh about 2.853; the next click only disables
            // the button.
            if (Scale.ScaleX < zoomLimit)
            {
                // Each successful step re-enables both buttons, undoing a disable left by reaching
                // the other limit.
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

            // Dividing by the same factor walks the scale back down; once it is no longer above 1,
            // a click only disables zoom out.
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

        private void GenManifest_Click(object sender, RoutedEventArgs e)
        {
            ManifestWizard win = new ManifestWizard();
            bool? result = win.ShowDialog();
            if (result == true)
            {
                // The wizard sets ManifestName to the full path of the written manifest. Assigning
                // it here fires the text change handler, which locks the port to the service port
                // if the box was empty before.
                DeployManifest.Text = win.ManifestName;
            }
        }
    }
}
