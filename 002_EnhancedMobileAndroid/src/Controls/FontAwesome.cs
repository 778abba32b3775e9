/*
 * Names the icons controls can show, with None first as default value 0. Member order fixes each
 * underlying integer, so inserting a member shifts the values after it.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Enhanced.Mobile.Android.Controls
{
    public enum FontAwesome
    {
        None,
        AngleLeft,
        AngleRight,
        Bars,
        Calendar,
        Check,
        ChevronRight,
        Child,
        Cog,
        CreditCard,
        Download,
        Eye,
        Filter,
        Information,
        Link,
        ListOrderedList,
        PencilSquareOutline,
        Picture,
        PlayCircleOutline,
        Share,
        SignOut,
        Sliders,
        StoreAlt,
        Book,
        Home,
        Group,
    }
}
