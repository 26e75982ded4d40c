/*
 * Stores a password as a hash format name plus Base64 hash data and checks clear passwords against
 * it. Strings take the form {format}data; DecodeHashString parses and checks that form for the
 * Value setter, the one-string constructor and FromHash. FromClearText makes a new hash with a
 * random salt. IsEqual recomputes the hash using the salt read back from the stored data and
 * compares the Base64 strings.
 */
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

        /// <summary>
        /// XmlSerializer writes only public read/write members, so in the user file a password
        /// appears as this single {format}data string.
        /// </summary>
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

        // New hashes are salted and stretched: PBKDF2 over the format's HMAC, with the salt
        // stored after the hash. A stored hash no longer than the digest has no salt; it is the
        // plain digest of the password, as earlier user files hold it.
        private const int SaltSize = 16;
        private const int Iterations = 10000;

        public bool IsEqual(string ClearPassword)
        {
            byte[] Stored = Convert.FromBase64String(_PasswordHash);
            // The salt is whatever follows the digest: with SHA256, 48 stored bytes give a 16-byte
            // salt starting at byte 32, while 32 stored bytes give no salt.
            byte[] Salt = new byte[Math.Max(0, Stored.Length - HashAlgorithm.Create(_HashFormat).HashSize / 8)];
            Array.Copy(Stored, Stored.Length - Salt.Length, Salt, 0, Salt.Length);
            string Hash =  ClearToHash(_HashFormat, ClearPassword, Salt);
            // A match holds only when the recomputed Base64 text equals the stored text exactly,
            // salt included.
            return _PasswordHash == Hash;
        }

        private static string ClearToHash(string HashFormat, string ClearPassword, byte[] Salt)
        {
            HashAlgorithm alg = HashAlgorithm.Create(HashFormat);
            byte[] Password = System.Text.Encoding.UTF8.GetBytes(ClearPassword);
            byte[] Hash;
            if (Salt.Length == 0)
                Hash = alg.ComputeHash(Password);
            else
            {
                // Maps the format to an HMAC name: SHA becomes HMACSHA1 and SHA-256 becomes
                // HMACSHA256.
                HMAC hmac = HMAC.Create("HMAC" + (HashFormat == "SHA" ? "SHA1" : HashFormat.Replace("-", "")));
                hmac.Key = Password;
                // Input for the first PBKDF2 block: the salt followed by the 4-byte big-endian
                // block index 1.
                byte[] Block = new byte[Salt.Length + 4];
                Salt.CopyTo(Block, 0);
                Block[Block.Length - 1] = 1;
                // Only one block is produced, so the result is one digest long; this relies on the
                // HMAC output being the same size as the hash.
                Hash = new byte[alg.HashSize / 8];
                for (int i = 0; i < Iterations; i++)
                {
                    // Each round hashes the previous round's output and XORs it into the result,
                    // 10000 rounds in all.
                    Block = hmac.ComputeHash(Block);
                    for (int j = 0; j < Hash.Length; j++)
                        Hash[j] ^= Block[j];
                }
            }
            // The stored data is the digest followed by the salt, which is how IsEqual splits it
            // back apart.
            byte[] Data = new byte[Hash.Length + Salt.Length];
            Hash.CopyTo(Data, 0);
            Salt.CopyTo(Data, Hash.Length);
            return Convert.ToBase64String(Data);
        }

        public static PasswordContainer FromClearText(string HashFormat, string ClearPassword)
        {
            byte[] Salt = new byte[SaltSize];
            // Each call gets a fresh 16-byte random salt, so hashing the same password twice gives
            // different strings.
            new RNGCryptoServiceProvider().GetBytes(Salt);
            string hashData = ClearToHash(HashFormat,ClearPassword, Salt);
            return new PasswordContainer(HashFormat, hashData);
        }

        private static void DecodeHashString(string PasswordHash, out string HashFormat, out string PasswordHashData)
        {
            int I = PasswordHash.IndexOf("}");
            // Needs a leading brace and a closing brace after at least one format character;
            // "{SHA256}abc" gives format SHA256 and data abc.
            if ((PasswordHash[0]!= '{') || (I <1))
                throw new InvalidOperationException("Invalid hash string.  Format: {hashformat}hashdata");

            HashFormat = PasswordHash.Substring(1, I-1);

            // Only these names are accepted; hyphenated forms are kept exactly as written.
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

        /// <summary>
        /// Used by runtime serialization, such as remoting a User, and not by XmlSerializer.
        /// </summary>
        protected PasswordContainer(SerializationInfo info, StreamingContext context)
        {
            _HashFormat = info.GetString("hashFormat");
            _PasswordHash = info.GetString("passwordHash");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("hashFormat", _HashFormat);
            info.AddValue("passwordHash", _PasswordHash);
        }
    }
}
