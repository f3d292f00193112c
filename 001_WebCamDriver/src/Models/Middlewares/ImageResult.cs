/*
 * Access result pairing a success flag with a bitmap image.
 */
using System.Windows.Media.Imaging;

namespace WebCamDriver.Models.Middlewares
{
    public class ImageResult : ICameraAccessResult
    {
        public bool IsSuccess { get; }
        public BitmapImage Image { get; }
    }
}
