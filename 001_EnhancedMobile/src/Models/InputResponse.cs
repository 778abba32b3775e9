/*
 * Mutable pair of an Ok flag and a Text string.
 */
using JetBrains.Annotations;

namespace Enhanced.Mobile.Models
{
    public sealed class InputResponse
    {
        public bool Ok { [UsedImplicitly] get; set; }
        public string Text { [UsedImplicitly] get; set; }
    }
}
