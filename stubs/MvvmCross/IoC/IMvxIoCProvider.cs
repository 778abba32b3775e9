// Stand-in for MvvmCross's IoC provider interface (written from this app's calls).
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        /// <summary>Each resolve of <paramref name="interfaceType"/> constructs a new <paramref name="type"/>.</summary>
        void RegisterType(Type interfaceType, Type type);

        void RegisterType<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface;

        /// <summary>Each resolve calls the factory.</summary>
        void RegisterType(Type interfaceType, Func<object> constructor);

        void RegisterType<TInterface>(Func<TInterface> constructor)
            where TInterface : class;

        void RegisterSingleton(Type interfaceType, object instance);

        void RegisterSingleton<TInterface>(TInterface instance)
            where TInterface : class;

        /// <summary>The factory runs once, on the first resolve.</summary>
        void RegisterSingleton(Type interfaceType, Func<object> constructor);

        void RegisterSingleton<TInterface>(Func<TInterface> constructor)
            where TInterface : class;

        bool CanResolve(Type type);

        bool CanResolve<T>()
            where T : class;

        object Resolve(Type type);

        T Resolve<T>()
            where T : class;

        bool TryResolve(Type type, out object resolved);

        bool TryResolve<T>(out T resolved)
            where T : class;

        /// <summary>
        /// Builds <paramref name="type"/> through its public constructor with the most parameters
        /// that can all be supplied: from <paramref name="arguments"/> (an object whose property
        /// names are parameter names, such as an anonymous object), from the container, or from the
        /// parameter's default value.
        /// </summary>
        object IoCConstruct(Type type, object arguments = null);

        T IoCConstruct<T>(object arguments = null)
            where T : class;
    }
}
