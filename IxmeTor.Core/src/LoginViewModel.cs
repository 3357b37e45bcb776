/*
 * Wraps the user service's login for a view: it raises IsLoading around each call, falls back to
 * the stored user's device token when none is passed, and logs in again only when a new token
 * differs from the stored one.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IxmeTor.Core;

namespace IxmeTor.Core
{
	public class LoginViewModel : ViewModelBase
	{
		readonly IUserService userService;

		public LoginViewModel(IUserService userService)
			:base()
		{
            this.userService = userService;
		}

		public Task<bool> LoginAsync(string deviceToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            IsLoading = true;

            // ContinueWith runs on success, failure or cancellation, so IsLoading is always
            // cleared; reading task.Result then rethrows any failure inside an AggregateException.
            return userService.LoginAsync(deviceToken, cancellationToken)
                   .ContinueWith(task =>
            {
                IsLoading = false;
                return task.Result;
            }
                  );
        }

		public Task<bool> LoginAsync(CancellationToken cancellationToken = default(CancellationToken))
        { 
		    var user = userService.GetCurrentUser();

			string deviceToken = null;
			if (user != null)
				deviceToken = user.DeviceToken;
            
            return LoginAsync(deviceToken, cancellationToken);
		} 

        public Task<bool> UpdateDeviceTokenAsync(string deviceToken, CancellationToken cancellationToken = default(CancellationToken))
        {
			User user = userService.GetCurrentUser();

			string oldDeviceToken = null;
			if (user != null)
				oldDeviceToken = user.DeviceToken;
            
			// The && short-circuits, so an unchanged token yields false with no service call;
			// otherwise the worker thread blocks on the login result.
			return Task.Factory.StartNew(() => oldDeviceToken != deviceToken && LoginAsync(deviceToken, cancellationToken).Result);
            
        }

	}
}
