/*
 * Presentation hint naming one of three tabs, DailyJournals, Observations or Images, plus an
 * optional entity id; the tab is fixed after construction, while the id stays settable.
 */
using MvvmCross.ViewModels;
using System;

namespace Enhanced.Mobile.PresentationHints
{
    public class ShowObvitroTabPresentationHint : MvxPresentationHint
    {
        public ShowObvitroTabPresentationHint(ObvitroTab showTab, Int32? entityId)
        {
            ShowTab = showTab;
            EntityId = entityId;
        }

        public enum ObvitroTab
        {
            DailyJournals,
            Observations,
            Images
        }

        public ObvitroTab ShowTab { get; }
        public Int32? EntityId { get; set; }
    }
}
