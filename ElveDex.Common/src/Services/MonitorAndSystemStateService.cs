/*
 * Keeps Windows from sleeping or blanking the display while video or recording work is active.
 * Reference counts make nested requests release the power state only when the last one ends. Video
 * requests ask for display and system, and recording requests ask for system only. Each Keep and
 * Restore call rebuilds the flags from both counters before calling SetThreadExecutionState.
 * Dispose releases one request of each kind.
 */
using System;
using System.Runtime.InteropServices;
using ElveDex.Common.Services.Interfaces;

namespace ElveDex.Common.Services
{
    public class MonitorAndSystemStateService : IMonitorAndSystemStateService, IDisposable
    {
        [FlagsAttribute]
        public enum EXECUTION_STATE : uint
        {
            ES_AWAYMODE_REQUIRED = 0x00000040,
            ES_CONTINUOUS = 0x80000000,
            ES_DISPLAY_REQUIRED = 0x00000002,
            ES_SYSTEM_REQUIRED = 0x00000001
        }

        private int videoCounter;
        private int recordingCounter;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        public MonitorAndSystemStateService()
        {
            videoCounter = 0;
            recordingCounter = 0;
        }

        public void KeepMonitorActive()
        {
            videoCounter++;

            if (videoCounter > 0)
            {
                // ES_CONTINUOUS makes the requested state persist until the next call that
                // includes it, which is how the Restore methods clear it.
                SetThreadExecutionState(
                    EXECUTION_STATE.ES_CONTINUOUS |
                    EXECUTION_STATE.ES_DISPLAY_REQUIRED |
                    EXECUTION_STATE.ES_SYSTEM_REQUIRED);
            }
        }

        public void RestoreMonitorSettings()
        {
            var executionState = EXECUTION_STATE.ES_CONTINUOUS;
            if (recordingCounter > 0)
            {
                executionState |= EXECUTION_STATE.ES_SYSTEM_REQUIRED;
            }
            if (videoCounter > 0)
                videoCounter--;

            // After two KeepMonitorActive calls the counter goes 2, 1, 0, and only the last
            // restore resets the state, keeping system-required if a recording is still counted.
            if (videoCounter == 0)
            {
                SetThreadExecutionState(executionState);
            }
        }

        public void KeepWorkingSystemActive()
        {
            EXECUTION_STATE executionState = EXECUTION_STATE.ES_CONTINUOUS;
            if (videoCounter > 0)
            {
                executionState |= EXECUTION_STATE.ES_DISPLAY_REQUIRED;
            }
            recordingCounter++;
            if (recordingCounter > 0)
            {
                SetThreadExecutionState(EXECUTION_STATE.ES_SYSTEM_REQUIRED | executionState);
            }
        }

        public void RestoreWorkingSystemSettings()
        {
            var executionState = EXECUTION_STATE.ES_CONTINUOUS;

            if (recordingCounter > 0)
                recordingCounter--;

            // While video is still counted nothing is reset, so the display request made for it
            // stays in force.
            if (recordingCounter == 0 && videoCounter == 0)
            {
                SetThreadExecutionState(executionState);
            }
        }

        public void Dispose()
        {
            RestoreMonitorSettings();
            RestoreWorkingSystemSettings();
        }
    }
}
