using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Droid.Support.V4;
using MvvmCross.ViewModels;

namespace Enhanced.Mobile.Android.Infrastructure
{
    /// <summary>
    /// Finds the app's screen fragments: every fragment class of this assembly whose base class takes
    /// its view model type as its one type argument (CalendarView : BaseFragment&lt;CalendarViewModel&gt;).
    /// The dictionary is keyed by the view model type's full name.
    /// </summary>
    public class FragmentTypeLookup : IFragmentTypeLookup
    {
        private readonly Lazy<IDictionary<string, Type>> _fragments = new Lazy<IDictionary<string, Type>>(FindFragments);

        public bool TryGetFragmentType(Type viewModelType, out Type fragmentType)
        {
            return _fragments.Value.TryGetValue(viewModelType.FullName, out fragmentType);
        }

        public IDictionary<string, Type> GetFragmentsDictionary()
        {
            return _fragments.Value;
        }

        private static IDictionary<string, Type> FindFragments()
        {
            return typeof(FragmentTypeLookup).Assembly
                .GetTypes()
                .Where(type => !type.IsAbstract
                               && !type.IsGenericTypeDefinition
                               && typeof(MvxFragment).IsAssignableFrom(type)
                               && type.BaseType.IsGenericType
                               && type.BaseType.GetGenericArguments().Length == 1
                               && typeof(IMvxViewModel).IsAssignableFrom(type.BaseType.GetGenericArguments()[0]))
                .GroupBy(type => type.BaseType.GetGenericArguments()[0].FullName)
                .ToDictionary(group => group.Key, group => group.First());
        }
    }
}
