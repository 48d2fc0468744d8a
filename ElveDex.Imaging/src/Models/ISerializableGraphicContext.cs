/*
 * Converts a graphic context to a serializable object and loads such an object back into a
 * context.
 */
namespace ElveDex.Imaging.Models
{
    public interface ISerializableGraphicContext
    {
        object GetSerializableContext(IGraphicContext graphicContext);

        void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext);
    }
}
