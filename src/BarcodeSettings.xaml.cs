/*
 * Settings tab where each barcode type has a capacity text box and a label showing that capacity
 * as a readable size. Typed input is filtered so the box only ever holds digits forming a value
 * from 1 to Int32.MaxValue. Each box's TextChanged handler refreshes its own label through one
 * shared helper. The tab binds to the current settings object when loaded, and when unloaded it
 * serializes that object and rebinds to the refreshed settings.
 */
using Scan2Config.Utility;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Scan2Config
{
    /// <summary>
    /// Interaction logic for BarcodeSettings.xaml
    /// </summary>
    public partial class BarcodeSettings : TabItem
    {
        public BarcodeSettings()
        {
            InitializeComponent();
            // Loaded wires the text handlers and the binding, and Unloaded saves, so switching
            // away from the tab persists the edits.
            this.Loaded += BarcodeSettings_Loaded;
            this.Unloaded += SaveSettings;
        }

        private void BarcodeSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached before DataContext is set so that the text the bindings push
            // in also fills each size label.
            QRCodeCapacity.TextChanged += QRCodeCapacity_TextChanged;
            AztecCapacity.TextChanged += AztecCapacity_TextChanged;
            Code128Capacity.TextChanged += Code128Capacity_TextChanged;
            DataMatrixCapacity.TextChanged += DataMatrixCapacity_TextChanged;
            PDFCapacity.TextChanged += PDFCapacity_TextChanged;

            DataContext = SettingsManager.CurrentSettings;
        }

        private void PDFCapacity_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChanged(PDFCapacity, PDFCapacityText);
        }

        private void DataMatrixCapacity_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChanged(DataMatrixCapacity, DataMatrixCapacityText);
        }

        private void Code128Capacity_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChanged(Code128Capacity, Code128CapacityText);
        }

        private void AztecCapacity_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnTextChanged(AztecCapacity, AztecCapacityText);
        }

        private void QRCodeCapacity_TextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            OnTextChanged(QRCodeCapacity, QRCodeCapacityText);
        }

        private void OnTextChanged(TextBox textBox, TextBlock textBlock)
        {
            if (textBox != null && textBlock != null)
            {
                // When parsing fails or gives zero or less, the label keeps whatever it showed
                // before.
                int capacity = 0;
                Int32.TryParse(textBox.Text, out capacity);
                if (capacity > 0)
                {
                    textBlock.Text = String.Format("({0})", toHumanReadableSize(capacity));
                }
            }
        }

        /// <summary>
        /// Picks the largest unit whose value is at least 1 using a base-1024 logarithm: 1536 gives
        /// a log of 1.058, so mag is 1 and the result is "1.5 KB", while 1023 stays "1023 B". Int32
        /// inputs stay below 2 GB, so mag never goes past the array's last index.
        /// </summary>
        private static String toHumanReadableSize(Int32 sizeInBytes)
        {
            String[] SizeSuffixes = { "B", "KB", "MB", "GB" };
            if (sizeInBytes < 1)
                return "0" + SizeSuffixes[0];
            int mag = Convert.ToInt32(Math.Floor(Math.Log(sizeInBytes, 1024)));
            double adjustedSize = Math.Round(sizeInBytes / Math.Pow(1024, mag), 2);
            return String.Format("{0} {1}", Math.Sign(sizeInBytes) * adjustedSize, SizeSuffixes[mag]);
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Only the last character of the typed text is checked for being a digit.
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
            {
                e.Handled = true;
            }
            else
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    Int64 capacity = 0;
                    // Builds the text as it would read after this input replaces the selection:
                    // "12" with "2" selected and "5" typed gives "15". A failed parse leaves 0, so
                    // it is rejected, as is anything above Int32.MaxValue, which keeps the Int32
                    // parse in OnTextChanged from failing.
                    Int64.TryParse(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text), out capacity);
                    if (capacity < 1 || capacity > Int32.MaxValue)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void SaveSettings(object sender, RoutedEventArgs e)
        {
            var settings = this.DataContext as Scan2ConfigSettings;
            if (settings != null)
            {
                // SerializeAndRefresh is given the bound object, and DataContext is then reset to
                // CurrentSettings, which may be a different instance after the refresh.
                SettingsManager.SerializeAndRefresh(settings);
                DataContext = SettingsManager.CurrentSettings;
            }
        }
    }
}
