namespace IxmeTor.Core
{
    public class EventDetailViewModel : ViewModelBase
    {
    }
}
