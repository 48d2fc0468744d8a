/*
 * Fixed channel indexes for level ranges: blue 0, green 1, red 2, gray 3.
 */
namespace ElveDex.Camera.Alverel.CCI
{
  internal class LevelRangeIdx
  {
    public const int Red = 2;
    public const int Green = 1;
    public const int Blue = 0;
    public const int Gray = 3;
  }
}
