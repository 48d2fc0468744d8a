/*
 * Empty view model that adds no members to ViewModelBase.
 */
using Catel.MVVM;

namespace ElveDex.ViewModels
{
    public class TestGroupViewModel : ViewModelBase
    {
        public TestGroupViewModel()
        {
        }
    }
}
