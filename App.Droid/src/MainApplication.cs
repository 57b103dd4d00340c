/*
 * Registers the application as its own activity lifecycle listener, so the activity held by
 * CrossCurrentActivity follows whichever activity the app most recently created, started or
 * resumed.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace App.Droid
{
	//You can specify additional application information in this attribute
	[Application]
	public class MainApplication : Application, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Xamarin.Android needs this handle constructor to build the managed object when Android
		/// creates the application.
		/// </summary>
		public MainApplication(IntPtr handle, JniHandleOwnership transfer)
					: base(handle, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			RegisterActivityLifecycleCallbacks(this);
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			// Created, started and resumed each record the activity, so plugins that need one get
			// the latest; the other callbacks leave the stored activity unchanged.
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityDestroyed(Activity activity)
		{
		}

		public void OnActivityPaused(Activity activity)
		{
		}

		public void OnActivityResumed(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
		}

		public void OnActivityStarted(Activity activity)
		{
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityStopped(Activity activity)
		{
		}
	}
}
