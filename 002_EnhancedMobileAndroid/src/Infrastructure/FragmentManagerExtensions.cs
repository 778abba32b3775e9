using Android.Support.V4.App;

namespace Enhanced.Mobile.Android.Infrastructure
{
    public static class FragmentManagerExtensions
    {
        /// <summary>
        /// Removes every fragment the manager holds, e.g. the image pages a screen's pager added to
        /// its child fragment manager, so that they are built again with the next adapter.
        /// </summary>
        public static void CleanUp(this FragmentManager fragmentManager)
        {
            var fragments = fragmentManager.Fragments;
            if (fragments.Count == 0)
            {
                return;
            }

            var transaction = fragmentManager.BeginTransaction();
            foreach (var fragment in fragments)
            {
                transaction.Remove(fragment);
            }

            transaction.CommitAllowingStateLoss();
        }
    }
}
