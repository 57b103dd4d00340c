/*
 * Contract for opening an async SQLite connection to a named database.
 */
using SQLite.Net.Async;

namespace App.Classes.Kit
{
    public interface ISQLite
    {
        SQLiteAsyncConnection GetConnection(string databaseName);
    }
}
