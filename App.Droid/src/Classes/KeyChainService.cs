/*
 * Stores string values by key in a private Android SharedPreferences file named by
 * PREFERENCE_NAME, reopening that file from the Xamarin.Forms context on each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(App.Droid.Classes.KeyChainService))]
namespace App.Droid.Classes
{
	public class KeyChainService : global::App.Classes.Kit.IKeyChainService
	{
		private static String PREFERENCE_NAME = "App";

		public KeyChainService() 
		{
		}

		public bool SetValue(string key, string value)
		{
			ISharedPreferences sharedPreferences = Xamarin.Forms.Forms.Context.GetSharedPreferences(PREFERENCE_NAME, FileCreationMode.Private);
			ISharedPreferencesEditor editor = sharedPreferences.Edit();
			editor.PutString(key, value);
			// Apply updates the in-memory preferences at once and writes to disk in the
			// background, so a later GetValue already sees the value; the method reports true
			// without waiting for the write.
			editor.Apply();

			return true;
		}

		public string GetValue(string key)
		{
			ISharedPreferences sharedPreferences = Xamarin.Forms.Forms.Context.GetSharedPreferences(PREFERENCE_NAME, FileCreationMode.Private);
			// A missing key returns an empty string rather than null.
			return sharedPreferences.GetString(key, string.Empty);
		}

		public bool RemoveValue(string key)
		{
			ISharedPreferences sharedPreferences = Xamarin.Forms.Forms.Context.GetSharedPreferences(PREFERENCE_NAME, FileCreationMode.Private);
			ISharedPreferencesEditor editor = sharedPreferences.Edit();
			editor.Remove(key);
			editor.Apply();

			return true;
		}
	}
}
