/*
 * Supported video hosts, with YouTube as 0 and Vimeo as 1.
 */
namespace IxmeTor.Core
{
    public enum VideoType
    {
        YouTube = 0,

        Vimeo = 1
    }
}
