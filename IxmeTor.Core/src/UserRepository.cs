/*
 * Keeps a single User record in SQLite through one async connection taken from the injected
 * ISQLite, creating the table in the constructor when it is missing. Every operation catches
 * exceptions, reports them to Insights and carries on, so a failure shows up as a null user or a
 * skipped save.
 */
using System;
using SQLite;
using System.Threading.Tasks;
using Xamarin;

namespace IxmeTor.Core
{
    public class UserRepository : IUserRepository
    {

        readonly ISQLite sqlite;

        SQLiteAsyncConnection connection;

        public UserRepository(ISQLite sqlite)
        {
            this.sqlite = sqlite;
            this.connection = sqlite.GetAsyncConnection();

            if (!sqlite.TableExistsAsync<User>())
                CreateTableAsync();
        }

        public void CreateTableAsync()
        {
            try
            {
                connection.CreateTableAsync<User>().Wait(); // done before the first read
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
            }
        }

        public async Task<User> GetUserAsync()
        {
            try
            {
                // Returns null when the table is empty, the same as the catch path.
                var user = await connection.Table<User>().FirstOrDefaultAsync();

                return user;
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
            }

            return null;
        }

        public async Task SaveUserAsync(User user)
        {
            try
            {
                // Replaces a row with the same primary key instead of adding a second one.
                await connection.InsertOrReplaceAsync(user);
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
            }
        }
    }
}
