/*
 * Carries everything FormsTemplateViewModelBaseBase.Prepare copies into a template view model.
 */
using System;
using Enhanced.Mobile.Attributes;
using Xamarin.Forms;
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.XamarinFormsIntegration
{
    public sealed class FormsTemplateParameters
    {
        public ContentPage ContentPage { get; set; }

        public Type ContentPageType { get; set; }

        public IViewModel ViewModel { get; set; }

        public bool ShowMenu { get; set; }

        public bool AddToBackStack { get; set; }

        public string ModalDismissText { get; set; }

        /// <summary>
        /// When this is null, Prepare falls back to Colors.Primary for the navigation bar.
        /// </summary>
        public Color? NavigationColor { get; set; }
    }
}
