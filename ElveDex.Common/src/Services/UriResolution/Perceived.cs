/*
 * Perceived kinds of file content. Unknown is zero, and the special cases Custom, Unspecified and
 * Folder are negative.
 */
namespace ElveDex.Common.Services.UriResolution
{
  public enum Perceived
  {
    Custom = -3,
    Unspecified = -2,
    Folder = -1,
    Unknown = 0,
    Text = 1,
    Image = 2,
    Audio = 3,
    Video = 4,
    Compressed = 5,
    Document = 6,
    System = 7,
    Application = 8,
    GameMedia = 9,
    Contacts = 10
  }
}
