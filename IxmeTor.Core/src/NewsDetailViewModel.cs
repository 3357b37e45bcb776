/*
 * Loads one news item through the village service into News. News raises no change notification,
 * so callers read it after awaiting LoadNewsAsync, as NewsDetailActivity does.
 */
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class NewsDetailViewModel : ViewModelBase
    {
        private readonly IVillageService villageService;

        public NewsDetailViewModel(IVillageService villageService)
        {
            this.villageService = villageService;
        }

        public News News { get; private set; }

        /// <summary>
        /// A notification history id marks that notification read on the server.
        /// </summary>
        public async Task LoadNewsAsync(string newsId, string notificationHistoryId = null)
        {
            IsLoading = true;
            News = await this.villageService.GetNewsDetailAsync(newsId, notificationHistoryId);
            IsLoading = false;
        }
    }
}
