// Stands in for Xamarin.Android's Android.Resource (android.R): the platform's own resources that the app names.
// The values are those of android.R in Debian's framework-res.apk (`aapt dump resources`); the layouts' XML is in
// stubs/Android/Resources/layout/<aapt name>.xml (the name in each comment).
namespace Android
{
    public partial class Resource
    {
        public static partial class Attribute
        {
            public const int StateFocused = 0x0101009c;
            public const int StateEnabled = 0x0101009e;
            public const int StateChecked = 0x010100a0;
            public const int StateActive = 0x010100a2;
            public const int StatePressed = 0x010100a7;
            public const int StateActivated = 0x010102fe;
        }

        public static partial class Id
        {
            // android:id/content: the frame an activity's content view goes in.
            public const int Content = 0x01020002;
            // android:id/list: the ListView a ListActivity shows.
            public const int List = 0x0102000a;
            // android:id/text1: the text of the one-text rows below.
            public const int Text1 = 0x01020014;
        }

        public static partial class Layout
        {
            // simple_list_item_1
            public const int SimpleListItem1 = 0x01090003;
            // simple_list_item_checked
            public const int SimpleListItemChecked = 0x01090005;
            // simple_spinner_item
            public const int SimpleSpinnerItem = 0x01090008;
            // simple_spinner_dropdown_item
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            // simple_dropdown_item_1line
            public const int SimpleDropDownItem1Line = 0x0109000a;
            // select_dialog_item
            public const int SelectDialogItem = 0x01090011;
        }
    }
}
