// Stand-in for AndroidHUD: AndHUD.Shared holds whether the progress HUD is up and its status text, for the phone.
using Android.Content;

namespace AndroidHUD
{
    public enum MaskType
    {
        Clear = 2,
        Black = 3
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public bool IsShowing { get; private set; }

        public string Status { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black)
        {
            Status = status;
            IsShowing = true;
        }

        public void Dismiss()
        {
            IsShowing = false;
            Status = null;
        }
    }
}
