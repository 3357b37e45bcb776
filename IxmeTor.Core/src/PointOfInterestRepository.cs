/*
 * Stores point-of-interest categories in a local SQLite table through an async connection from the
 * injected ISQLite. The constructor creates the table when it is missing and blocks until that is
 * done. Each operation catches exceptions and reports them to App Center Crashes, so a failure
 * shows up as a null list or a call that does nothing.
 */
using System;

using SQLite;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class PointOfInterestRepository : IPointOfInterestRepository
    {
        readonly ISQLite sqlite;

        SQLiteAsyncConnection connection;

        public PointOfInterestRepository(ISQLite sqlite)
        {
            this.sqlite = sqlite;

            connection = sqlite.GetAsyncConnection();

            // Check if table exists
            var tableExists = sqlite.TableExistsAsync<PointOfInterestCategory>();

            if (!tableExists)
            {
                // Waited for, so the table exists before the first read.
                CreateTableAsync();
            }
        }

        public void CreateTableAsync()
        {
            try
            {
                // Wait wraps a failure in an AggregateException, which the catch below reports.
                connection.CreateTableAsync<PointOfInterestCategory>().Wait(); // done before the first read
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task<IList<PointOfInterestCategory>> GetPointOfInterestCategoriesAsync()
        {
            try
            {
                var list = await connection.Table<PointOfInterestCategory>().ToListAsync();
                return list;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Null tells callers the read failed; the view model then skips recomputing
                // SelectAll.
                return null;
            }
        }

        public async Task SavePointOfInterestCategoriesAsync(IList<PointOfInterestCategory> pointOfInterestCategories)
        {
            try
            {
                // Rows are only added here; removal happens in
                // ClearPointOfInterestCategoriesAsync.
                await connection.InsertAllAsync(pointOfInterestCategories);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task ClearPointOfInterestCategoriesAsync()
        {
            try
            {
                // clear data 
                var listDatas = Task.Run(async () => await GetPointOfInterestCategoriesAsync()).Result;

                if (listDatas != null)
                {
                    foreach (var item in listDatas)
                    {
                        // Rows are removed one at a time through their primary key, DBId.
                        await connection.DeleteAsync(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
