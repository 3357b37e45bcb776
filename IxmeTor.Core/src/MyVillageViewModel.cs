/*
 * Passes calls straight through to the village service: the current village, the cookie check and
 * the weather request. CurrentVillage is fetched again on every get, not cached.
 */
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class MyVillageViewModel : ViewModelBase
    {
        private readonly IVillageService villageService;

        public MyVillageViewModel(IVillageService villageService)
        {
            this.villageService = villageService;
        }

        /// <summary>
        /// The village kept on the device; null until one is chosen.
        /// </summary>
        public Village CurrentVillage
        {
            get { return this.villageService.GetCurrentVillage(); }
        }

        public bool CheckCookieAuthen()
        {
            return this.villageService.CheckCookieAuthen();
        }

        public Task<Weather> GetWeatherForVillageAsync(Village village)
        {
            return this.villageService.GetWeatherForVillageAsync(village);
        }
    }
}
