// Stand-in for MvvmCross's value converter registry (written from the binding API): a converter named
// "Foo" is the class FooValueConverter, or FooConverter, of a loaded assembly, made once.
using System;
using System.Collections.Concurrent;
using System.Linq;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    internal static class MvxValueConverterLookup
    {
        private static readonly ConcurrentDictionary<string, IMvxValueConverter> Converters =
            new ConcurrentDictionary<string, IMvxValueConverter>(StringComparer.Ordinal);

        public static IMvxValueConverter Find(string name)
        {
            // In this stub, an unknown name throws ArgumentException and a null name throws from
            // the ConcurrentDictionary, whereas MvvmCross's converter registry returns null in
            // both cases.
            return Converters.GetOrAdd(name, n =>
            {
                var type = AppDomain.CurrentDomain.GetAssemblies()
                               .Where(a => !a.IsDynamic)
                               .SelectMany(a =>
                               {
                                   try
                                   {
                                       return a.GetTypes();
                                   }
                                   catch (System.Reflection.ReflectionTypeLoadException e)
                                   {
                                       return e.Types.Where(t => t != null).ToArray();
                                   }
                               })
                               .Where(t => !t.IsAbstract && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                               .FirstOrDefault(t => t.Name == n + "ValueConverter" || t.Name == n + "Converter")
                           ?? throw new ArgumentException($"No value converter named '{n}' (looked for {n}ValueConverter and {n}Converter).", nameof(name));
                return (IMvxValueConverter)Activator.CreateInstance(type);
            });
        }
    }
}
