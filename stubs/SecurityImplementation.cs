// Stand-in for the maker's shared utility library, which is not available here: a one-way
// SHA-256 hash of the password, the same input always giving the same text.
using System;
using System.Security.Cryptography;
using System.Text;
using SoldeVex.Core.Utility.Interfaces;

namespace SoldeVex.Core.Utility.Implementations
{
    public class SecurityImplementation : ISecurity
    {
        public string EncryptPassword(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
        }
    }
}
