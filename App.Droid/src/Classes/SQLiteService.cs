/*
 * Opens the named SQLite database file in the app's personal folder and wraps it for async use.
 */
using System;
using System.IO;
using App.Classes.Kit;
using SQLite.Net;
using SQLite.Net.Async;
using SQLite.Net.Platform.XamarinAndroid;

[assembly: Xamarin.Forms.Dependency(typeof(App.Droid.Classes.SQLiteService))]
namespace App.Droid.Classes
{
	public class SQLiteService : ISQLite
	{
		public SQLiteAsyncConnection GetConnection(string databaseName)
		{
			var documentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var path = Path.Combine(documentsPath, databaseName);

			var platform = new SQLitePlatformAndroid();
			var connectionString = new SQLiteConnectionString(path, false);
			var connectionWithLock = new SQLiteConnectionWithLock(platform, connectionString);
			// The factory always returns this one locked connection, so async operations on the
			// result are serialized through its lock, while each GetConnection call builds a new
			// connection.
			return new SQLiteAsyncConnection(() => connectionWithLock);
		}
	}
}
