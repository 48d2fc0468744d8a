/*
 * Contract for Catel commands taking SnapshotingParams (single capture, sequence start), a
 * settings command, and the current SnapshotingState, with property-change notification.
 */
using System.ComponentModel;
using Catel.MVVM;

namespace ElveDex.Snapshoting.Control
{
    public interface ISnapshotingControlService : INotifyPropertyChanged
    {
        Command<SnapshotingParams> CaptureSnapshotCommand { get; }
        Command<SnapshotingParams> StartCaptureSnapshotSequenceCommand { get; }
        Command OpenSnapshotSettingsCommand { get; }
        SnapshotingState SnapshotingState { get; }
    }
}
