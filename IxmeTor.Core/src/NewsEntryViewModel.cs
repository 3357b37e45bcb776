/*
 * Declares a view model that adds nothing to ViewModelBase.
 */
namespace IxmeTor.Core
{
    public class NewsEntryViewModel : ViewModelBase
    {
    }
}
