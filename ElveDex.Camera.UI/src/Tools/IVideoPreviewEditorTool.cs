/*
 * Binds a tool interface to IVideoPreviewEditorToolContext through ITool<T>, adding no members.
 */
using ElveDex.Common.Tools;

namespace ElveDex.Camera.UI.Tools
{
    public interface IVideoPreviewEditorTool : ITool<IVideoPreviewEditorToolContext>
    {
    }
}
