/*
 * Configures JSON defaults and fills the MvvmCross IoC container from assembly-level attributes.
 * Type and singleton mappings from every given assembly are registered first. Interfaces marked
 * for eager resolution are then resolved, so their singletons are built at startup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Enhanced.Mobile.Attributes;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using NodaTime.Serialization.JsonNet;
using NodaTime;

namespace Enhanced.Mobile
{
    public sealed class Application : MvxApplication
    {
        static Application()
        {
            // Runs once, before the first Application instance. From then on, any JsonConvert call
            // without explicit settings handles NodaTime types using the Tzdb time zone provider.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings().ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);
        }

        public Application(Assembly executingAssembly)
        {
            // Scans this library's assembly and the executing assembly. If both are the same
            // assembly, its attributes are processed twice.
            RegisterTypes(typeof(Application).GetTypeInfo().Assembly, executingAssembly);
        }

        private static void RegisterTypes(params Assembly[] mobileAssemblies)
        {
            var eagerResolveList = new List<Type>();

            foreach (var mobileAssembly in mobileAssemblies)
            {
                var registerTypes = mobileAssembly.GetCustomAttributes<RegisterTypeAttribute>();

                foreach (var registerType in registerTypes)
                {
                    Mvx.IoCProvider.RegisterType(registerType.Interface, registerType.Type);
                }

                var registerSingletons = mobileAssembly.GetCustomAttributes<RegisterSingletonAttribute>();

                foreach (var registerSingleton in registerSingletons)
                {
                    var interfaceType = registerSingleton.Interface;
                    var type = registerSingleton.Type;
                    // Copying the type into a local keeps each singleton factory bound to its own
                    // type. Each factory runs only when its interface is first resolved.
                    Mvx.IoCProvider.RegisterSingleton(interfaceType, () => Mvx.IoCProvider.IoCConstruct(type));
                }

                var eagerResolves = mobileAssembly.GetCustomAttributes<EagerResolveAttribute>();

                foreach (var eagerResolve in eagerResolves)
                {
                    eagerResolveList.Add(eagerResolve.Interface);
                }
            }

            // Eager resolves run only after every assembly has been registered, so an eagerly
            // resolved type can depend on mappings from either assembly.
            foreach (var eagerResolve in eagerResolveList)
            {
                Mvx.IoCProvider.Resolve(eagerResolve);
            }
        }
    }
}
