// Stand-in for MvvmCross's fluent bindings (written from this app's calls):
//   var set = this.CreateBindingSet<TOwner, TViewModel>();
//   set.Bind(view).For(v => v.Visibility).To(vm => vm.HasItems).WithConversion(converter, parameter);
//   set.Bind(view).To(vm => vm.Title).Bind(other).For("TextColor").To(vm => vm.Colour).WithFallback(x).Apply();
//   this.CreateBinding(view).For(v => v.ItemsSource).To<TViewModel>(vm => vm.Items).Apply();
// Each Bind(...) describes one binding of the set; Apply (on the set or on any of its bindings) applies
// those not yet applied, on the owner's binding context.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// The bindings described for one owner, applied together.
    /// </summary>
    public abstract class MvxBaseFluentBindingDescriptionSet
    {
        private readonly List<MvxBindingDescription> _descriptions = new List<MvxBindingDescription>();

        protected MvxBaseFluentBindingDescriptionSet(IMvxBindingContextOwner owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        protected IMvxBindingContextOwner Owner { get; }

        internal MvxBindingDescription Add(object target)
        {
            var description = new MvxBindingDescription { Target = target };
            _descriptions.Add(description);
            return description;
        }

        /// <summary>
        /// Applies the bindings described since the last Apply on the owner's binding context.
        /// </summary>
        public void Apply()
        {
            var context = Owner.BindingContext
                          ?? throw new InvalidOperationException($"{Owner.GetType().Name} has no binding context to apply bindings on.");
            var pending = _descriptions.ToArray();
            _descriptions.Clear();
            foreach (var description in pending)
            {
                context.Register(new MvxFullBinding(context, description));
            }
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> : MvxBaseFluentBindingDescriptionSet
        where TOwner : IMvxBindingContextOwner
    {
        public MvxFluentBindingDescriptionSet(TOwner owner)
            : base(owner)
        {
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target)
            where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget, TSource>(this, target);
        }
    }

    /// <summary>
    /// What every fluent binding description offers, whatever its source type.
    /// </summary>
    public abstract class MvxBaseFluentBindingDescription<TTarget, TSelf>
        where TTarget : class
        where TSelf : MvxBaseFluentBindingDescription<TTarget, TSelf>
    {
        internal MvxBaseFluentBindingDescription(MvxBaseFluentBindingDescriptionSet set, TTarget target)
        {
            Set = set;
            Description = set.Add(target);
        }

        internal MvxBaseFluentBindingDescriptionSet Set { get; }

        internal MvxBindingDescription Description { get; }

        /// <summary>
        /// The view's target by name: a property, an event ("Click") or a setter ("TextColor").
        /// </summary>
        public TSelf For(string targetPropertyName)
        {
            Description.TargetName = targetPropertyName;
            return (TSelf)this;
        }

        public TSelf For(Expression<Func<TTarget, object>> targetProperty)
        {
            Description.TargetName = MvxBindingExpressionPath.From(targetProperty);
            return (TSelf)this;
        }

        /// <summary>
        /// The source path on the data context, such as "Title" or "ImagesViewModel.ShowImageCommand"; "." is
        /// the data context itself.
        /// </summary>
        public TSelf To(string sourcePropertyPath)
        {
            Description.SourcePath = sourcePropertyPath;
            return (TSelf)this;
        }

        public TSelf WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            Description.Converter = converter;
            Description.ConverterParameter = converterParameter;
            return (TSelf)this;
        }

        /// <summary>
        /// The converter by name: "Foo" is the class FooValueConverter (or FooConverter) of a loaded assembly.
        /// </summary>
        public TSelf WithConversion(string converterName, object converterParameter = null)
        {
            return WithConversion(MvxValueConverterLookup.Find(converterName), converterParameter);
        }

        /// <summary>
        /// What the view gets while the source path cannot be read or its value cannot be converted.
        /// </summary>
        public TSelf WithFallback(object fallback)
        {
            Description.FallbackValue = fallback;
            Description.HasFallback = true;
            return (TSelf)this;
        }

        /// <summary>
        /// Applies this binding and the others of its set not yet applied.
        /// </summary>
        public void Apply()
        {
            Set.Apply();
        }
    }

    /// <summary>
    /// A binding of a set whose source type is known.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget, TSource>
        : MvxBaseFluentBindingDescription<TTarget, MvxFluentBindingDescription<TTarget, TSource>>
        where TTarget : class
    {
        internal MvxFluentBindingDescription(MvxBaseFluentBindingDescriptionSet set, TTarget target)
            : base(set, target)
        {
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            return To(MvxBindingExpressionPath.From(sourceProperty));
        }

        /// <summary>
        /// A source path written against another type than the set's.
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> To<TOtherSource>(Expression<Func<TOtherSource, object>> sourceProperty)
        {
            return To(MvxBindingExpressionPath.From(sourceProperty));
        }

        /// <summary>
        /// Describes the next binding of the same set.
        /// </summary>
        public MvxFluentBindingDescription<TNewTarget, TSource> Bind<TNewTarget>(TNewTarget target)
            where TNewTarget : class
        {
            return new MvxFluentBindingDescription<TNewTarget, TSource>(Set, target);
        }
    }

    /// <summary>
    /// A single binding made with CreateBinding, whose source type is given with To.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget>
        : MvxBaseFluentBindingDescription<TTarget, MvxFluentBindingDescription<TTarget>>
        where TTarget : class
    {
        internal MvxFluentBindingDescription(MvxBaseFluentBindingDescriptionSet set, TTarget target)
            : base(set, target)
        {
        }

        public MvxFluentBindingDescription<TTarget> To<TSource>(Expression<Func<TSource, object>> sourceProperty)
        {
            return To(MvxBindingExpressionPath.From(sourceProperty));
        }
    }

    /// <summary>
    /// The set behind a CreateBinding call.
    /// </summary>
    internal sealed class MvxSingleBindingSet : MvxBaseFluentBindingDescriptionSet
    {
        public MvxSingleBindingSet(IMvxBindingContextOwner owner)
            : base(owner)
        {
        }
    }
}
