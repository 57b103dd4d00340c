// Stand-in for Mono.Android's notifications: Notification.Builder, NotificationManager (posted notifications are kept
// for the phone to show, one per id), PendingIntent, RingtoneManager and Android.Net.Uri.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public class Notification
    {
        public string Title { get; private set; }

        public string Text { get; private set; }

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            /// <summary>
            /// The icon is dropped and never checked; Android refuses to post a notification
            /// without a valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            /// <summary>
            /// Ignored here, as are sound and auto-cancel, so tapping a notification opens nothing
            /// and it is never removed.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    public class NotificationManager
    {
        static readonly SortedDictionary<int, Notification> posted = new SortedDictionary<int, Notification>();

        // Phone hook: the notifications in the status bar.
        public static IReadOnlyList<Notification> Posted
        {
            get
            {
                lock (posted)
                    return posted.Values.ToList();
            }
        }

        public static NotificationManager FromContext(Context context)
        {
            return new NotificationManager();
        }

        public void Notify(int id, Notification notification)
        {
            lock (posted)
                posted[id] = notification;
        }
    }

    public class PendingIntent
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent();
        }
    }

    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return new Android.Net.Uri();
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
    }
}
