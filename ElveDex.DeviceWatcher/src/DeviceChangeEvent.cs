/*
 * Names the two device changes the watcher reports: arrival and completed removal.
 */
namespace ElveDex.DeviceWatcher
{
    public enum DeviceChangeEvent
    {
        DeviceArrival,
        DeviceRemovalComplete
    }
}
