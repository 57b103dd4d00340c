// Stand-in for Mono.Android's Android.App: Application with its activity lifecycle callbacks, Activity, Service and
// the attributes that mark them. The phone makes these objects and raises the callbacks as Android would.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        /// <summary>
        /// Both arguments are ignored here; Mono.Android hands them to the Java peer.
        /// </summary>
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Remove(callback);
        }

        // Phone hooks: Android raises these as an activity is created, started and resumed.
        public void DispatchActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            foreach (var callback in callbacks.ToArray())
                callback.OnActivityCreated(activity, savedInstanceState);
        }

        public void DispatchActivityStarted(Activity activity)
        {
            foreach (var callback in callbacks.ToArray())
                callback.OnActivityStarted(activity);
        }

        public void DispatchActivityResumed(Activity activity)
        {
            foreach (var callback in callbacks.ToArray())
                callback.OnActivityResumed(activity);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityDestroyed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityStarted(Activity activity);

            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : Context
    {
        /// <summary>
        /// Empty and never checked here; on Android an OnCreate override that skips base.OnCreate
        /// makes the activity fail with SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        // Phone hook: Android's performCreate.
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }

    public class Service : Context
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public bool MainLauncher { get; set; }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// The actions are dropped here, unlike Mono.Android, which keeps them to write the
        /// manifest.
        /// </summary>
        public IntentFilterAttribute(string[] actions)
        {
        }
    }
}
