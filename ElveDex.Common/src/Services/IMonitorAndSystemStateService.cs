/*
 * Paired calls that keep the monitor or the system awake and then restore the previous settings,
 * plus Dispose.
 */
namespace ElveDex.Common.Services
{
    public interface IMonitorAndSystemStateService
    {
        void KeepMonitorActive();

        void RestoreMonitorSettings();

        void KeepWorkingSystemActive();

        void RestoreWorkingSystemSettings();

        void Dispose();
    }
}
