// Stand-in for SQLiteNetExtensionsAsync: this project's entities have no relationship attributes,
// so writing "with children" writes the entity itself.
using System.Threading.Tasks;
using SQLite.Net.Async;

namespace SQLiteNetExtensionsAsync.Extensions
{
	public static class WriteOperations
	{
		public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection connection, object element)
		{
			return connection.InsertAsync(element);
		}

		public static Task UpdateWithChildrenAsync(this SQLiteAsyncConnection connection, object element)
		{
			return connection.UpdateAsync(element);
		}
	}
}
