/*
 * Two Android services connect the app to Firebase messaging: one forwards refreshed registration
 * tokens to the shared ApiManager, and the other turns incoming notification messages into local
 * system notifications that open MainActivity. Android starts each service through the intent
 * filter action in its attributes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Media;
using Firebase.Iid;
using Firebase.Messaging;

namespace App.Droid.Classes.Service
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class FirebaseRegisterService : FirebaseInstanceIdService
	{
		const string TAG = "MyFirebaseIIDService";

		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			Log.Debug(TAG, "Refreshed token.");
			// UpdateRefreshToken is async void, so OnTokenRefresh returns before the upload
			// finishes.
			UpdateRefreshToken(refreshedToken);
		}

		async void UpdateRefreshToken(string token)
		{
			await global::App.Classes.Managers.ApiManager.Instance.UpdateFirebaseToken(token);
		}
	}

	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class FirebaseNotificationService : FirebaseMessagingService
	{
		const string TAG = "FirebaseNotificationService";

		public override void OnMessageReceived(RemoteMessage message)
		{
			Log.Debug(TAG, "From: " + message.From);
			var notification = message.GetNotification();
			// Messages without a notification payload, or with a blank body, are dropped without
			// showing anything.
			if (notification == null)
				return;
			var title = notification.Title;

			var body = notification.Body;
			if (string.IsNullOrWhiteSpace(body))
				return;

			Log.Debug(TAG, "Notification message body: " + body);
			SendNotification(title, body);
		}

		void SendNotification(string title, string messageBody)
		{
			var intent = new Intent(this, typeof(MainActivity));
			// ClearTop brings an existing MainActivity forward by closing the activities above it,
			// and OneShot lets the pending intent fire only once.
			intent.AddFlags(ActivityFlags.ClearTop);
			var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

			var notificationBuilder = new Notification.Builder(this)
				.SetSmallIcon(Resource.Mipmap.icon)
				.SetContentTitle(title)
				.SetContentText(messageBody)
				.SetContentIntent(pendingIntent)
				.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
				.SetAutoCancel(true);

			var notificationManager = NotificationManager.FromContext(this);
			// The fixed id 0 makes each new notification replace the previous one instead of
			// stacking.
			notificationManager.Notify(0, notificationBuilder.Build());
		}
	}
}
