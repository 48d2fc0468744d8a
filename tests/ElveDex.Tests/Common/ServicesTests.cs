/*
 * Checks the services that CommonServicesModule registers in a Catel service locator: startable
 * registration, the shared command service, the shared data service and Retrier. xUnit builds a
 * new class instance for each test, so each test gets a fresh locator and fresh services from the
 * field below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Catel.IoC;
using Catel.MVVM;
using ElveDex.Common;
using ElveDex.Common.Constants;
using ElveDex.Common.IoC;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Undo;
using ElveDex.ViewOptions.UI.ViewModels;
using Xunit;

namespace ElveDex.Tests.Common
{
    public class ServicesTests
    {
        private readonly IServiceLocator locator = new ServiceLocator().RegisterModule<CommonServicesModule>();

        /// <summary>
        /// A startable whose constructor needs two module services, so resolving it shows whether
        /// the locator injects them.
        /// </summary>
        private class Startable : IStartable
        {
            public Startable(IUndoService undoService, ISharedCommandService commandService)
            {
                UndoService = undoService;
                CommandService = commandService;
            }

            public IUndoService UndoService { get; }
            public ISharedCommandService CommandService { get; }

            public void Start()
            {
            }
        }

        [Fact]
        public void ModuleServicesAndStartablesResolveWithTheirDependencies()
        {
            // The generic and the Type overloads both register, adding two registrations rather
            // than one replacing the other.
            locator.RegisterStartable<Startable>().RegisterStartable(typeof(Startable));

            var startables = locator.ResolveTypes<IStartable>().Cast<Startable>().ToList();

            Assert.Equal(2, startables.Count);
            Assert.NotSame(startables[0], startables[1]);
            // Both instances hold the very same undo and command services as a direct resolve, so
            // those services are single shared instances.
            Assert.All(startables, s => Assert.Same(locator.ResolveType<IUndoService>(), s.UndoService));
            Assert.All(startables, s => Assert.Same(locator.ResolveType<ISharedCommandService>(), s.CommandService));
            // A type that is not a module, or not a startable, is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => locator.RegisterModule(typeof(Startable)));
            Assert.Throws<ArgumentException>(() => locator.RegisterStartable(typeof(CommonServicesModule)));
        }

        [Fact]
        public void SharedCommandRunsThroughTheWrapperAndFollowsCanExecute()
        {
            var commands = locator.ResolveType<ISharedCommandService>();
            // The view model's ZoomInCommand runs whatever command is registered under the zoom-in
            // key and follows its CanExecute.
            var zoomGroup = new ZoomGroupViewModel(commands);
            var enabled = false;
            var runs = 0;
            var changes = 0;
            var zoomIn = new Command(() => runs++, () => enabled);
            zoomGroup.ZoomInCommand.CanExecuteChanged += (s, e) => changes++;

            // Registration alone leaves the wrapper disabled while the registered command's
            // CanExecute is false.
            commands.RegisterCommand(CommandKeys.ZoomInCommand, zoomIn);
            Assert.False(zoomGroup.ZoomInCommand.CanExecute(null));

            enabled = true;
            zoomIn.RaiseCanExecuteChanged();
            Assert.True(zoomGroup.ZoomInCommand.CanExecute(null));
            zoomGroup.ZoomInCommand.Execute(null);
            Assert.Equal(1, runs);
            // By now two CanExecuteChanged events have reached the wrapper's handler, across the
            // registration and the raise above.
            Assert.Equal(2, changes);

            commands.UnregisterCommand(CommandKeys.ZoomInCommand, zoomIn);
            Assert.False(zoomGroup.ZoomInCommand.CanExecute(null));
            // After unregistering, the wrapper is disabled again; ZoomOut, never registered, is
            // disabled too.
            Assert.False(zoomGroup.ZoomOutCommand.CanExecute(null));
        }

        [Fact]
        public void SharedDataReachesLateSubscribersAndFollowsRegisteredSources()
        {
            var data = locator.ResolveType<ISharedDataService<CalibrationModel, CalibrationModel>>();
            var first = new CalibrationModel { Id = Guid.NewGuid(), Name = "10x" };
            var second = new CalibrationModel { Id = Guid.NewGuid(), Name = "40x" };
            var received = new List<CalibrationModel>();

            // SetData runs before anyone subscribes, yet the subscriber still receives it first,
            // followed by the value from the registered source.
            data.SetData(first);
            using (data.GetSharedDataSubcribtion().Subscribe(received.Add))
            using (data.Register(new[] { second }.ToObservable()))
            {
                Assert.Equal(new[] { first, second }, received);
            }
        }

        [Fact]
        public void RetrierRecoversBetweenAttemptsAndGivesUpAfterTheLast()
        {
            var attempts = 0;
            var recovered = 0;
            // Retry(2) allows three attempts; Recover runs between them and raises Context, so the
            // attempts at 0 and 1 throw and the third, at 2, succeeds.
            var retrier = new Retrier<int>(0)
                .Retry(2)
                .Recover((r, e) => { recovered++; r.Context++; })
                .Execute(r => { attempts++; if (r.Context < 2) throw new InvalidOperationException(); });

            retrier.Run();
            Assert.Equal(3, attempts);
            Assert.Equal(2, recovered);

            var failure = new InvalidOperationException("always");
            // When every attempt fails, Run throws RetriesExceededException with the thrown
            // exception itself as InnerException.
            var ex = Assert.Throws<RetriesExceededException>(() => new Retrier<int>().Retry(1).Execute(r => { throw failure; }).Run());
            Assert.Same(failure, ex.InnerException);
        }
    }
}
