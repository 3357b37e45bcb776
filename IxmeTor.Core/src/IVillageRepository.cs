/*
 * Asynchronous load, save and clear of the stored Village object.
 */
namespace IxmeTor.Core
{
    using System.Threading.Tasks;

    public interface IVillageRepository
    {
        Task<Village> GetVillageAsync();
        Task SaveVillageAsync(Village village);
        Task ClearVillageAsync();
    }
}
