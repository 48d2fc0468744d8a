/*
 * Color channel choices: combined RGB, a single color channel, or grayscale.
 */
namespace ElveDex.Imaging.Enums
{
    public enum ChannelsEnum
    {
        RGB, Red, Green, Blue, Grayscale
    }
}
