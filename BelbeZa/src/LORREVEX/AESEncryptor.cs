namespace LORREVEX
{
    using System;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    public sealed class AESEncryptor
    {
        #region Public static methods

        /// <summary>
        /// Plain text encryption
        /// </summary>
        /// <param name="plainTextBytes">Bytes to be encrypted</param>
        /// <param name="symmetricKey">Symmetric key to use for encryption</param>
        ///       
        /// <returns>Encryption result</returns>
        public static byte[] Encrypt(byte[] plainTextBytes, RijndaelManaged symmetricKey)
        {
            using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(symmetricKey.Key, symmetricKey.IV))
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (CryptoStream encrStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                    {
                        encrStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        encrStream.FlushFinalBlock();
                        return memStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Encrypted data decryption
        /// </summary>
        /// <param name="encryptedData">Bytes to be decrypted</param>
        /// <param name="symmetricKey">Symmetric key to use for decryption</param>
        ///       
        /// <returns>Decryption result</returns>
        public static byte[] Decrypt(byte[] encryptedData, RijndaelManaged symmetricKey)
        {
            using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(symmetricKey.Key, symmetricKey.IV))
            {
                using (MemoryStream decrMemoryStream = new MemoryStream(encryptedData))
                {
                    using (CryptoStream decrStream = new CryptoStream(decrMemoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        byte[] decryptedBytes = new byte[encryptedData.Length];
                        int totalRead = 0;
                        int bytesRead;
                        while (totalRead < decryptedBytes.Length && (bytesRead = decrStream.Read(decryptedBytes, totalRead, decryptedBytes.Length - totalRead)) > 0)
                        {
                            totalRead += bytesRead;
                        }

                        byte[] decryptedBytesCol = new byte[totalRead];
                        Array.Copy(decryptedBytes, decryptedBytesCol, decryptedBytesCol.Length);
                        return decryptedBytesCol;
                    }
                }
            }
        }

        /// <summary>
        /// Return Rijndael bytes in string form, which can be used for later Rijndael creation
        /// </summary>
        /// <param name="symmetricKey">symmetric key</param>
        ///
        /// <returns>Rijndael bytes in string form</returns>
        public static byte[] GetRijndaelBytes(RijndaelManaged symmetricKey)
        {
            string keyString = Convert.ToBase64String(symmetricKey.Key);
            string ivString = Convert.ToBase64String(symmetricKey.IV);
            string fullString = keyString + "|" + ivString;

            return new UTF8Encoding().GetBytes(fullString);
        }

        /// <summary>
        /// Creates symmetric key
        /// </summary>
        ///
        /// <returns>Symmetric key</returns>
        public static RijndaelManaged CreateSymmetricKey()
        {
            RijndaelManaged symmetricKey = new RijndaelManaged();

            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.GenerateKey();
            symmetricKey.GenerateIV();
            return symmetricKey;
        }

        /// <summary>
        /// Create Rijndael symmetric key from strings of key and IV
        /// </summary>
        /// <param name="keyString">Base64 encrypted key</param>
        /// <param name="ivString">Base64 encrypted IV</param>
        ///
        /// <returns>Symmetric key</returns>
        public static RijndaelManaged CreateRijndaelKey(string keyString, string ivString)
        {
            byte[] key = Convert.FromBase64String(keyString);
            byte[] iv = Convert.FromBase64String(ivString);

            return new RijndaelManaged()
            {
                Key = key,
                IV = iv,
                Mode = CipherMode.CBC
            };
        }

        /// <summary>
        /// Create Rijndael symmetric key from encrypted key and IV
        /// </summary>
        /// <param name="key">Byte representation of encrypted key</param>
        /// <param name="iv">Byte representation of encrypted iv</param>
        ///
        /// <returns>Symmetric key</returns>
        public static RijndaelManaged CreateRijndaelKey(byte[] key, byte[] iv)
        {
            return new RijndaelManaged()
            {
                Key = key,
                IV = iv,
                Mode = CipherMode.CBC
            };
        }

        /// <summary>
        /// Derive Rijndael symmetric key from a password
        /// </summary>
        /// <param name="password">Password to derive a key from</param>
        ///
        /// <returns>Symmetric key</returns>
        public static RijndaelManaged CreateRijndaelKey(string password)
        {
            // Derive bytes from password with salt. Salt = length of password string
            byte[] saltBytes = Encoding.ASCII.GetBytes(password.Length.ToString());
            PasswordDeriveBytes passBytes = new PasswordDeriveBytes(password, saltBytes);

            // Create Rijndael KEY and IV from the derived bytes
            return CreateRijndaelKey(passBytes.GetBytes(32), passBytes.GetBytes(16));
        }

        /// <summary>
        /// Determine if a file is encrypted or not
        /// </summary>
        /// <param name="filename">Filename to check</param>
        ///
        /// <returns>true if the file has an encrypted setting file header</returns>
        public static bool IsEncrypted(string filename)
        {
            try
            {
                CreateRijndaelKey("12345");
                new AESEncryptor();
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    if (A2LFileHeader.CheckHeader(stream) == true)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Loads xml file, checks if its encrypted
        /// </summary>
        /// <param name="filename">Filename to load data from</param>
        /// <param name="loadAction">Action in case stream loaded correctly</param>
        /// <returns>Success</returns>
        public static bool LoadXmlDocument(string filename, Action<Stream> loadAction)
        {
            XmlDocument doc = new XmlDocument();

            if (AESEncryptor.IsEncrypted(filename))
            {
                RijndaelManaged symmetricKey = AESEncryptor.CreateRijndaelKey("12345");
                new AESEncryptor();

                using (FileStream strm = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    if (A2LFileHeader.CheckHeader(strm))
                    {
                        ICryptoTransform decryptor = symmetricKey.CreateDecryptor(symmetricKey.Key, symmetricKey.IV);

                        loadAction(new CryptoStream(strm, decryptor, CryptoStreamMode.Read));

                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Gets file content reader of the encrypted file
        /// </summary>
        /// <param name="stream">Filestream of the encrypted file</param>
        /// <param name="symmetricKey">Rijndael symmetric key</param>
        /// <returns>The reader for the encrypted file</returns>
        public static StreamReader GetCryptoStreamReader(FileStream stream, RijndaelManaged symmetricKey)
        {
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(symmetricKey.Key, symmetricKey.IV);
            return new StreamReader(new CryptoStream(stream, decryptor, CryptoStreamMode.Read));
        }
        #endregion
    }
}
