using System;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization;

namespace Seldenex.Security
{
    [Serializable]
    public class PasswordContainer: ISerializable
    {
        private string _HashFormat;
        private string _PasswordHash;
        
        public PasswordContainer()
        {
        }

        public PasswordContainer(string PasswordHash)
        {
            DecodeHashString(PasswordHash, out _HashFormat, out _PasswordHash);
        }
        public PasswordContainer(string HashFormat, string PasswordHash)
        {
            _PasswordHash = PasswordHash;
            _HashFormat = HashFormat;
        }
        
        public string HashFormat
        {
            get
            {
                return _HashFormat;
            }
        }
        public string Hash
        {
            get
            {
                return _PasswordHash;
            }
        }

        public string Value
        {
            get
            {
                return "{" + _HashFormat + "}" +_PasswordHash;
            }
            set
            {
                DecodeHashString(value, out _HashFormat, out _PasswordHash);
            }
        }
    
        public override string ToString()
        {
            return Value;
        }

        public bool IsEqual(string ClearPassword)
        {
            string Hash =  ClearToHash(_HashFormat, ClearPassword);
            return _PasswordHash == Hash;
        }

        private static string ClearToHash(string HashFormat, string ClearPassword)
        {
            HashAlgorithm alg = HashAlgorithm.Create(HashFormat);
            byte[] Hash = alg.ComputeHash(System.Text.Encoding.ASCII.GetBytes(ClearPassword));
            return Convert.ToBase64String(Hash);
        }

        public static PasswordContainer FromClearText(string HashFormat, string ClearPassword)
        {
            string hashData = ClearToHash(HashFormat,ClearPassword);
            return new PasswordContainer(HashFormat, hashData);
        }

        private static void DecodeHashString(string PasswordHash, out string HashFormat, out string PasswordHashData)
        {
            int I = PasswordHash.IndexOf("}");
            if ((PasswordHash[0]!= '{') || (I <1))
                throw new InvalidOperationException("Invalid hash string.  Format: {hashformat}hashdata");

            HashFormat = PasswordHash.Substring(1, I-1);

            switch (HashFormat)
            {
                case "MD5":
                case "SHA":
                case "SHA1":
                case "SHA256":
                case "SHA-256":
                case "SHA384":
                case "SHA-384":
                case "SHA512":
                case "SHA-512":
                    break;
                default:
                    throw new InvalidOperationException("Invalid hash format: " + HashFormat);

            }
            PasswordHashData = PasswordHash.Substring(I + 1);
        }
        
        public static PasswordContainer FromHash(string PasswordHash)
        {
            string HashFormat;
            string PasswordHashData;
            DecodeHashString(PasswordHash, out HashFormat, out PasswordHashData);

            return new PasswordContainer(HashFormat, PasswordHashData);
        }

        public static PasswordContainer FromHash(string HashFormat, string PasswordHash)
        {
            return new PasswordContainer(HashFormat, PasswordHash);
        }

        protected PasswordContainer(SerializationInfo info, StreamingContext context)
        {
            _HashFormat = info.GetString("hashFormat");
            _PasswordHash = info.GetString("passwordHash");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("hashFormat", (string)_HashFormat);
            info.AddValue("passwordHash", (string)_PasswordHash);
        }
    }
}
