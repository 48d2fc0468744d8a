/*
 * Lets code publish commands under a Guid key and lets others receive whichever command is
 * currently registered, including later replacements and removals. A Subject announces each
 * changed key.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Windows.Input;

namespace ElveDex.Common.Services
{
    public class SharedCommandService : ISharedCommandService
    {
        private readonly Dictionary<Guid, ICommand> commands = new Dictionary<Guid, ICommand>();
        private readonly Subject<Guid> commandsSource = new Subject<Guid>();

        public void RegisterCommand(Guid key, ICommand command)
        {
            commands[key] = command;
            commandsSource.OnNext(key);
        }

        public void UnregisterCommand(Guid key, ICommand command)
        {
            // Reference check: if another owner has replaced a command, the earlier owner's
            // unregister leaves the newer command in place.
            if (commands.ContainsKey(key) && commands[key] == command)
            {
                commands.Remove(key);
                commandsSource.OnNext(key);
            }
        }

        public IDisposable SubscribeCommand(Guid key, Action<ICommand> commandHandler)
        {
            // The handler gets the current command at once, or null if none, then again after each
            // register or unregister of that key until the returned subscription is disposed.
            commandHandler(GetCommand(key));
            return commandsSource.Where(x => Equals(x, key)).Subscribe(k =>
                                                {
                                                    commandHandler(GetCommand(k));
                                                });
        }

        private ICommand GetCommand(Guid key)
        {
            return !commands.ContainsKey(key) ? null : commands[key];
        }
    }
}
