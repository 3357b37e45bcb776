namespace IxmeTor.Core
{
    public class NewsDetailViewModel : ViewModelBase
    {
    }
}
