/*
 * Holds one shared composite command that exit actions can register with and invoke together.
 */
namespace ElveDex.ViewModels
{
    using Catel.MVVM;

    public static class GlobalCommands
    {
        public static CompositeCommand ExitCompositeCommand = new CompositeCommand();
    }
}
