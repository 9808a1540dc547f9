/*
 * Control pairing a button with a text field: the button opens a file dialog and puts the chosen
 * path both in the public filename property and in the visible text.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Scan2Config
{
    /// <summary>
    /// Interaction logic for FilePicker.xaml
    /// </summary>
    public partial class FilePicker : UserControl
    {
        public FilePicker()
        {
            InitializeComponent();
        }

        public string filename { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();

            if (dialog.ShowDialog() == true)
            {
                filename = dialog.FileName;
                FileText.Text = filename;
            }
            else
            {
                // Cancelling clears both the property and the text rather than keeping an earlier
                // choice.
                FileText.Text = filename = null;
            }
        }
    }
}
