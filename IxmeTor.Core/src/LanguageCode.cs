/*
 * App language options; Default is 0, the value an unset field of this type holds.
 */
namespace IxmeTor.Core
{
    public enum LanguageCode
    {
        Default = 0,

        English = 1,

        Danish = 2,

        German = 3
    }
}
