/*
 * Enumerates three view lifecycle stages that other code can pass around.
 */
namespace IxmeTor.Android.Config
{
	public enum ViewAction
	{
		ViewCreated,
		ViewStoped,
		ViewDestroyed
	}
}
