using App.Classes.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Async;
using SQLiteNetExtensionsAsync.Extensions;

namespace App.Classes.Managers
{
	/// <summary>
	/// Singleton holding one async SQLite connection. The file name comes from DatabaseName +
	/// DatabaseVersion + ".db", e.g. "appdata" + "1" gives "appdata1.db".
	/// </summary>
	public class DataManager
	{
		private SQLiteAsyncConnection _connection;

		/// <summary>
		/// Changing this value changes the file name, so a different database file is opened and
		/// rows in the old file are no longer read.
		/// </summary>
		public static string DatabaseVersion = "1";
		public static string DatabaseName = "appdata";

		#region Singleton
        
		/// <summary>
		/// The constructor runs once, on the first read of Instance, so
		/// Global.Instance.SQLiteService must be ready by then.
		/// </summary>
		static readonly Lazy<DataManager> _lazyInstance = new Lazy<DataManager>(() => new DataManager());

		public static DataManager Instance
		{
			get { return _lazyInstance.Value; }
		}

        #endregion

        private DataManager()
		{
			this._connection = Global.Instance.SQLiteService.GetConnection(DatabaseName + DatabaseVersion + ".db");
		}

		#region Database

		/// <summary>
		/// Create tables if they don't exist
		/// https://www.sqlite.org/lang_createtable.html
		/// </summary>
		/// <returns>Task of the schema creation</returns>
		public Task CreateSchemaAsync()
		{
			Action<SQLiteConnection> transactionAction = transaction =>
			{
				transaction.CreateTable<CustomerInfo>();
			};

			// Returns null rather than a task when there is no connection; callers must check
			// before awaiting. The same rule holds for every basic operation below.
			if (_connection != null)
				return _connection.RunInTransactionAsync(transactionAction);
			else
				return null;
		}

		#endregion

		#region Customer Info
		/// <summary>
		/// Returns false when customer, name or code is null, or when a row with the same code
		/// already exists. Returns true only after the insert completes.
		/// </summary>
		public async Task<bool> InsertCustomerAsync(CustomerInfo customer)
		{
			if (customer != null && customer.name != null && customer.code != null)
			{
				CustomerInfo existed = null;

				Action<SQLiteConnection> transactionAction = transaction =>
				{
					existed = transaction.Table<CustomerInfo>().Where(l => l.code == customer.code).FirstOrDefault();
				};

				await _connection.RunInTransactionAsync(transactionAction);

				if (existed != null)
				{
					return false;
				}

				await InsertEntityAsync(customer);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Matches the stored row by primary key, so the customer must already carry the key it was
		/// stored under.
		/// </summary>
		public Task SaveCustomerInfoAsync(CustomerInfo customer)
		{
			return UpdateEntityAsync(customer);
		}

		public async Task<List<CustomerInfo>> GetCustomerInfoListAsync()
		{
			// Reversing the read order puts the most recently inserted rows first, provided the
			// table returns rows in insertion order.
			List<CustomerInfo> list = await _connection.Table<CustomerInfo>().ToListAsync();
			list.Reverse();
			return list;
		}
		#endregion

		#region Basic database operations

		/// <summary>
		/// Insert entity into appropriate table
		/// https://www.sqlite.org/lang_insert.html
		/// </summary>
		/// <param name="entity">Entity.</param>
		public Task InsertEntityAsync(object entity)
		{
			if (_connection != null)
				return _connection.InsertAsync(entity);
			else
				return null;
		}

		/// <summary>
		/// Insert list of entities into database
		/// https://www.sqlite.org/lang_insert.html
		/// </summary>
		/// <param name="list">List.</param>
		public Task<int> InsertEntityListAsync(IEnumerable list)
		{
			if (_connection != null)
				return _connection.InsertAllAsync(list);
			else
				return null;
		}
        
		/// <summary>
		/// Insert entity with children
		/// Recursively iterates through the entity and its children, and inserts them.
		/// https://www.sqlite.org/lang_insert.html
		/// </summary>
		/// <param name="entity">Entity.</param>
		public Task InsertEntityWithChildrenAsync(object entity)
		{
			if (_connection != null)
				return _connection.InsertWithChildrenAsync(entity);
			else
				return null;
		}
        
		/// <summary>
		/// Update entity
		/// https://www.sqlite.org/lang_update.html
		/// </summary>
		/// <param name="entity">Entity.</param>
		public Task UpdateEntityAsync(object entity)
		{
			if (_connection != null)
				return _connection.UpdateAsync(entity);
			else
				return null;
		}
		/// <summary>
		/// Update entity with children
		/// Recursively iterates through the entity and its children and updates them all in the database, based on whether they already exist in the database (using their primary key to check). Relationships need to be already set and will not be updated in the database.
		/// https://www.sqlite.org/lang_update.html
		/// </summary>
		/// <param name="entity">Entity.</param>
		public Task UpdateEntityWithChildrenAsync(object entity)
		{
			if (_connection != null)
				return _connection.UpdateWithChildrenAsync(entity);
			else
				return null;
		}
		/// <summary>
		/// Update list of entities
		/// https://www.sqlite.org/lang_update.html
		/// </summary>
		/// <param name="list">List.</param>
		public Task<int> UpdateEntityListAsync(IEnumerable list)
		{
			if (_connection != null)
				return _connection.UpdateAllAsync(list);
			else
				return null;
		}

		/// <summary>
		/// Delete the specified entity.
		/// https://www.sqlite.org/lang_delete.html
		/// </summary>
		/// <param name="entity">Entity.</param>
		public Task DeleteEntityAsync(object entity)
		{
			if (_connection != null)
				return _connection.DeleteAsync(entity);
			else
				return null;
		}

		/// <summary>
		/// Delete the specified list of entities.
		/// https://www.sqlite.org/lang_delete.html
		/// </summary>
		/// <param name="list">List.</param>
		public Task DeleteEntityListAsync(IEnumerable list)
		{
			if (_connection != null)
				return _connection.DeleteAllAsync(list);
			else
				return null;
		}
		#endregion
	}
}
