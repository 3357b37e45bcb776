namespace IxmeTor.Core
{
    public class NotificationDetailViewModel : ViewModelBase
    {
    }
}
