// Stand-in for MvvmCross's per-context binding store (written from this app's calls): the bindings applied
// on a binding context are kept with it, so that they live as long as the view does and are all undone when
// the view goes (ClearAllBindings).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextBindings
    {
        private static readonly ConditionalWeakTable<IMvxBindingContext, List<IDisposable>> Bindings =
            new ConditionalWeakTable<IMvxBindingContext, List<IDisposable>>();

        internal static void Register(this IMvxBindingContext context, IDisposable binding)
        {
            Bindings.GetOrCreateValue(context).Add(binding);
        }

        /// <summary>
        /// Undoes every binding applied on <paramref name="context"/>.
        /// </summary>
        public static void ClearAllBindings(this IMvxBindingContext context)
        {
            if (context == null || !Bindings.TryGetValue(context, out var bindings))
            {
                return;
            }

            var applied = bindings.ToArray();
            bindings.Clear();
            foreach (var binding in applied)
            {
                binding.Dispose();
            }
        }
    }
}
