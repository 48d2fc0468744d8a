/*
 * Pairs a value of any type with an image path and a description that defaults to an empty string.
 */
namespace ElveDex.Imaging.UI.ViewModels
{
    public class ImageAndValue<T>
    {
        public string ImagePath { get; set; }
        public T Value { get; set; }
        public string Description { get; set; }
        public ImageAndValue(string path, T value, string descr = "")
        {
            ImagePath = path;
            Value = value;
            Description = descr;
        }
    }
}
