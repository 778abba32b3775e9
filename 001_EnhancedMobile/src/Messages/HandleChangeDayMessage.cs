/*
 * Immutable messenger message carrying a single LocalDate, exposed as MonthDate and fixed at
 * construction.
 */
using JetBrains.Annotations;
using MvvmCross.Plugin.Messenger;
using NodaTime;

namespace Enhanced.Mobile.Messages
{
    [UsedImplicitly]
    public sealed class HandleChangeDayMessage : MvxMessage
    {
        public HandleChangeDayMessage(object sender, LocalDate monthDate) : base(sender)

        {
            MonthDate = monthDate;
        }

        public LocalDate MonthDate { get; }
    }
}
