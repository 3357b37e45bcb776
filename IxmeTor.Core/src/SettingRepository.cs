/*
 * Stores the app setting in SQLite through an async connection taken from the injected ISQLite.
 * The constructor creates the Setting table if it is missing. Failures while creating the table or
 * saving are reported to Insights as warnings rather than thrown.
 */
using SQLite;
using System;
using System.Threading.Tasks;
using Xamarin;

namespace IxmeTor.Core
{
    public class SettingRepository : ISettingRepository
    {
        readonly ISQLite sqlite;
        SQLiteAsyncConnection connection;

        public SettingRepository(ISQLite sqlite)
        {
            this.sqlite = sqlite;
            connection = sqlite.GetAsyncConnection();

            if (!sqlite.TableExistsAsync<Setting>())
            {
                CreateTableAsync();
            }
        }

        public void CreateTableAsync()
        {
            try
            {
                connection.CreateTableAsync<Setting>().Wait(); // done before the first read
            }
            catch (Exception ex)
            {
                Insights.Report(ex, Insights.Severity.Warning);
            }
        }

        public async Task<Setting> GetSettingAsync()
        {
            // Returns the first stored row, or null when the table is empty; SettingService then
            // falls back to a new Setting.
            return await connection.Table<Setting>().FirstOrDefaultAsync();
        }

        public async Task SaveSettingAsync(Setting setting)
        {
            try
            {
                await connection.InsertOrReplaceAsync(setting);
            }
            catch (Exception ex)
            { 
                Insights.Report(ex, Insights.Severity.Warning);
            }
        }
    }
}
