/*
 * Keeps the current village in a local SQLite table through one async connection opened in the
 * constructor. Reads take the first row, saves insert or replace, and clearing deletes every row.
 * Failures in table creation, saves and clears are reported to Insights as warnings and not
 * thrown, so callers see no error from them.
 */
using SQLite;
using System;
using System.Threading.Tasks;
using Xamarin;

namespace IxmeTor.Core
{
    public class VillageRepository : IVillageRepository
    {
        readonly ISQLite sqlite;
        SQLiteAsyncConnection connection;

        public VillageRepository(ISQLite sqlite)
        {
            this.sqlite = sqlite;
            connection = sqlite.GetAsyncConnection();

            // Creates the Village table on first use so later reads and saves find it.
            if (!sqlite.TableExistsAsync<Village>())
            {
                CreateTableAsync();
            }
        }

        public void CreateTableAsync()
        {
            try
            {
                connection.CreateTableAsync<Village>().Wait(); // done before the first read
            }
            catch (Exception ex)
            {
                // An exception from Wait arrives wrapped in an AggregateException, and that
                // wrapper is what gets reported.
                Insights.Report(ex, Insights.Severity.Warning);
            }
        }

        public async Task<Village> GetVillageAsync()
        {
            // Yields null when no row is stored; unlike the other methods, errors here are not
            // caught.
            return await connection.Table<Village>().FirstOrDefaultAsync();
        }

        public async Task SaveVillageAsync(Village village)
        {
            try
            {
                // Every village has key 0, so saving replaces the one stored village.
                await connection.InsertOrReplaceAsync(village);
            }
            catch (Exception ex)
            {
                Insights.Report(ex, Insights.Severity.Warning);
            }
        }

        public async Task ClearVillageAsync()
        {
            try
            {
                // After this, GetVillageAsync yields null until a village is saved again.
                await connection.DeleteAllAsync<Village>();
            }
            catch (Exception ex)
            {
                Insights.Report(ex, Insights.Severity.Warning);
            }
        }
    }
}
