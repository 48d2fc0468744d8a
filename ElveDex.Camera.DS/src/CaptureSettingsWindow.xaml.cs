using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using AForge.Video;
using AForge.Video.DirectShow;
using ElveDex.Camera.DS.Resources;
using ElveDex.Common;
using ElveDex.DeviceWatcher;
using System.Windows.Controls;
using ElveDex.Camera.DS.Converters;
using ElveDex.Camera.DS.Properties;

namespace ElveDex.Camera.DS {
}
