/*
 * Restores an AvalonDock layout from the application settings when the docking manager loads, and
 * writes the current layout back when the application exits. OnAttached hooks both events;
 * OnLoaded deserializes the stored XML and reattaches each saved pane to live content; OnExit
 * serializes the layout again. The layout string in Settings.Default is the state carried from one
 * run to the next.
 */
namespace ElveDex.Behaviors
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Windows.Interactivity;

    using Xceed.Wpf.AvalonDock;
    using Xceed.Wpf.AvalonDock.Layout.Serialization;

    using Common.ViewModels;
    using Common.Services;
    using Common.Services.Shell;

    using Catel.IoC;

    using Properties;

    public class DockingManagerLayoutPersistenceBehavior : Behavior<DockingManager>
    {
        protected override void OnAttached()
        {
            // In the designer no handlers are attached, so neither the restore nor the save runs
            // there.
            if (DesignerProperties.GetIsInDesignMode(AssociatedObject))
            {
                return;
            }

            AssociatedObject.Loaded += OnLoaded;
            Application.Current.Exit += OnExit;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            Application.Current.Exit -= OnExit;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var programOptionsService = ServiceLocator.Default.ResolveType<IProgramOptionsService>();

            // Holding left Shift while the manager loads, or setting the reset-layout option,
            // skips the restore and keeps the default layout. The exit handler still saves, so
            // that layout is what the next start restores.
            if (Keyboard.IsKeyDown(Key.LeftShift) || programOptionsService.ResetLayout)
            {
                return;
            }

            string serializedDockSite = Settings.Default.Layout;
            // With nothing stored yet, as on a first run, the default layout stays.
            if (string.IsNullOrWhiteSpace(serializedDockSite))
            {
                return;
            }

            var deserializer = new XmlLayoutSerializer(AssociatedObject);
            deserializer.LayoutSerializationCallback += (s, args) =>
            {
                Uri uri;
                // An absolute URI as content id marks a document pane. The shell service opens the
                // document again and its view model becomes the content; a null result cancels the
                // pane, dropping it from the restored layout.
                if (Uri.TryCreate(args.Model.ContentId, UriKind.Absolute, out uri))
                {
                    var shellService = ServiceLocator.Default.ResolveType<IShellService>();
                    var viewModel = shellService.ShowDocument(uri, true);
                    if (viewModel != null)
                    {
                        args.Model.Content = viewModel;
                    }
                    else
                    {
                        args.Cancel = true;
                    }
                }
                else
                {
                    // The tool window that the main window shows under that id: resolving one would
                    // make a second view model (they are registered as transient), left unshown.
                    var viewModel = AssociatedObject.AnchorablesSource?.OfType<DockableViewModelBase>().FirstOrDefault(x => x.ContentId == args.Model.ContentId);
                    if (viewModel != null)
                    {
                        args.Model.Content = viewModel;
                    }
                }
            };

            using (var reader = new System.IO.StringReader(serializedDockSite))
            {
                // Deserialize raises the callback above for each stored content element, so the
                // callback must be registered before this call.
                deserializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Unloaded is not raised once the application shuts down, so the layout is kept when it
        /// exits; the save writes every setting of the program with it.
        /// </summary>
        private void OnExit(object sender, ExitEventArgs e)
        {
            var serializer = new XmlLayoutSerializer(AssociatedObject);
            using (var writer = new System.IO.StringWriter())
            {
                serializer.Serialize(writer);
                writer.Flush();

                Settings.Default.Layout = writer.ToString();
                Settings.Default.Save();
            }
        }
    }
}
