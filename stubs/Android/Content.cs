// Stand-in for Mono.Android's Android.Content: Context (package name, package manager, content resolver,
// shared preferences kept in an XML file in the app's private folder), Intent and the dialog click arguments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// Read from a manifest file beside the assemblies, and empty when that file is absent; on
        /// Android it is the installed package's name.
        /// </summary>
        public string PackageName
        {
            get { return Manifest.Read().Attribute("package")?.Value ?? string.Empty; }
        }

        public PackageManager PackageManager
        {
            get { return new PackageManager(); }
        }

        public ContentResolver ContentResolver
        {
            get { return new ContentResolver(); }
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(name);
        }
    }

    public class ContentResolver
    {
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        void Apply();
    }

    // One preferences file, read and written whole as Android's shared_prefs/NAME.xml.
    class SharedPreferences : ISharedPreferences
    {
        static readonly object fileLock = new object();
        readonly string name;

        public SharedPreferences(string name)
        {
            this.name = name;
        }

        string FilePath
        {
            get
            {
                var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                return Path.Combine(personal, "shared_prefs", name + ".xml");
            }
        }

        public string GetString(string key, string defValue)
        {
            string value;
            // Each read loads the whole file again, unlike Android, which caches the values in
            // memory, so external edits to the file show up here.
            return Load().TryGetValue(key, out value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        Dictionary<string, string> Load()
        {
            lock (fileLock)
            {
                var path = FilePath;
                if (!File.Exists(path))
                    return new Dictionary<string, string>();
                return XDocument.Load(path).Root.Elements("string")
                    .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            }
        }

        void Save(Dictionary<string, string> puts, HashSet<string> removes)
        {
            lock (fileLock)
            {
                var values = Load();
                foreach (var key in removes)
                    values.Remove(key);
                foreach (var pair in puts)
                    values[pair.Key] = pair.Value;
                var path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XDocument(new XElement("map", values.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value))))
                    .Save(path);
            }
        }

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, string> puts = new Dictionary<string, string>();
            readonly HashSet<string> removes = new HashSet<string>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                if (value == null)
                    return Remove(key);
                removes.Remove(key);
                puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                puts.Remove(key);
                removes.Add(key);
                return this;
            }

            public void Apply()
            {
                // Writes the file before returning; Android's Apply updates memory at once and
                // writes to disk in the background.
                owner.Save(puts, removes);
            }
        }
    }

    // AndroidManifest.xml, which the build copies next to the app's assemblies.
    static class Manifest
    {
        public static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

        public static XElement Read()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? XDocument.Load(path).Root : new XElement("manifest");
        }
    }
}
