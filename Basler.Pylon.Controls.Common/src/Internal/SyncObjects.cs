namespace Basler.Pylon.Controls.Common.Internal
{
  /// <summary>
  /// This class is responsible as a container of synchronization objects.
  /// </summary>
  internal class SyncObjects
  {
    #region Members

    /// <summary>
    /// The sync object protect any PylonAPI calls from multithreading problems.
    /// </summary>
    public static readonly object PylonApiSyncObj = new object();

    #endregion
  }
}
