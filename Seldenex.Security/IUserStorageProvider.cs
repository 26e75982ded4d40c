/*
 * Read side of a user store; SecurityManager creates it through its parameterless constructor and
 * calls Configure once before any other member.
 */
using Seldenex.Configuration;

namespace Seldenex.Security
{
    public interface IUserStorageProvider
    {
        void Configure(ConfigEntry entry);

        User GetUser(string Username);
        User[] GetUserList();

        bool AuthenticateUser(string Username, string Password);
    }
}
