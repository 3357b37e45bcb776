/*
 * Database file name shared by the SQLite code.
 */
namespace IxmeTor.Core
{
    public static class SQLiteConfigurations
    {
        public const string SQLiteFileName = "Village.db3";
    }
}
