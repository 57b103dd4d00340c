// Stand-in for Firebase Cloud Messaging: the service base class whose OnMessageReceived the phone calls with a
// RemoteMessage made from its `push TITLE | BODY` command.
using Android.App;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage
    {
        readonly Notification notification;

        public RemoteMessage(string from, string title, string body)
        {
            From = from;
            if (title != null || body != null)
                notification = new Notification(title, body);
        }

        public string From { get; }

        public Notification GetNotification()
        {
            return notification;
        }

        public class Notification
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}
