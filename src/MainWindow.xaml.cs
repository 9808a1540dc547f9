using System.Windows;
using System.Windows.Controls;

namespace Scan2Config
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Redraws the barcodes of the tab that is shown, so they follow the capacities. The
        /// SelectionChanged of the ComboBoxes inside the tabs bubbles up here too and is passed by.
        /// </summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != Tabs) return;

            if (Tabs.SelectedItem is DeviceConfig deviceConfig)
            {
                deviceConfig.GenerateBarcode();
            }
            else if (Tabs.SelectedItem is WifiConfig wifiConfig)
            {
                wifiConfig.GenerateBarcode();
            }
        }
    }
}
