// Stand-in for Catel's ViewExtensions (Catel.MVVM.Views): records the view types whose properties
// their view models follow; held only.
namespace Catel.MVVM.Views
{
    using System;
    using System.Collections.Generic;

    public static class ViewExtensions
    {
        private static readonly HashSet<Type> ViewTypes = new HashSet<Type>();

        public static void AutoDetectViewPropertiesToSubscribe(Type viewType)
        {
            lock (ViewTypes)
            {
                ViewTypes.Add(viewType);
            }
        }
    }
}
