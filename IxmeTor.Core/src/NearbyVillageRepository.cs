/*
 * Stores and reads per-village nearby-village settings in a SQLite table, through one async
 * connection taken from ISQLite at construction, which also creates the table if it is missing.
 * Reads filter rows by the owning village id, saves insert whole lists, and clearing reads that
 * village's rows and then deletes them one at a time. Every failure is reported to App Center
 * Crashes and swallowed, so callers get null from a failed read and no error from a failed write.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class NearbyVillageRepository : INearbyVillageRepository
    {
        private readonly ISQLite sqlite;

        private SQLiteAsyncConnection connection;

        public NearbyVillageRepository(ISQLite sqlite)
        {
            this.sqlite = sqlite;

            connection = sqlite.GetAsyncConnection();

            if (!sqlite.TableExistsAsync<NearbyVillage>())
                CreateTableAsync();

        }
        public void CreateTableAsync()
        {
            try
            {
                connection.CreateTableAsync<NearbyVillage>().Wait(); // done before the first read

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        public async Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsync(Guid currenVillageId)
        {
            try
            {

                // Returns an empty list when no row carries this village id.
                return await connection.Table<NearbyVillage>().Where(x => x.CurrentVillageId == currenVillageId).ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // Callers must handle null, as the clear method does below.
                return null;
            }
        }

        public async Task SaveNearbyVillagesSettingAsync(IList<NearbyVillage> nearbyVillagesSetting)
        {
            try
            {
                // Rows are only added here. Existing rows for the village remain unless the clear
                // method runs first.
                await connection.InsertAllAsync(nearbyVillagesSetting);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        public async Task ClearNearbyVillagesSettingAsync(Guid CurrentVillageId)
        {
            try
            {
                // Goes through the read method, so a failed read yields null and nothing is
                // deleted.
                var villagesList = Task.Run(async () => await GetNearbyVillagesSettingAsync(CurrentVillageId)).Result;

                if (villagesList != null && villagesList.Count > 0)
                {
                    foreach (var item in villagesList)
                    {
                        // Deletes each row by its _id primary key.
                        await connection.DeleteAsync(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
