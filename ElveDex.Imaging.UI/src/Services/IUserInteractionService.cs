/*
 * Asks the user asynchronously whether to save the listed items, returning a Catel MessageResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel.Services;

namespace ElveDex.Imaging.UI.Services
{
    public interface IUserInteractionService
    {
        Task<MessageResult> ShowConfirmSaveDialogAsync(IEnumerable<string> items);
    }
}
