// Stand-in for MvvmCross's view presenter base (written from this app's calls): keeps the
// presentation hint handlers and sends each hint to the one for its type. A close hint closes its
// view model unless a handler for it is added.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public abstract class MvxViewPresenter : IMvxViewPresenter
    {
        private readonly Dictionary<Type, Func<MvxPresentationHint, Task<bool>>> _presentationHintHandlers =
            new Dictionary<Type, Func<MvxPresentationHint, Task<bool>>>();

        protected MvxViewPresenter()
        {
            AddPresentationHintHandler<MvxClosePresentationHint>(hint => Close(hint.ViewModelToClose));
        }

        public abstract Task<bool> Show(MvxViewModelRequest request);

        public abstract Task<bool> Close(IMvxViewModel viewModel);

        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action)
            where THint : MvxPresentationHint
        {
            _presentationHintHandlers[typeof(THint)] = hint => action((THint)hint);
        }

        /// <summary>
        /// Uses the handler for the hint's own type, else the nearest base type's; false when there
        /// is none.
        /// </summary>
        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            for (var type = hint.GetType(); type != null; type = type.BaseType)
            {
                if (_presentationHintHandlers.TryGetValue(type, out var handler))
                {
                    return handler(hint);
                }
            }

            return Task.FromResult(false);
        }
    }
}
