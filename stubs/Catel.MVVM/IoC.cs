// Stand-in for Catel's IoC (Catel.IoC): service locator with registration by type, instance and
// tag, singletons and transients, and a type factory doing constructor injection.
namespace Catel.IoC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public enum RegistrationType
    {
        Singleton,
        Transient
    }

    public class TypeNotRegisteredException : Exception
    {
        public TypeNotRegisteredException(Type requestedType, string message)
            : base(message)
        {
            RequestedType = requestedType;
        }

        public Type RequestedType { get; private set; }
    }

    public interface IDependencyResolver
    {
        bool CanResolve(Type type, object tag = null);

        object Resolve(Type type, object tag = null);
    }

    public interface IServiceLocator : IDependencyResolver
    {
        bool IsTypeRegistered(Type serviceType, object tag = null);

        object ResolveType(Type serviceType, object tag = null);

        IEnumerable<object> ResolveTypes(Type serviceType);

        void RegisterType(Type serviceType, Type serviceImplementationType, object tag = null,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true);

        void RegisterType(Type serviceType, Func<IServiceLocator, object> createServiceFunc, object tag = null,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true);

        void RegisterInstance(Type serviceType, object instance, object tag = null);

        void RemoveAllTypes(Type serviceType);
    }

    public interface ITypeFactory
    {
        object CreateInstance(Type typeToConstruct);

        object CreateInstanceWithParametersAndAutoCompletion(Type typeToConstruct, params object[] parameters);
    }

    public class ServiceLocator : IServiceLocator, IDisposable
    {
        private static readonly Lazy<ServiceLocator> DefaultLocator = new Lazy<ServiceLocator>(() => new ServiceLocator());

        private readonly object syncRoot = new object();
        private readonly List<Registration> registrations = new List<Registration>();
        private readonly TypeFactory typeFactory;

        /// <summary>
        /// A new locator knows itself and holds Catel's default services.
        /// </summary>
        public ServiceLocator()
        {
            typeFactory = new TypeFactory(this);
            RegisterInstance(typeof(IServiceLocator), this);
            RegisterInstance(typeof(IDependencyResolver), this);
            RegisterInstance(typeof(ITypeFactory), typeFactory);
            DefaultServices.Register(this);
        }

        public static IServiceLocator Default
        {
            get { return DefaultLocator.Value; }
        }

        /// <summary>
        /// Disposes the disposable singletons created so far, each once, the locator itself aside.
        /// </summary>
        public void Dispose()
        {
            List<object> instances;
            lock (syncRoot)
            {
                instances = registrations.Select(x => x.Instance).Where(x => x != null && !ReferenceEquals(x, this)).Distinct().ToList();
            }

            foreach (var instance in instances.OfType<IDisposable>())
            {
                instance.Dispose();
            }
        }

        public bool CanResolve(Type type, object tag = null)
        {
            return IsTypeRegistered(type, tag) || (tag == null && IsConstructable(type));
        }

        public object Resolve(Type type, object tag = null)
        {
            return ResolveType(type, tag);
        }

        public bool IsTypeRegistered(Type serviceType, object tag = null)
        {
            return Find(serviceType, tag) != null;
        }

        public object ResolveType(Type serviceType, object tag = null)
        {
            var registration = Find(serviceType, tag);
            if (registration == null)
            {
                // Concrete classes resolve without a registration, each time anew.
                if (tag == null && IsConstructable(serviceType))
                {
                    return typeFactory.CreateInstance(serviceType);
                }

                throw new TypeNotRegisteredException(serviceType,
                    string.Format("The type '{0}' (tag '{1}') is not registered", serviceType.FullName, tag));
            }

            return registration.GetInstance(this);
        }

        public IEnumerable<object> ResolveTypes(Type serviceType)
        {
            List<Registration> found;
            lock (syncRoot)
            {
                found = registrations.Where(x => x.ServiceType == serviceType).ToList();
            }

            return found.Select(x => x.GetInstance(this)).ToList();
        }

        public void RegisterType(Type serviceType, Type serviceImplementationType, object tag = null,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            Register(new Registration(serviceType, tag, registrationType)
            {
                Create = locator => typeFactory.CreateInstance(serviceImplementationType)
            }, registerIfAlreadyRegistered);
        }

        public void RegisterType(Type serviceType, Func<IServiceLocator, object> createServiceFunc, object tag = null,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            Register(new Registration(serviceType, tag, registrationType) { Create = createServiceFunc },
                registerIfAlreadyRegistered);
        }

        public void RegisterInstance(Type serviceType, object instance, object tag = null)
        {
            // This stub accepts a null instance, unlike Catel, which rejects a null instance with
            // an ArgumentNullException. Here a null instance leaves the registration with neither
            // an Instance nor a Create function.
            Register(new Registration(serviceType, tag, RegistrationType.Singleton) { Instance = instance }, true);
        }

        /// <summary>
        /// Removes the registrations of the service type under every tag.
        /// </summary>
        public void RemoveAllTypes(Type serviceType)
        {
            lock (syncRoot)
            {
                registrations.RemoveAll(x => x.ServiceType == serviceType);
            }
        }

        private void Register(Registration registration, bool registerIfAlreadyRegistered)
        {
            lock (syncRoot)
            {
                var index = registrations.FindIndex(x => x.ServiceType == registration.ServiceType && Equals(x.Tag, registration.Tag));
                if (index < 0)
                {
                    registrations.Add(registration);
                }
                else if (registerIfAlreadyRegistered)
                {
                    registrations[index] = registration;
                }
            }
        }

        private Registration Find(Type serviceType, object tag)
        {
            lock (syncRoot)
            {
                return registrations.FirstOrDefault(x => x.ServiceType == serviceType && Equals(x.Tag, tag));
            }
        }

        private static bool IsConstructable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string);
        }

        private class Registration
        {
            private readonly object instanceLock = new object();

            public Registration(Type serviceType, object tag, RegistrationType registrationType)
            {
                ServiceType = serviceType;
                Tag = tag;
                RegistrationType = registrationType;
            }

            public Type ServiceType { get; private set; }
            public object Tag { get; private set; }
            public RegistrationType RegistrationType { get; private set; }
            public Func<IServiceLocator, object> Create { get; set; }
            public object Instance { get; set; }

            public object GetInstance(IServiceLocator locator)
            {
                if (RegistrationType == RegistrationType.Transient)
                {
                    return Create(locator);
                }

                lock (instanceLock)
                {
                    if (Instance == null)
                    {
                        Instance = Create(locator);
                    }

                    return Instance;
                }
            }
        }
    }

    /// <summary>
    /// Builds objects through the widest constructor whose parameters the resolver can supply.
    /// </summary>
    public class TypeFactory : ITypeFactory
    {
        private readonly IDependencyResolver dependencyResolver;

        public TypeFactory(IDependencyResolver dependencyResolver)
        {
            this.dependencyResolver = dependencyResolver;
        }

        public static ITypeFactory Default
        {
            get { return (ITypeFactory)ServiceLocator.Default.ResolveType(typeof(ITypeFactory)); }
        }

        public object CreateInstance(Type typeToConstruct)
        {
            return CreateInstanceWithParametersAndAutoCompletion(typeToConstruct);
        }

        /// <summary>
        /// The given parameters fill the first constructor parameters in order; the rest are resolved.
        /// </summary>
        public object CreateInstanceWithParametersAndAutoCompletion(Type typeToConstruct, params object[] parameters)
        {
            parameters = parameters ?? new object[0];
            var constructors = typeToConstruct
                .GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length);

            foreach (var constructor in constructors)
            {
                var constructorParameters = constructor.GetParameters();
                if (constructorParameters.Length < parameters.Length || !Fits(constructorParameters, parameters))
                {
                    continue;
                }

                var arguments = new object[constructorParameters.Length];
                Array.Copy(parameters, arguments, parameters.Length);
                for (var i = parameters.Length; i < constructorParameters.Length; i++)
                {
                    arguments[i] = dependencyResolver.Resolve(constructorParameters[i].ParameterType);
                }

                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }

            throw new InvalidOperationException(string.Format(
                "No constructor of '{0}' can be satisfied with the registered types", typeToConstruct.FullName));
        }

        private bool Fits(ParameterInfo[] constructorParameters, object[] parameters)
        {
            for (var i = 0; i < constructorParameters.Length; i++)
            {
                var parameterType = constructorParameters[i].ParameterType;
                if (i < parameters.Length)
                {
                    if (parameters[i] == null ? parameterType.IsValueType : !parameterType.IsInstanceOfType(parameters[i]))
                    {
                        return false;
                    }
                }
                else if (parameterType.IsValueType || parameterType == typeof(string) || !dependencyResolver.CanResolve(parameterType))
                {
                    return false;
                }
            }

            return true;
        }
    }

    public static class DependencyResolverExtensions
    {
        public static T Resolve<T>(this IDependencyResolver dependencyResolver, object tag = null)
        {
            return (T)dependencyResolver.Resolve(typeof(T), tag);
        }

        public static bool CanResolve<T>(this IDependencyResolver dependencyResolver, object tag = null)
        {
            return dependencyResolver.CanResolve(typeof(T), tag);
        }

        /// <summary>
        /// Every object and type is served by the default service locator.
        /// </summary>
        public static IDependencyResolver GetDependencyResolver(this object obj)
        {
            // This stub ignores the object it is given and returns the same locator every time.
            // Catel instead asks its DependencyResolverManager for the resolver registered for
            // that instance or type.
            return ServiceLocator.Default;
        }
    }

    public static class TypeFactoryExtensions
    {
        public static T CreateInstanceWithParametersAndAutoCompletion<T>(this ITypeFactory typeFactory, params object[] parameters)
        {
            return (T)typeFactory.CreateInstanceWithParametersAndAutoCompletion(typeof(T), parameters);
        }

        public static T CreateInstance<T>(this ITypeFactory typeFactory)
        {
            return (T)typeFactory.CreateInstance(typeof(T));
        }
    }

    public static class ServiceLocatorExtensions
    {
        public static T ResolveType<T>(this IServiceLocator serviceLocator, object tag = null)
        {
            return (T)serviceLocator.ResolveType(typeof(T), tag);
        }

        /// <summary>
        /// Default of T when nothing is registered for T under the tag.
        /// </summary>
        public static T TryResolveType<T>(this IServiceLocator serviceLocator, object tag = null)
        {
            return serviceLocator.IsTypeRegistered(typeof(T), tag) ? (T)serviceLocator.ResolveType(typeof(T), tag) : default(T);
        }

        /// <summary>
        /// Registers T as a singleton of itself and creates it at once.
        /// </summary>
        public static T RegisterTypeAndInstantiate<T>(this IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType(typeof(T), typeof(T));
            return (T)serviceLocator.ResolveType(typeof(T));
        }

        /// <summary>
        /// Registers TServiceImplementation as the singleton for TService and creates it at once.
        /// </summary>
        public static TService RegisterTypeAndInstantiate<TService, TServiceImplementation>(this IServiceLocator serviceLocator)
            where TServiceImplementation : TService
        {
            serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation));
            return (TService)serviceLocator.ResolveType(typeof(TService));
        }

        public static void RegisterType<TService>(this IServiceLocator serviceLocator,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            serviceLocator.RegisterType(typeof(TService), typeof(TService), null, registrationType, registerIfAlreadyRegistered);
        }

        public static IEnumerable<T> ResolveTypes<T>(this IServiceLocator serviceLocator)
        {
            return serviceLocator.ResolveTypes(typeof(T)).Cast<T>();
        }

        public static void RegisterType<TService, TServiceImplementation>(this IServiceLocator serviceLocator,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
            where TServiceImplementation : TService
        {
            serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), null, registrationType, registerIfAlreadyRegistered);
        }

        public static void RegisterType<TService>(this IServiceLocator serviceLocator, Func<IServiceLocator, TService> createServiceFunc,
            RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            serviceLocator.RegisterType(typeof(TService), x => createServiceFunc(x), null, registrationType, registerIfAlreadyRegistered);
        }

        public static void RegisterInstance<TService>(this IServiceLocator serviceLocator, TService instance, object tag = null)
        {
            serviceLocator.RegisterInstance(typeof(TService), instance, tag);
        }
    }
}
