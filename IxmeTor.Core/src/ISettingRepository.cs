/*
 * Asynchronous load and save of a Setting object, which is returned and stored whole.
 */
namespace IxmeTor.Core
{
    using System.Threading.Tasks;

    /// <summary>
    /// Setting's Repository
    /// </summary>
    public interface ISettingRepository
    {
        Task<Setting> GetSettingAsync();

        Task SaveSettingAsync(Setting setting);
    }
}
