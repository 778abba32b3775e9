// Stand-in for MvvmCross's registration of its own views with the Android layout inflater (written from this
// app's layouts): the names layouts give MvvmCross's views.
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace MvvmCross.Platforms.Android.Binding
{
    internal static class MvxAndroidViewTypes
    {
        public static void Register()
        {
            LayoutInflater.RegisterViewType("MvxRecyclerView", typeof(MvxRecyclerView));
            LayoutInflater.RegisterViewType("mvvmcross.droid.support.v7.recyclerview.MvxRecyclerView", typeof(MvxRecyclerView));
        }
    }
}
