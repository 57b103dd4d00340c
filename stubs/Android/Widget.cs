// Stand-in for Mono.Android's views, Android.Widget.EditText and Android.Text.InputTypes: the text field of a dialog.
using System;
using Android.Content;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
        }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Context context)
            : base(context)
        {
        }

        public string Text { get; set; }

        public Android.Text.InputTypes InputType { get; set; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassNumber = 2,
        NumberFlagDecimal = 8192
    }
}
