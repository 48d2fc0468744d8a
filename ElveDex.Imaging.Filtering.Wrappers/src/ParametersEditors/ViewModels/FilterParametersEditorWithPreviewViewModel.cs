/*
 * Shows a filter's parameter editor next to a live preview of that filter applied to a copy of the
 * context bitmap. The constructor builds one Rx pipeline. It merges throttled editor property
 * changes, an initial snapshot and reset requests, moves them onto the dispatcher and turns each
 * into a filtering task that replaces Image. Switch keeps only the newest inner stream, while
 * PreviousImage holds the last finished result. Dispose tears the pipeline down.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.ComponentModel;
using System.Reactive.Subjects;
using System.Windows.Media.Imaging;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Factories;
using Catel.MVVM;
using Catel.Data;
using Nito.AsyncEx;
using Microsoft.Runtime.CompilerServices;
using ElveDex.Imaging.Filtering.Interfaces;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class FilterParametersEditorWithPreviewViewModel : ViewModelBase, IDisposable
    {
        private readonly IDisposable subscription;
        private readonly IBitmapGraphicContext bitmapGraphicContext;
        /// <summary>
        /// Feeds the snapshots taken by ResetCommandExecute into the preview pipeline; unlike
        /// editor property changes, they are not throttled.
        /// </summary>
        private readonly Subject<IGraphicParameters> resetEvent;
        private readonly string title;

        public FilterParametersEditorWithPreviewViewModel(IGraphicParametersEditorViewModel editor, IGraphicContext graphicContext, IGraphicFilterFactory filterFactory)
        {
            Editor = editor;
            // Throws InvalidCastException for any context that is not bitmap-based, because the
            // preview needs its Bitmap.
            this.bitmapGraphicContext = (IBitmapGraphicContext)graphicContext;
            var bitmap = this.bitmapGraphicContext.Bitmap;
            // Image and PreviousImage both start as an already completed task holding the
            // unfiltered bitmap, so the view has something to show before the first filter run
            // finishes.
            this.Image = NotifyTaskCompletion.Create(TaskEx.FromResult(bitmap));
            this.PreviousImage = this.Image;
            this.title = filterFactory.DisplayName;
            this.resetEvent = new Subject<IGraphicParameters>();

            var notifyPropertyCahnged = editor as INotifyPropertyChanged;

            // The preview depends on PropertyChanged, so an editor that does not implement
            // INotifyPropertyChanged is rejected.
            if (notifyPropertyCahnged == null)
            {
                throw new ArgumentNullException();
            }

            // Only property names in TrackableProperties count. Throttle emits only after 400 ms
            // without further changes, so dragging a slider through many values yields one filter
            // run once it stops.
            var parametersChanged = Observable
                .FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                handler => {notifyPropertyCahnged.PropertyChanged += handler;},
                handler => {notifyPropertyCahnged.PropertyChanged -= handler;})
                .Where(x => editor.TrackableProperties.Contains(x.EventArgs.PropertyName))
                .Throttle(TimeSpan.FromMilliseconds(400))
                .Select(x => editor.InstantiateCurrentParameters());

            // Emits the initial parameters once after the pipeline is subscribed, then completes;
            // Merge keeps running on its other sources.
            var localResetEvent = new Subject<IGraphicParameters>();

            var sharedWithParametersChangedObs = parametersChanged
                .StartWith(editor.InstantiateCurrentParameters());

            // ObserveOnDispatcher moves work to the UI thread before ApplyFilterObservable is
            // called. Switch disposes the previous inner observable whenever a new parameter set
            // arrives, which cancels that run's token source.
            this.subscription = sharedWithParametersChangedObs
                .Merge(localResetEvent)
                .Merge(this.resetEvent)
                .ObserveOnDispatcher()
                .Select(x => this.ApplyFilterObservable(x, filterFactory))
                .Switch()
                .Subscribe(task =>
                {
                    // PreviousImage is replaced only by a finished result; while the current run
                    // is still pending, the last completed preview stays in PreviousImage.
                    if (Image.IsCompleted)
                    {
                        PreviousImage = Image; 
                    }

                    this.Image = NotifyTaskCompletion.Create(task);
                });
                
            IGraphicParameters initialParameters = Editor.InstantiateCurrentParameters();
            localResetEvent.OnNext(initialParameters);
            localResetEvent.OnCompleted();

            OkCommand = new Command(OkCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
            ResetCommand = new Command(ResetCommandExecute);
        }

        public static readonly PropertyData ImageProperty = RegisterProperty("Image", typeof(INotifyTaskCompletion<WriteableBitmap>));
        public static readonly PropertyData OkCommandProperty = RegisterProperty("OkCommand", typeof(ICatelCommand));
        public static readonly PropertyData CancelCommandProperty = RegisterProperty("CancelCommand", typeof(ICatelCommand));
        public static readonly PropertyData ResetCommandProperty = RegisterProperty("ResetCommand", typeof(ICatelCommand));
        /// <summary>
        /// Scale defaults to 1.
        /// </summary>
        public static readonly PropertyData ScaleProperty = RegisterProperty<double>("Scale", typeof(double), 1D);
        public static readonly PropertyData PreviousImageProperty = RegisterProperty("PreviousImage", typeof(INotifyTaskCompletion<WriteableBitmap>));

        public override string Title
        {
            get
            {
                // Falls back to a fixed title when the factory's DisplayName is null, empty or
                // whitespace.
                if (string.IsNullOrWhiteSpace(title))
                {
                    return "Edit filter parameters";
                }

                return title;
            }
        }

        public IGraphicParametersEditorViewModel Editor { get; private set; }

        public INotifyTaskCompletion<WriteableBitmap> Image
        {
            get { return (INotifyTaskCompletion<WriteableBitmap>)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public ICatelCommand OkCommand
        {
            get { return (ICatelCommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        public ICatelCommand CancelCommand
        {
            get { return (ICatelCommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public ICatelCommand ResetCommand
        {
            get { return (ICatelCommand)GetValue(ResetCommandProperty); }
            set { SetValue(ResetCommandProperty, value); }
        }

        public INotifyTaskCompletion<WriteableBitmap> PreviousImage
        {
            get { return (INotifyTaskCompletion<WriteableBitmap>)GetValue(PreviousImageProperty); }
            set { SetValue(PreviousImageProperty, value); }
        }

        private IObservable<Task<WriteableBitmap>> ApplyFilterObservable(IGraphicParameters parameters, IGraphicFilterFactory filterFactory)
        {
            // Each subscription starts ApplyFilter at once and emits its task; disposing the
            // subscription cancels the token source created for that run.
            return Observable.Create<Task<WriteableBitmap>>(obs =>
                {
                    var tokenSource = new System.Threading.CancellationTokenSource();
                    obs.OnNext(this.ApplyFilter(parameters, filterFactory, tokenSource.Token));
                    return tokenSource.Cancel;
                });
        }

        private async Task<WriteableBitmap> ApplyFilter(IGraphicParameters parameters, IGraphicFilterFactory filterFactory, System.Threading.CancellationToken token)
        {
            var contextToPassToFilter = new BitmapGraphicContext();
            // The filter works on a clone, so the context's own bitmap stays unchanged and every
            // run starts from the original image.
            contextToPassToFilter.Bitmap = this.bitmapGraphicContext.Bitmap.Clone();
            await filterFactory.CreateFilter(parameters).ApplyFilter(contextToPassToFilter, null);
            return contextToPassToFilter.Bitmap;
        }

        private async void CancelCommandExecute()
        {
            await this.CloseViewModelAsync(false);
        }

        /// <summary>
        /// Closes with a true result; the cancel handler above closes with false.
        /// </summary>
        private async void OkCommandExecute()
        {
            await this.CloseViewModelAsync(true);
        }

        private void ResetCommandExecute()
        {
            // The editor resets its values first so that the snapshot taken next reflects the
            // reset; pushing it on resetEvent skips the 400 ms throttle.
            Editor.ResetCurrentParameters();
            IGraphicParameters initialParameters = Editor.InstantiateCurrentParameters();
            this.resetEvent.OnNext(initialParameters);
        }

        public void Dispose()
        {
            // Disposing the subscription detaches the PropertyChanged handler and disposes the
            // current inner filter subscription.
            this.subscription.Dispose();
        }
    }
}
