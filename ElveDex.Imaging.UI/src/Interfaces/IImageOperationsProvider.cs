/*
 * Groups the image adjustment and modification commands so that views can bind to them through one
 * interface. Every command is an IAsyncCommand except ToggleCropCommand, which is a plain Catel
 * Command.
 */
using Catel.MVVM;
using ElveDex.Common.Commands;


namespace ElveDex.Imaging.UI.Interfaces
{
    public interface IImageOperationsProvider
    {
        #region Image adjustment
        IAsyncCommand BrightnessContrastCommand { get; }

        IAsyncCommand GammaCommand { get; }

        IAsyncCommand AdjustHSLCommand { get; }

        IAsyncCommand AdjustRGBCommand { get; }

        IAsyncCommand InvertCommand { get; }

        IAsyncCommand BlurCommand { get; }

        IAsyncCommand GaussianBlurCommand { get; }

        IAsyncCommand SharpenCommand { get; }

        IAsyncCommand GaussianSharpenCommand { get; }

        IAsyncCommand EdgesCommand { get; }

		IAsyncCommand ErosionCommand { get; }

        IAsyncCommand DilatationCommand { get; }

		IAsyncCommand OpeningCommand { get; }

		IAsyncCommand ClosingCommand { get; }
		#endregion

		#region Image modification
		/// <summary>
		/// Rotations come only in fixed steps of 90 degrees left, 90 degrees right and 180 degrees;
		/// no arbitrary angle is offered.
		/// </summary>
		IAsyncCommand RotateRight90Command { get; }

		IAsyncCommand RotateLeft90Command { get; }

		IAsyncCommand Rotate180Command { get; }

        IAsyncCommand FlipHorizontalCommand { get; }

        IAsyncCommand FlipVerticalCommand { get; }

		Command ToggleCropCommand { get; }

		IAsyncCommand ResizeCommand { get; }
		#endregion
	}
}
