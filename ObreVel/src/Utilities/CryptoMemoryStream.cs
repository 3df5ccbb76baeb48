/*
 * Stream helpers: a chunked copy used across the program, plus encryption and decryption of whole
 * streams with the framework's default symmetric algorithm, keyed either from a password or from
 * an explicit key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace ObreVel.Utilities
{
    public static class CryptoMemoryStream
    {

        /// <summary>
        /// Copies from source's current position to its end in 4 KB chunks, then rewinds target if
        /// it can seek, so a filled MemoryStream is ready to read at once; source is not rewound.
        /// </summary>
        public static void CopyStream(Stream source, Stream target)
        {
            byte[] buffer = new byte[4*1024];
            int count=0;
            while( (count = source.Read(buffer,0,4*1024))>0)
                target.Write(buffer, 0, count);
            if (target.CanSeek)
                target.Position = 0;
        }

        /// <summary>
        /// The CryptoStream is flushed but not closed, so outStream stays open and positioned at
        /// its end. Returns false on any error.
        /// </summary>
        public static bool EncryptStream(Stream inStream, Stream outStream, string Password)
        {
            outStream.SetLength(0);

            byte[] bKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            // Key and IV are consecutive outputs of one derivation, so DecryptStream(string) with
            // the same password and salt array reproduces both. A 16-byte IV assumes a 128-bit
            // block.
            PasswordDeriveBytes PdB = new PasswordDeriveBytes(Password, bKey);

            SymmetricAlgorithm SA = SymmetricAlgorithm.Create();
            SA.Key = PdB.GetBytes(16);


            SA.IV = PdB.GetBytes(16);

            try
            {
                CryptoStream cryptoStream = new CryptoStream(outStream, SA.CreateEncryptor(), CryptoStreamMode.Write);
                CopyStream(inStream, cryptoStream);
                cryptoStream.FlushFinalBlock();

                return true;

            }
            catch
            {
            }

            return false;
        }

        public static bool DecryptStream(Stream inStream, Stream outStream, byte[] rijnKey, byte[] rijnIV)
        {
            outStream.SetLength(0);


            SymmetricAlgorithm SA = SymmetricAlgorithm.Create();
            try
            {

                CryptoStream cryptoStream = new CryptoStream(outStream, SA.CreateDecryptor(rijnKey, rijnIV), CryptoStreamMode.Write);
                // Reads from inStream's current position in one Read sized to its Length, so
                // inStream must support Length, and only the count actually read is decrypted. A
                // wrong key or bad padding surfaces at FlushFinalBlock and returns false.
                byte[] data = new byte[inStream.Length];
                int cnt = inStream.Read(data, 0, (int)inStream.Length);
                cryptoStream.Write(data, 0, cnt);
                cryptoStream.FlushFinalBlock();

                return true;
            }
            catch (Exception)
            {
            }


            return false;
        }

        /// <summary>
        /// Derives key and IV exactly as EncryptStream does, then decrypts as the key-and-IV
        /// overload does.
        /// </summary>
        public static bool DecryptStream(Stream inStream, Stream outStream, string Password)
        {
            outStream.SetLength(0);

            byte[] bKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            PasswordDeriveBytes PdB = new PasswordDeriveBytes(Password, bKey);

            SymmetricAlgorithm SA = SymmetricAlgorithm.Create();
            SA.Key = PdB.GetBytes(16);

            SA.IV = PdB.GetBytes(16);

            try
            {
                CryptoStream cryptoStream = new CryptoStream(outStream, SA.CreateDecryptor(), CryptoStreamMode.Write);
                byte[] data = new byte[inStream.Length];
                int cnt = inStream.Read(data, 0, (int)inStream.Length);
                cryptoStream.Write(data, 0, cnt);
                cryptoStream.FlushFinalBlock();

                return true;
            }
            catch (Exception)
            {
            }


            return false;
        }



    }
}
