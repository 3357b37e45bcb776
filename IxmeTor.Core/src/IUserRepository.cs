/*
 * Asynchronous load and save of a User object.
 */
namespace IxmeTor.Core
{
    using System.Threading.Tasks;

    public interface IUserRepository
    {
        Task<User> GetUserAsync();
        Task SaveUserAsync(User user);
    }
}
