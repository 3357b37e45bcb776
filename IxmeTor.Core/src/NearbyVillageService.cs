/*
 * Keeps a per-village list of nearby villages, each with an IsInclude switch, in step between a
 * remote service and a local repository, keyed by the current village from the village service. A
 * server sync fetches the list for the current language and village and carries over the stored
 * switches by Id. Entries not stored yet default to included, and the merged list then replaces
 * the stored set. Saving a non-null list clears the stored rows for one village before writing the
 * new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace IxmeTor.Core
{
    public class NearbyVillageService : INearbyVillageService
    {
        readonly INearbyVillageRepository nearbyVillageRepository;
        readonly IRestService restService;
        readonly ISettingService settingService;
        readonly IVillageService villageService;

        public NearbyVillageService(INearbyVillageRepository nearbyVillageRepository, IRestService restService,
            ISettingService settingSerivce, IVillageService villageService)
        {
            this.nearbyVillageRepository = nearbyVillageRepository;
            this.restService = restService;
            this.settingService = settingSerivce;
            this.villageService = villageService;
        }

        public Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var currentVillage = villageService.GetCurrentVillage();

            // With no current village the lookup falls back to Guid.Empty; an Id string that is
            // not a valid Guid makes the Guid constructor throw.
            return nearbyVillageRepository.GetNearbyVillagesSettingAsync(new Guid(currentVillage == null ? Guid.Empty.ToString() : currentVillage.Id));
        }

        public async Task<string> GetNearbyVillagesSettingAsString()
        {
            return await Task.Factory.StartNew<string>(() =>
            {
                var currentVillage = villageService.GetCurrentVillage();
                // Task.Run keeps the blocking .Result off the caller's context. A failed lookup
                // (null) and an empty selection both give an empty string.
                var idGroup = Task.Run(async () => await nearbyVillageRepository
                   .GetNearbyVillagesSettingAsync(new Guid(currentVillage.Id))).Result?.Where(x => x.IsInclude)
                    .Select(c => c.Id).ToList();

                var str = string.Empty;
                // Example: stored entries with Ids 3, 5 and 8, where only 5 is excluded, give
                // "3,8".
                if (idGroup != null)
                    str = string.Join(",", idGroup);

                return str;
            });
        }

        public Task SyncNearbyVillagesSettingWithServerAsyc(CancellationToken cancellationToken = default(CancellationToken))
        {
            var currentVillage = villageService.GetCurrentVillage();
            var currentLanguageId = settingService.GetCurrentLanguageCodeString();
            // Without a current village an empty Id is sent to the server.
            var currentVillageId = currentVillage != null ? currentVillage.Id : string.Empty;

            return restService.GetNearbyVillagesSettingAsync(currentLanguageId, currentVillageId)
                .ContinueWith<IList<NearbyVillage>>((task) =>
                {
                    // The stored switches of the current village (none selected: under Guid.Empty).
                    var nearModels = Task.Run(async () => await GetNearbyVillagesSettingAsync()).Result;

                    // Server entries whose Id matches a stored entry take its switch, and unknown
                    // entries start included; if either list is null, the server list is saved
                    // unchanged.
                    if (nearModels != null && task.Result != null)
                    {
                        foreach (var nearbyVillage in task.Result)
                        {
                            var near = nearModels.FirstOrDefault(x => x.Id == nearbyVillage.Id);
                            if (near != null)
                                nearbyVillage.IsInclude = near.IsInclude;
                            else
                                nearbyVillage.IsInclude = true;
                        }
                    }

                    // The merged list replaces what is stored for its village, and waiting here
                    // means the returned task completes only after the save.
                    SaveNearbyVillagesSetting(task.Result).Wait();

                    return task.Result;
                });
        }

        public async Task SaveNearbyVillagesSetting(IList<NearbyVillage> nearbyVillagesSetting)
        {
            // A null list is ignored, leaving stored rows untouched.
            if (nearbyVillagesSetting != null)
            {
                // An empty list has no entry to name its village, so the current village's rows
                // are cleared; otherwise the first entry's CurrentVillageId stands for the whole
                // list.
                if (nearbyVillagesSetting.Count == 0)
                {
                    var currentVillage = villageService.GetCurrentVillage();
                    await nearbyVillageRepository.ClearNearbyVillagesSettingAsync(new Guid(currentVillage == null ? Guid.Empty.ToString() : currentVillage.Id));
                }
                else
                {
                    await nearbyVillageRepository.ClearNearbyVillagesSettingAsync(nearbyVillagesSetting.First().CurrentVillageId);
                }
                await nearbyVillageRepository.SaveNearbyVillagesSettingAsync(nearbyVillagesSetting);
            }
        }

        /// <summary>
        /// Returns the server list as received, with no stored switches merged in and nothing
        /// saved.
        /// </summary>
        public Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsyncFromServer(CancellationToken cancellationToken = default(CancellationToken))
        {
            var currentVillage = villageService.GetCurrentVillage();
            var currentLanguageId = settingService.GetCurrentLanguageCodeString();
            var currentVillageId = currentVillage != null ? currentVillage.Id : string.Empty;

            return restService.GetNearbyVillagesSettingAsync(currentLanguageId, currentVillageId)
                .ContinueWith((task) =>
                {
                    return task.Result;
                });
        }
    }
}
