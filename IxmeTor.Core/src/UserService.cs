using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;

namespace IxmeTor.Core
{
    /// <summary>
    /// Signs the device in and keeps the user and the village the server ties to it.
    /// </summary>
    public class UserService : IUserService
    {
        private readonly IUserRepository userRepository;
        private readonly IVillageRepository villageRepository;
        private readonly IRestService restService;
        private readonly IDeviceService deviceService;
        private readonly IVillageService villageService;

        public UserService(IUserRepository userRepository, IVillageRepository villageRepository, IRestService restService,
            IDeviceService deviceService, IVillageService villageService)
        {
            this.userRepository = userRepository;
            this.villageRepository = villageRepository;
            this.restService = restService;
            this.deviceService = deviceService;
            this.villageService = villageService;
        }

        public User GetCurrentUser()
        {
            return Task.Run(async () => await this.userRepository.GetUserAsync()).Result;
        }

        /// <summary>
        /// Without a token the device service is asked for one. On success the user is stored with
        /// the device id the server gave, and so is the village the server returned, if any.
        /// </summary>
        public async Task<bool> LoginAsync(string deviceToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            var user = GetCurrentUser() ?? Mvx.IocConstruct<User>();
            user.DeviceToken = string.IsNullOrEmpty(deviceToken) ? this.deviceService.GetDeviceToken(user.DeviceToken) : deviceToken;
            user.DeviceOS = this.deviceService.GetDeviceOS();
            user.MobileDeviceId = this.deviceService.GetMobileDeviceId();

            var loginResult = await this.restService.LoginAsync(user);
            if (loginResult == null || !loginResult.Success)
            {
                return false;
            }

            user.DeviceId = loginResult.DeviceId;
            await this.userRepository.SaveUserAsync(user);
            await SaveVillageAsync(new Village(), loginResult.Village);
            return true;
        }

        /// <summary>
        /// Tells the server which village the user chose, then stores that village as the server
        /// returned it.
        /// </summary>
        public async Task<bool> UserSelectVillageAsync(User user, Village village, CancellationToken cancellationToken = default(CancellationToken))
        {
            var updateResult = await this.restService.UpdateUserAsync(user, village);
            if (updateResult == null || !updateResult.Success)
            {
                return false;
            }

            await SaveVillageAsync(village, updateResult.Village);
            return true;
        }

        public Task<int> GetTotalUnreadNotificationsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.restService.GetTotalUnreadNotificationsAsync();
        }

        private async Task SaveVillageAsync(Village village, VillageWebServiceResult villageWebServiceResult)
        {
            if (villageWebServiceResult != null && !string.IsNullOrEmpty(villageWebServiceResult.Id))
            {
                this.villageService.UpdateVillageFromVillageWebServiceResult(village, villageWebServiceResult);
                await this.villageRepository.SaveVillageAsync(village);
            }
        }
    }
}
