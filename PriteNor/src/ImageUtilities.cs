using System.Drawing;
using System.Drawing.Drawing2D;

namespace PriteNor
{
    public class ImageUtilities
    {
        /// <summary>
        /// Returns a new image of the given size with the whole picture drawn into it; the aspect
        /// ratio is not kept.
        /// </summary>
        public static Image ScaleImage(Image image, int width, int height)
        {
            Bitmap scaledImage = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(scaledImage))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, width, height);
            }
            return scaledImage;
        }
    }
}
