namespace IxmeTor.Core
{
    public class MyVillageViewModel : ViewModelBase
    {
        private readonly IVillageService villageService;

        public MyVillageViewModel(IVillageService villageService)
        {
            this.villageService = villageService;
        }

        public bool CheckCookieAuthen()
        {
            return this.villageService.CheckCookieAuthen();
        }
    }
}
