using ElveDex.Common.Tools;

namespace ElveDex.Imaging.Tools
{
    /// <summary>
    /// A tool of the image editor: attached to the editor's tool context while it is active.
    /// </summary>
    public interface IImageEditorTool : ITool<IImageEditorToolContext>
    {
    }
}
