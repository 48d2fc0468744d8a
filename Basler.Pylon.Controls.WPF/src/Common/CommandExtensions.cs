/*
 * Lets callers run or query an ICommand against a specific input element. A RoutedCommand receives
 * the target so routing starts there, while any other command ignores the target.
 */
using System.Windows;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF.Common
{
  internal static class CommandExtensions
  { 
    internal static void Execute(this ICommand command, object parameter, IInputElement target)
    {
      var routedCommand = command as RoutedCommand;
      if (routedCommand != null)
      {
        routedCommand.Execute(parameter, target);
      }
      else
      {
        command.Execute(parameter);
      }
    }

    /// <summary>
    /// Same dispatch as Execute: the target is passed only when the command is a RoutedCommand.
    /// </summary>
    internal static bool CanExecute(this ICommand command, object parameter, IInputElement target)
    {
      var routedCommand = command as RoutedCommand;
      return routedCommand != null ? routedCommand.CanExecute(parameter, target) : command.CanExecute(parameter);
    }
  }
}
