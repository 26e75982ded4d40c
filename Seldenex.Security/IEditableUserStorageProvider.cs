/*
 * Optional write side of a user store; SecurityManager treats a store without it as read-only.
 */
namespace Seldenex.Security
{
    public interface IEditableUserStorageProvider
    {
        void SaveUser(User user);
        void DeleteUser(User user);
    }
}
