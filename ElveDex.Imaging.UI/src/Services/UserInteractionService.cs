/*
 * Asks the user about saving a set of items through a modal dialog. A MultySaveViewModel resolved
 * from the service locator gets the items and is shown, and its MessageResult is returned after
 * the dialog closes.
 */
using Catel.IoC;
using Catel.Services;
using ElveDex.Imaging.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElveDex.Imaging.UI.Services
{
    public class UserInteractionService : IUserInteractionService
    {
        public async Task<MessageResult> ShowConfirmSaveDialogAsync(IEnumerable<string> items)
        {
            var viewModel = ServiceLocator.Default.ResolveType<MultySaveViewModel>();
            viewModel.Items = items;
            await ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialogAsync(viewModel);
            return viewModel.MessageResult;
        }
    }
}
