/*
 * Reads the license texts embedded as manifest resources whose names end in "LICENSE.md" from two
 * assemblies and exposes them as markdown strings. One assembly defines the injected exception
 * service's runtime type and the other defines this view model. Prepare builds the collection, and
 * until it runs, MarkdownAcknowledgements is null.
 */
namespace Enhanced.Mobile.ViewModels.Shared
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using Enhanced.Mobile.ViewModels;
    using Enhanced.Mobile.Forms.Attributes;
    using System.IO;
    using Enhanced.Mobile.Forms.Contracts;

    [ModalViewModel]
    public sealed class AcknowledgementsViewModel : BaseViewModel
    {
        private readonly IExceptionService _exceptionService;

        private ObservableCollection<string> _markdownAcknowledgements;

        public AcknowledgementsViewModel(IExceptionService exceptionService)
        {
            _exceptionService = exceptionService;
        }

        public ObservableCollection<string> MarkdownAcknowledgements
        {
            get => _markdownAcknowledgements;
            private set
            {
                // For ObservableCollection, Equals is reference equality, so only assigning a
                // different instance raises the notification.
                if (Equals(_markdownAcknowledgements, value))
                    return;

                _markdownAcknowledgements = value;

                RaisePropertyChanged(() => MarkdownAcknowledgements);
            }
        }

        public override void Prepare()
        {
            // The service's runtime type reaches the assembly that implements it, which can differ
            // from the assembly declaring the interface.
            var exceptionServiceAssembly = _exceptionService.GetType().GetTypeInfo().Assembly;
            var viewModelAssembly = GetType().GetTypeInfo().Assembly;

            MarkdownAcknowledgements = new ObservableCollection<string>(GetMarkdownAcknowledgements(exceptionServiceAssembly, viewModelAssembly));
        }

        private static IEnumerable<string> GetMarkdownAcknowledgements(params Assembly[] assemblies)
        {
            // SortedSet drops identical texts, such as one license embedded in both assemblies,
            // and orders them by string comparison rather than by assembly.
            SortedSet<string> result = new SortedSet<string>();
            foreach (var assembly in assemblies)
            {
                // The match is case-sensitive, so a resource ending in "License.md" is skipped.
                foreach (var resource in assembly.GetManifestResourceNames().Where(s => s.EndsWith("LICENSE.md")))
                {
                    using (Stream stream = assembly.GetManifestResourceStream(resource))
                    {
                        if (stream == null)
                            continue;

                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result.Add(reader.ReadToEnd());
                        }
                    }
                }
            }

            return result;
        }
    }
}
