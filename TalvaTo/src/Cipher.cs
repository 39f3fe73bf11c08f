using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace TalvaTo
{
    /// <summary>
    /// USES Aes algoithm to encrypt a string with a random IV per call
    /// </summary>
    public class Cipher
    {
        const string defaultKey = "DEFAULT_KEY_PLACEHOLDER";

        //Public Properties
        public string Key { get; set; }
        public Cipher(string Key = null)
        {
            this.Key = Key;
        }

        /// <summary>
        /// Encrypts a string with a provided key. Uses a static method. 
        /// IF KEY IS NOT PROVIDED, USES THE BUILT-IN DEFAULT KEY
        /// </summary>
        /// <param name="PlainText"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string EncryptString(string PlainText, string Key = null)
        {
            Aes aesAlg = Aes.Create();
            aesAlg.Mode = CipherMode.CBC;
            if(Key==null)
            {
                Key = Cipher.defaultKey;
            }
            // The key string is hashed to exactly 32 bytes, so any length of key gives AES-256.
            // Encryption and decryption must hash it the same way.
            byte[] keyHash = SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(Key));
            byte[] key32bits = new byte[32];
            Array.Copy(keyHash, 0, key32bits, 0, 32);
            aesAlg.Key = key32bits;
            // A fresh IV per call makes equal inputs encrypt differently. The IV is stored in the
            // output so decryption can recover it.
            aesAlg.GenerateIV();
           
            MemoryStream memoryStream = new MemoryStream();
            ICryptoTransform encryptor = aesAlg.CreateEncryptor();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            // Characters outside ASCII become '?' and do not round-trip.
            byte[] inputBytes = Encoding.ASCII.GetBytes(PlainText);
            cryptoStream.Write(inputBytes, 0, inputBytes.Length);
            cryptoStream.FlushFinalBlock(); //THIS GETS ALL THE STREAM PIECES STORED in memorystream
            byte[] encyryptedBytes = memoryStream.ToArray();//GET TOTAL BYTE ARRAY
            memoryStream.Close();
            cryptoStream.Close();
            // Output layout is marker 171, IV length, IV, marker 187, ciphertext, all
            // Base64-encoded. With a 16-byte IV and 5 ASCII bytes padded to one 16-byte block,
            // that is 1+1+16+1+16 = 35 bytes, or 48 Base64 characters.
            byte[] returnBytes = new byte[3 + aesAlg.IV.Length + encyryptedBytes.Length];
            returnBytes[0] = 171;
            returnBytes[1] = (byte)(aesAlg.IV.Length);
            Array.Copy(aesAlg.IV, 0, returnBytes, 2, aesAlg.IV.Length);
            returnBytes[aesAlg.IV.Length + 2] = 187;
            Array.Copy(encyryptedBytes, 0, returnBytes, aesAlg.IV.Length + 3, encyryptedBytes.Length);
            return (Convert.ToBase64String(returnBytes, 0, returnBytes.Length));
        }


        /// <summary>
        /// ENCRYPT STRING UTILIZING AES 256 BIT WITH 128 BIT BLOCK SIZE. IF NO KEY IS SET ON THE INSTANCE USES DEFUALT
        /// </summary>
        /// <param name="PlainText"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string Encrypt(string PlainText, string Key = null)
        {
            // The default key is written into the instance, so later calls keep using it.
            if(this.Key==null)
            {
                this.Key = Cipher.defaultKey;
            }
            return Cipher.EncryptString(PlainText, this.Key);
        }

        /// <summary>
        /// DECRYPT STRING UTILIZING AES 256 BIT WITH 128 BIT BLOCK SIZE. IF NO KEY IS SET ON THE INSTANCE USES DEFUALT
        /// </summary>
        /// <param name="cipherText"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string Decrypt(string cipherText, string Key = null)
        {
            if (this.Key == null)
            {
                this.Key = Cipher.defaultKey;
            }
            return Cipher.DecryptString(cipherText, this.Key);
        }

        public static string DecryptString(string cipherText, string Key = null)
        {
            if (Key == null)
            {
                Key = Cipher.defaultKey;
            }
            try 
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                byte[] ivBytes = null;
                // Input without both markers in place is returned unchanged, so a caller cannot
                // tell plain text passed through from a failed decryption.
                if (cipherBytes[0] == 171)
                {
                    int ivSize = cipherBytes[1];
                    // An IV length byte pointing past the end throws here, and the outer catch
                    // returns the input as given.
                    if(cipherBytes[ivSize+2]==187)
                    {
                        ivBytes = new byte[ivSize];
                        Array.Copy(cipherBytes, 2, ivBytes, 0, ivBytes.Length);
                    }
                }
                if(ivBytes==null)
                {
                    return cipherText;
                }
                // Ciphertext length is the total minus the IV and the three framing bytes.
                byte[] encryptedBytes = new byte[cipherBytes.Length - ivBytes.Length - 3];
                Array.Copy(cipherBytes, ivBytes.Length + 3, encryptedBytes, 0, encryptedBytes.Length);
                cipherBytes = encryptedBytes;

                Aes aesAlg = Aes.Create();
                aesAlg.Mode = CipherMode.CBC;
                byte[] keyHash = SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(Key));
                byte[] key32bits = new byte[32];
                Array.Copy(keyHash, 0, key32bits, 0, 32);
                aesAlg.Key = key32bits; 
                aesAlg.IV = ivBytes;
                MemoryStream memoryStream = new MemoryStream();
                ICryptoTransform decryptor = aesAlg.CreateDecryptor();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write);
                String inputString = String.Empty;
                try
                {
                    cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                    // A wrong key or damaged data usually fails on the padding check here, which
                    // ends in the catch below.
                    cryptoStream.FlushFinalBlock(); //THIS GETS ALL THE STREAM PIECES STORED in memorystream
                    byte[] decryptedBytes = memoryStream.ToArray();//GET TOTAL BYTE ARRAY
                    inputString = Encoding.ASCII.GetString(decryptedBytes, 0, decryptedBytes.Length);
                }
                finally
                {
                    memoryStream.Close();
                    cryptoStream.Close();
                }
                return inputString;
            }
            catch
            {
            }
            //REACHED ONLY IF DECRYPTION FAILED
            return cipherText;
        }
    } //EOF CLASS

} //EOF NAMESPACE cipher
