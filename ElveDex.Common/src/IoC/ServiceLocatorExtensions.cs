/*
 * Fluent helpers that fill a Catel service locator from modules and startables. Each returns the
 * same locator so calls can be chained, except the generic RegisterType wrapper, which returns
 * nothing. A module registers its services when its Register method is called with the locator.
 * Startables are all registered under the IStartable service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Catel.IoC;

namespace ElveDex.Common.IoC
{
  public static class ServiceLocatorExtensions
  {
    public static IServiceLocator RegisterModule(this IServiceLocator serviceLocator, IModule module)
    {
      module.Register(serviceLocator);

      return serviceLocator;
    }

    public static IServiceLocator RegisterModule<TModule>(this IServiceLocator serviceLocator)
        where TModule : IModule, new()
    {
      var module = new TModule();

      return serviceLocator.RegisterModule(module);
    }

    public static IServiceLocator RegisterModule(this IServiceLocator serviceLocator, Type moduleType)
    {
      if (!typeof(IModule).IsAssignableFrom(moduleType))
      {
        throw new ArgumentException("The module type must implement IModule interface.", "moduleType");
      }

      // Activator.CreateInstance needs a public parameterless constructor and throws otherwise;
      // the check above only guarantees the cast succeeds.
      var module = (IModule)Activator.CreateInstance(moduleType);

      return serviceLocator.RegisterModule(module);
    }

    public static IServiceLocator RegisterAssemblyModules(this IServiceLocator serviceLocator, params Assembly[] assemblies)
    {
      return serviceLocator.RegisterAssemblyModules(assemblies.AsEnumerable());
    }

    public static IServiceLocator RegisterAssemblyModules(this IServiceLocator serviceLocator,
        IEnumerable<Assembly> assemblies)
    {
      // Search assemblies based on IModule, with parameterless constructor
      var moduleTypes = from assembly in assemblies
                        from type in assembly.GetTypes()
                        where typeof(IModule).IsAssignableFrom(type)
                        let ctor = type.GetConstructor(new Type[] { })
                        where ctor != null
                        select (IModule)ctor.Invoke(null);

      // The query is lazy: each type assignable to IModule with a public parameterless constructor
      // is instantiated as this loop reads it, so each item is a module instance, not a type.
      // Interfaces deriving from IModule pass the first filter but have no constructor, so they
      // are skipped.
      foreach (var moduleType in moduleTypes)
      {
        serviceLocator.RegisterModule(moduleType);
      }

      return serviceLocator;
    }

    public static IServiceLocator RegisterStartable(this IServiceLocator serviceLocator, IStartable startable)
    {
      if (startable == null)
      {
        throw new ArgumentNullException("startable");
      }

      // A fresh Guid tag on each call gives each startable its own registration key, so a second
      // startable never reuses the first one's key.
      serviceLocator.RegisterInstance(startable, Guid.NewGuid());

      return serviceLocator;
    }


    public static IServiceLocator RegisterStartable<T>(this IServiceLocator serviceLocator)
         where T : IStartable
    {
      // Registered as transient under IStartable with a new Guid tag, so the locator creates T
      // when it is resolved instead of holding a given instance.
      serviceLocator.RegisterType(
        typeof(IStartable),
        typeof(T),
        Guid.NewGuid(),
        RegistrationType.Transient,
        true);

      return serviceLocator;
    }

    public static IServiceLocator RegisterStartable(this IServiceLocator serviceLocator, Type startableType)
    {
      if (startableType == null)
      {
        throw new ArgumentNullException("startableType");
      }

      if (!typeof(IStartable).IsAssignableFrom(startableType))
      {
        throw new ArgumentException("startableType must implement IStartable interface.", "startableType");
      }

      serviceLocator.RegisterType(typeof(IStartable), startableType, Guid.NewGuid(), RegistrationType.Transient, true);

      return serviceLocator;
    }

    public static void RegisterType<TService, TImplementation>(
      this IServiceLocator serviceLocator,
      object tag,
      RegistrationType registrationType = RegistrationType.Singleton,
      bool registerIfAlreadyRegistered = true) where TImplementation : TService
    {
      serviceLocator.RegisterType(typeof(TService), typeof(TImplementation), tag, registrationType,registerIfAlreadyRegistered );
    }
  }
}
