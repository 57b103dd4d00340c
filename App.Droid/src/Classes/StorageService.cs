/*
 * Keeps typed values in named SimpleStorage groups, opening the group by name on every call; Get
 * returns defaultValue when the key has no stored value.
 */
using PerpetualEngine.Storage;

[assembly: Xamarin.Forms.Dependency(typeof(App.Droid.Classes.StorageService))]
namespace App.Droid.Classes
{
	public class StorageService : global::App.Classes.Kit.IStorage
	{
		public void Delete(string group, string key)
		{
			var storage = SimpleStorage.EditGroup(group);
			storage.Delete(key);
		}

		public T Get<T>(string group, string key, T defaultValue)
		{
			var storage = SimpleStorage.EditGroup(group);
			return storage.Get(key, defaultValue);
		}

		public void Put<T>(string group, string key, T value)
		{
			var storage = SimpleStorage.EditGroup(group);
			storage.Put(key, value);
		}
	}
}
