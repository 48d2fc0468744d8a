/*
 * A single entry point for editing custom print settings.
 */
namespace ElveDex.Common.Services.Priniting
{
    public interface ICustomPrintSettings
    {
        void EditCustomPrintSettings();
    }

}
