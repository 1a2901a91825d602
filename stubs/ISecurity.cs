// Stand-in for the maker's shared utility library, which is not available here: the contract
// for encrypting a password before it is stored.
namespace SoldeVex.Core.Utility.Interfaces
{
    public interface ISecurity
    {
        string EncryptPassword(string password);
    }
}
