/*
 * Pairs a bitmap that is ready for saving with an optional offset that moves measurements onto it.
 */
namespace ElveDex.Imaging.Codecs
{
    using System.Windows;
    using System.Windows.Media.Imaging;

    public class CreateImageResult
    {
        #region Public Properties

        public BitmapSource BitmapSource { get; set; }

        public Point? MeasurementsOffset { get; set; }

        #endregion
    }
}
