/*
 * Empty ribbon tab view model that adds nothing to ViewModelBase.
 */
using Catel.MVVM;

namespace ElveDex.ViewModels
{
    public class TestRibbonTabViewModel : ViewModelBase
    {
        public TestRibbonTabViewModel()
        {
        }
    }
}
