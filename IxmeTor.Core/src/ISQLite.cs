/*
 * Platform hook that gives sync and async SQLite connections and checks per type whether a table
 * exists.
 */
namespace IxmeTor.Core
{
    using SQLite;

    public interface ISQLite
    {
        SQLiteConnection GetConnection();

        SQLiteAsyncConnection GetAsyncConnection();

        bool TableExists<T>();

        bool TableExistsAsync<T>();
    }
}
