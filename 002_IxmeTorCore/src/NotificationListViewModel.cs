namespace IxmeTor.Core
{
    public class NotificationListViewModel : ViewModelBase
    {
    }
}
