// Stand-in for SQLite.Net-PCL's connections: one real SQLite file, the work handed on to sqlite-net-pcl (namespace SQLite),
// with the table layout read from this library's own attributes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite.Net.Interop;

namespace SQLite.Net
{
	public class SQLiteConnectionString
	{
		public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks)
		{
			DatabasePath = databasePath;
			StoreDateTimeAsTicks = storeDateTimeAsTicks;
		}

		public string DatabasePath { get; private set; }
		public bool StoreDateTimeAsTicks { get; private set; }
	}

	public class SQLiteConnection
	{
		readonly global::SQLite.SQLiteConnection _db;

		/// <summary>
		/// The platform argument is ignored here; the library makes its native calls through it,
		/// while this stub hands everything to sqlite-net-pcl.
		/// </summary>
		public SQLiteConnection(ISQLitePlatform platform, SQLiteConnectionString connectionString)
		{
			_db = new global::SQLite.SQLiteConnection(connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks);
		}

		/// <summary>
		/// Creates the table and unique indexes when missing but, unlike the library, never adds
		/// columns for new properties to a table that already exists.
		/// </summary>
		public void CreateTable<T>()
		{
			var map = TableMap.Get(typeof(T));
			_db.Execute("CREATE TABLE IF NOT EXISTS " + Quote(map.Name) + " (" + string.Join(", ", map.Columns.Select(c => c.Declaration)) + ")");
			foreach (var c in map.Columns.Where(c => c.Unique))
				_db.Execute("CREATE UNIQUE INDEX IF NOT EXISTS " + Quote("UX_" + map.Name + "_" + c.Name) + " ON " + Quote(map.Name) + " (" + Quote(c.Name) + ")");
		}

		public TableQuery<T> Table<T>() where T : new()
		{
			return new TableQuery<T>(this, null);
		}

		internal List<T> ReadAll<T>() where T : new()
		{
			return _db.Query<T>("SELECT * FROM " + Quote(TableMap.Get(typeof(T)).Name) + " ORDER BY rowid");
		}

		internal int Insert(object obj)
		{
			var map = TableMap.Get(obj.GetType());
			var cols = map.Columns.Where(c => !c.AutoIncrement).ToList();
			var n = _db.Execute("INSERT INTO " + Quote(map.Name) + " (" + string.Join(", ", cols.Select(c => Quote(c.Name))) + ") VALUES ("
				+ string.Join(", ", cols.Select(c => "?")) + ")", cols.Select(c => c.Property.GetValue(obj)).ToArray());
			var key = map.Key;
			if (key != null && key.AutoIncrement)
			{
				var type = Nullable.GetUnderlyingType(key.Property.PropertyType) ?? key.Property.PropertyType;
				key.Property.SetValue(obj, Convert.ChangeType(_db.ExecuteScalar<long>("SELECT last_insert_rowid()"), type));
			}
			return n;
		}

		internal int Update(object obj)
		{
			var map = TableMap.Get(obj.GetType());
			var cols = map.Columns.Where(c => c != map.KeyOrThrow).ToList();
			var args = cols.Select(c => c.Property.GetValue(obj)).Append(map.Key.Property.GetValue(obj)).ToArray();
			return _db.Execute("UPDATE " + Quote(map.Name) + " SET " + string.Join(", ", cols.Select(c => Quote(c.Name) + " = ?"))
				+ " WHERE " + Quote(map.Key.Name) + " = ?", args);
		}

		internal int Delete(object obj)
		{
			var map = TableMap.Get(obj.GetType());
			return _db.Execute("DELETE FROM " + Quote(map.Name) + " WHERE " + Quote(map.KeyOrThrow.Name) + " = ?", map.Key.Property.GetValue(obj));
		}

		internal int ForEachInTransaction(IEnumerable objects, Func<object, int> work)
		{
			var n = 0;
			_db.RunInTransaction(() =>
			{
				foreach (var obj in objects)
					n += work(obj);
			});
			return n;
		}

		internal void RunInTransaction(Action<SQLiteConnection> action)
		{
			_db.RunInTransaction(() => action(this));
		}

		static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		class TableMap
		{
			static readonly ConcurrentDictionary<Type, TableMap> Maps = new ConcurrentDictionary<Type, TableMap>();

			public string Name;
			public List<Column> Columns;
			public Column Key;

			public Column KeyOrThrow
			{
				get { return Key ?? throw new NotSupportedException("Table " + Name + " has no [PrimaryKey]"); }
			}

			public static TableMap Get(Type type)
			{
				return Maps.GetOrAdd(type, t => new TableMap(t));
			}

			TableMap(Type t)
			{
				Name = t.GetCustomAttribute<Attributes.TableAttribute>()?.Name ?? t.Name;
				Columns = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
					.Select(p => new Column(p)).ToList();
				Key = Columns.FirstOrDefault(c => c.PrimaryKey);
			}
		}

		class Column
		{
			public readonly PropertyInfo Property;
			public readonly bool PrimaryKey, AutoIncrement, Unique, NotNull;

			public Column(PropertyInfo p)
			{
				Property = p;
				PrimaryKey = p.IsDefined(typeof(Attributes.PrimaryKeyAttribute));
				AutoIncrement = PrimaryKey && p.IsDefined(typeof(Attributes.AutoIncrementAttribute));
				Unique = p.IsDefined(typeof(Attributes.UniqueAttribute));
				NotNull = PrimaryKey || p.IsDefined(typeof(Attributes.NotNullAttribute));
			}

			public string Name
			{
				get { return Property.Name; }
			}

			public string Declaration
			{
				get
				{
					return Quote(Name) + " " + SqlType(Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType)
						+ (PrimaryKey ? " PRIMARY KEY" : "") + (AutoIncrement ? " AUTOINCREMENT" : "") + (NotNull ? " NOT NULL" : "");
				}
			}

			static string SqlType(Type t)
			{
				if (t.IsEnum || t == typeof(bool) || t == typeof(byte) || t == typeof(short) || t == typeof(int) || t == typeof(long))
					return "integer";
				if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
					return "float";
				if (t == typeof(DateTime))
					return "datetime";
				if (t == typeof(byte[]))
					return "blob";
				return "varchar";
			}
		}
	}

	public class SQLiteConnectionWithLock : SQLiteConnection
	{
		internal readonly object Gate = new object();

		public SQLiteConnectionWithLock(ISQLitePlatform platform, SQLiteConnectionString connectionString)
			: base(platform, connectionString)
		{
		}
	}

	public class TableQuery<T> where T : new()
	{
		readonly SQLiteConnection _connection;
		readonly Func<T, bool> _filter;

		internal TableQuery(SQLiteConnection connection, Func<T, bool> filter)
		{
			_connection = connection;
			_filter = filter;
		}

		/// <summary>
		/// The predicate is compiled and run in memory over every row, unlike the library, which
		/// turns it into a SQL WHERE clause.
		/// </summary>
		public TableQuery<T> Where(Expression<Func<T, bool>> predicate)
		{
			var test = predicate.Compile();
			var previous = _filter;
			return new TableQuery<T>(_connection, previous == null ? test : x => previous(x) && test(x));
		}

		/// <summary>
		/// Reads and filters the whole table first, where the library limits its query to one row.
		/// </summary>
		public T FirstOrDefault()
		{
			return ToList().FirstOrDefault();
		}

		internal List<T> ToList()
		{
			var rows = _connection.ReadAll<T>();
			return _filter == null ? rows : rows.Where(_filter).ToList();
		}
	}
}
