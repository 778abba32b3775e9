/*
 * Looks up the fragment type for a view-model type, and returns the whole mapping keyed by string.
 */
using System;
using System.Collections.Generic;

namespace Enhanced.Mobile.Android.Infrastructure
{
    public interface IFragmentTypeLookup
    {
        bool TryGetFragmentType(Type viewModelType, out Type fragmentType);

        IDictionary<string, Type> GetFragmentsDictionary();
    }
}
