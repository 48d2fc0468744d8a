/*
 * Backs the ribbon's format tab by mirroring the shared tool manager and image operations provider
 * into bindable properties. It also offers a command that toggles the histogram. Both
 * subscriptions are kept and disposed when the view model closes, and the histogram command can
 * run only while an image operations provider is present.
 */
using System;
using System.Threading.Tasks;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Common.Tools;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Tools;
using Fluent;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.UI.Interfaces;
using Catel.Messaging;
using ElveDex.Common.Messages;

namespace ElveDex.Imaging.UI.ViewModels
{
    public class FormatRibbonTabViewModel : ViewModelBase
    {
		#region Fields

		/// <summary>
		/// Registered with a false default and flipped by each run of the histogram command.
		/// </summary>
		public static readonly PropertyData IsHistogramActiveProperty = RegisterProperty<bool>(
			"IsHistogramActive", typeof(bool), false);

		private Command histogramCommand;
		private readonly ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>> imageEditorToolBox;
        private readonly ISharedDataService<IImageOperationsProvider, IImageOperationsProvider> imageOperationsProviderService;

        /// <summary>
        /// Held so OnClosingAsync can end the two subscriptions.
        /// </summary>
        private readonly IDisposable imageEditorToolBoxDisposable;
        private readonly IDisposable imageOperationsProviderServiceDisposable;

        #endregion

		#region Constructor

		public FormatRibbonTabViewModel(
            ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>> imageEditorToolBox,
            ISharedDataService<IImageOperationsProvider, IImageOperationsProvider> imageOperationsProviderService)
		{
            this.imageEditorToolBox = imageEditorToolBox;
            this.imageOperationsProviderService = imageOperationsProviderService;

            // Each published tool manager, null included, replaces ImageEditorToolBox.
            this.imageEditorToolBoxDisposable = imageEditorToolBox.GetSharedDataSubcribtion().Subscribe(x =>
                {
                    this.ImageEditorToolBox = x;
                });
            this.imageOperationsProviderServiceDisposable = imageOperationsProviderService.GetSharedDataSubcribtion()
                .Subscribe(x =>
                {
                    this.ImageOperationsProvider = x;
                });
		}

        #endregion

        #region Properties, Commands
        public bool IsHistogramActive
		{
			get { return GetValue<bool>(IsHistogramActiveProperty); }
			set { SetValue(IsHistogramActiveProperty, value); }
		}

		/// <summary>
		/// Created on first access and reused afterwards, so every binding shares one Command
		/// instance.
		/// </summary>
		public Command HistogramCommand
		{
			get
			{
				if (histogramCommand == null)
				{
					histogramCommand = new Command(Histogram, HistogramCommandCanExecute);
				}

				return histogramCommand;
			}
		}

		/// <summary>
		/// Gets the image editor tool box property data.
		/// </summary>
		public static readonly PropertyData ImageEditorToolBoxProperty = RegisterProperty("ImageEditorToolBox", typeof(IToolManager<IImageEditorToolContext>));

		/// <summary>
		/// Gets the image editor tool box.
		/// </summary>
		public IToolManager<IImageEditorToolContext> ImageEditorToolBox
		{
			get { return GetValue<IToolManager<IImageEditorToolContext>>(ImageEditorToolBoxProperty); }
			// The private setter means only the subscription updates it.
			private set { SetValue(ImageEditorToolBoxProperty, value); }
		}

        /// <summary>
        /// Gets the image operations provider property data.
        /// </summary>
        public static readonly PropertyData ImageOperationsProviderProperty = RegisterProperty("ImageOperationsProvider", typeof(IImageOperationsProvider));

        /// <summary>
        /// Gets the image operations provider.
        /// </summary>
        public IImageOperationsProvider ImageOperationsProvider
        {
            get { return GetValue<IImageOperationsProvider>(ImageOperationsProviderProperty); }
            private set { SetValue(ImageOperationsProviderProperty, value); }
        }
		#endregion

        /// <summary>
        /// Disposes both subscriptions before the base close, so no further published values reach
        /// this view model.
        /// </summary>
        protected override async Task OnClosingAsync()
        {
            this.imageEditorToolBoxDisposable.Dispose();
            this.imageOperationsProviderServiceDisposable.Dispose();

            await base.OnClosingAsync();
        }

        private void Histogram()
		{
			// Toggles the flag, but the message always carries true whatever the new state.
			IsHistogramActive = !IsHistogramActive;
			HistogramMessage.SendWith(true);
		}

		private bool HistogramCommandCanExecute()
		{
			// Depends only on the provider from the subscription; the tool box plays no part.
			return this.ImageOperationsProvider != null;
		}
	}
}
