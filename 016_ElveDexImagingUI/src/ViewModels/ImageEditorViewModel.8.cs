using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.UI.Interfaces;

namespace ElveDex.Imaging.UI.ViewModels
{
  /// <summary>
  /// Редактор изображения
  /// </summary>
  public partial class ImageEditorViewModel : DockableViewModelBase, IPrintableService, IContentRenderer<IImageEditorRenderOptions>, IImageEditorRenderOptions, ICurrentImage, IImageOperationsProvider, IImageEditorAccessoriesConfiguration
  {
  }
}
