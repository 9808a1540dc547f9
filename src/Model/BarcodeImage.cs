/*
 * A WPF UIElement that carries only a number string and an image source.
 */
using System.Windows;
using System.Windows.Media;
namespace Scan2Config.Model
{
    public class BarcodeImage : UIElement
    {
        public string Number { get; set; }
        public ImageSource BarcodeImageSource { get; set; }

    }
}
