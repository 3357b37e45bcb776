/*
 * Adds nothing to ViewModelBase; it carries only the loading flag and change events.
 */
namespace IxmeTor.Core
{
    public class PointOfInterestDetailViewModel : ViewModelBase
    {
    }
}
