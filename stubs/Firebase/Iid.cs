// Stand-in for Firebase Instance ID: the token (set by the phone's `token` command) and the service base class
// whose OnTokenRefresh the phone calls.
using Android.App;

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token { get; set; }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}
