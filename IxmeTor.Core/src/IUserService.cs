namespace IxmeTor.Core
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// User login and notification count.
    /// </summary>
    public interface IUserService
    {
        
        /// <summary>
        /// Get current official aka user
        /// </summary>
        /// <returns></returns>
        User GetCurrentUser();

        /// <summary>
        /// Login to server
        /// </summary>
        /// <param name="deviceToken">Device token</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<bool> LoginAsync(string deviceToken, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Can select difference village after login successfully
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<bool> UserSelectVillageAsync(User user, Village village, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get total unread notifications
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<int> GetTotalUnreadNotificationsAsync(CancellationToken cancellationToken = default(CancellationToken));
    }
}
