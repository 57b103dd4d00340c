// Stand-in for PerpetualEngine.Storage: each group is a JSON file of key -> value in the app's private folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PerpetualEngine.Storage
{
	public class SimpleStorage
	{
		static readonly object Gate = new object();
		readonly string _group;

		SimpleStorage(string group)
		{
			_group = group;
		}

		public static SimpleStorage EditGroup(string group)
		{
			return new SimpleStorage(group);
		}

		public T Get<T>(string key, T defaultValue)
		{
			lock (Gate)
			{
				JsonElement json;
				return Load().TryGetValue(key, out json) ? json.Deserialize<T>() : defaultValue;
			}
		}

		public void Put<T>(string key, T value)
		{
			lock (Gate)
			{
				var values = Load();
				values[key] = JsonSerializer.SerializeToElement(value);
				Save(values);
			}
		}

		public void Delete(string key)
		{
			lock (Gate)
			{
				var values = Load();
				if (values.Remove(key))
					Save(values);
			}
		}

		string FilePath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SimpleStorage." + _group + ".json"); }
		}

		Dictionary<string, JsonElement> Load()
		{
			return File.Exists(FilePath)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
				: new Dictionary<string, JsonElement>();
		}

		void Save(Dictionary<string, JsonElement> values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}
	}
}
