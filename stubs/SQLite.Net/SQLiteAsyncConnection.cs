// Stand-in for SQLite.Net-PCL's async connection: each call runs on the thread pool under the connection's lock,
// so nothing waits on the caller's synchronization context.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SQLite.Net.Async
{
	public class SQLiteAsyncConnection
	{
		readonly Func<SQLiteConnectionWithLock> _connectionFactory;

		public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> connectionFactory)
		{
			_connectionFactory = connectionFactory;
		}

		internal Task<TResult> Run<TResult>(Func<SQLiteConnection, TResult> work)
		{
			return Task.Run(() =>
			{
				var connection = _connectionFactory();
				lock (connection.Gate)
					return work(connection);
			});
		}

		public Task RunInTransactionAsync(Action<SQLiteConnection> action)
		{
			return Run(c => { c.RunInTransaction(action); return 0; });
		}

		public AsyncTableQuery<T> Table<T>() where T : new()
		{
			return new AsyncTableQuery<T>(this);
		}

		public Task<int> InsertAsync(object item)
		{
			return Run(c => c.Insert(item));
		}

		public Task<int> InsertAllAsync(IEnumerable items)
		{
			return Run(c => c.ForEachInTransaction(items, c.Insert));
		}

		public Task<int> UpdateAsync(object item)
		{
			return Run(c => c.Update(item));
		}

		public Task<int> UpdateAllAsync(IEnumerable items)
		{
			return Run(c => c.ForEachInTransaction(items, c.Update));
		}

		public Task<int> DeleteAsync(object item)
		{
			return Run(c => c.Delete(item));
		}

		public Task<int> DeleteAllAsync(IEnumerable items)
		{
			return Run(c => c.ForEachInTransaction(items, c.Delete));
		}
	}

	/// <summary>
	/// Only ToListAsync here; the library's async query also filters, orders and counts.
	/// </summary>
	public class AsyncTableQuery<T> where T : new()
	{
		readonly SQLiteAsyncConnection _connection;

		internal AsyncTableQuery(SQLiteAsyncConnection connection)
		{
			_connection = connection;
		}

		public Task<List<T>> ToListAsync()
		{
			return _connection.Run(c => c.Table<T>().ToList());
		}
	}
}
