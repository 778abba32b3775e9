// Stand-in for MvvmCross's IoC container (written from this app's calls): type, factory and
// singleton registrations, resolution, and construction with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.IoC
{
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static readonly object CurrentLock = new object();
        private static MvxIoCProvider _current;

        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public MvxIoCProvider()
        {
            RegisterSingleton<IMvxIoCProvider>(this);
        }

        /// <summary>
        /// The provider behind Mvx.IoCProvider, made on first use.
        /// </summary>
        public static MvxIoCProvider Current
        {
            get
            {
                lock (CurrentLock)
                {
                    return _current ?? (_current = new MvxIoCProvider());
                }
            }
        }

        /// <summary>
        /// Replaces the provider behind Mvx.IoCProvider with an empty one (setup calls this first).
        /// </summary>
        public static MvxIoCProvider Initialize()
        {
            lock (CurrentLock)
            {
                _current = new MvxIoCProvider();
                return _current;
            }
        }

        public void RegisterType(Type interfaceType, Type type)
        {
            SetResolver(interfaceType, () => IoCConstruct(type));
        }

        public void RegisterType<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            RegisterType(typeof(TInterface), typeof(TType));
        }

        public void RegisterType(Type interfaceType, Func<object> constructor)
        {
            SetResolver(interfaceType, constructor);
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor)
            where TInterface : class
        {
            SetResolver(typeof(TInterface), constructor);
        }

        public void RegisterSingleton(Type interfaceType, object instance)
        {
            SetResolver(interfaceType, () => instance);
        }

        public void RegisterSingleton<TInterface>(TInterface instance)
            where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), (object)instance);
        }

        /// <summary>
        /// The factory runs on the first resolve; if it throws, the next resolve tries again.
        /// </summary>
        public void RegisterSingleton(Type interfaceType, Func<object> constructor)
        {
            var gate = new object();
            var constructing = false;
            object instance = null;
            SetResolver(interfaceType, () =>
            {
                lock (gate)
                {
                    if (instance != null)
                    {
                        return instance;
                    }

                    if (constructing)
                    {
                        throw new InvalidOperationException($"{interfaceType.FullName} depends on itself.");
                    }

                    constructing = true;
                    try
                    {
                        instance = constructor();
                        return instance;
                    }
                    finally
                    {
                        constructing = false;
                    }
                }
            });
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor)
            where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => (object)constructor());
        }

        public bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        public bool CanResolve<T>()
            where T : class
        {
            return CanResolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            if (!TryGetResolver(type, out var resolver))
            {
                // An unregistered type throws InvalidOperationException here, whereas MvvmCross's
                // container throws its own MvxIoCResolveException.
                throw new InvalidOperationException($"No registration for {type.FullName}.");
            }

            return resolver();
        }

        public T Resolve<T>()
            where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public bool TryResolve(Type type, out object resolved)
        {
            if (!TryGetResolver(type, out var resolver))
            {
                resolved = null;
                return false;
            }

            resolved = resolver();
            return true;
        }

        public bool TryResolve<T>(out T resolved)
            where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = (T)value;
            return found;
        }

        public object IoCConstruct(Type type, object arguments = null)
        {
            var namedArguments = GetNamedArguments(arguments);

            // The constructor with the most parameters wins, provided every parameter can be
            // supplied.
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .ToList();

            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => namedArguments.ContainsKey(p.Name) || CanResolve(p.ParameterType) || p.HasDefaultValue))
                {
                    continue;
                }

                var values = parameters.Select(p => GetParameterValue(p, namedArguments)).ToArray();
                return constructor.Invoke(values);
            }

            var missing = constructors.Count == 0
                ? "no public constructor"
                : "cannot supply " + string.Join(", ", constructors[0].GetParameters()
                    .Where(p => !namedArguments.ContainsKey(p.Name) && !CanResolve(p.ParameterType) && !p.HasDefaultValue)
                    .Select(p => $"{p.ParameterType.Name} {p.Name}"));
            // When no constructor can be satisfied, this stub throws InvalidOperationException,
            // where MvvmCross's container throws MvxIoCResolveException.
            throw new InvalidOperationException($"Cannot construct {type.FullName}: {missing}.");
        }

        public T IoCConstruct<T>(object arguments = null)
            where T : class
        {
            return (T)IoCConstruct(typeof(T), arguments);
        }

        private object GetParameterValue(ParameterInfo parameter, IDictionary<string, object> namedArguments)
        {
            if (namedArguments.TryGetValue(parameter.Name, out var value))
            {
                return value;
            }

            if (TryResolve(parameter.ParameterType, out var resolved))
            {
                return resolved;
            }

            return parameter.DefaultValue;
        }

        private static IDictionary<string, object> GetNamedArguments(object arguments)
        {
            if (arguments == null)
            {
                return new Dictionary<string, object>();
            }

            return arguments.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(arguments));
        }

        private void SetResolver(Type interfaceType, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[interfaceType] = resolver;
            }
        }

        private bool TryGetResolver(Type type, out Func<object> resolver)
        {
            lock (_lock)
            {
                return _resolvers.TryGetValue(type, out resolver);
            }
        }
    }
}
