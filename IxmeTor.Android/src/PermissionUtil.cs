using Android.Content.PM;

namespace IxmeTor.Android
{
	public abstract class PermissionUtil
	{
		/// <summary>
		/// An empty array counts as not granted. Every entry must be Granted.
		/// </summary>
		public static bool VerifyPermissions(Permission[] grantResults)
		{
			// At least one result must be checked.
			if(grantResults.Length < 1){
				return false;
			}
			// Verify that each required permission has been granted, otherwise return false.
			foreach (var result in grantResults)
			{
				if (result != Permission.Granted)
				{
					return false;
				}
			}
			return true;
		}
	}
}
