/*
 * Sample ribbon group view model with a fixed title and a fixed list of two string items, both set
 * in its constructor.
 */
using System.Collections.Generic;
using Catel.MVVM;

namespace ElveDex.ViewModels
{
    public class TestGroupWithoutViewViewModel : ViewModelBase
    {
        public TestGroupWithoutViewViewModel()
        {
            this.Title = "Group without view";
            this.Items = new object[] { "Group without view Item 1", "Group without view Item 2" };
        }

        public IList<object> Items { get; private set; }
    }
}
