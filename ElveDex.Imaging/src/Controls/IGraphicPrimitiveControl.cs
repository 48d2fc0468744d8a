/*
 * Contract for an on-screen graphic primitive: selection and moving flags, its underlying model,
 * the language and editor services it uses, and a call that moves its adorners.
 */
using ElveDex.Imaging.Models;
using Catel.Services;
using ElveDex.Imaging.Services;
 

namespace ElveDex.Imaging.Controls
{
    public interface IGraphicPrimitiveControl
    {
        bool IsPrimarySelection { get; set; }

        bool IsSecondarySelection { get; set; }

        bool IsSelected { get; set; }

        bool IsMoving { get; set; }

        GraphicPrimitiveModelBase Model { get; }

        ILanguageService LanguageService { get; }

        IImageEditorServices ImageEditorServices { get; }

        void MoveAdorners();
    }
}
