/*
 * Supplies the type name that SecurityManager loads the user store from, and the entry passed to
 * that store's Configure.
 */
using Seldenex.Configuration;

namespace Seldenex.Security
{
    public interface ISecurityManagerConfiguration
    {
        string SecurityStorageClass
        {
            get;
        }
        ConfigEntry SecurityConfig
        {
            get;
        }
    }
}
