using System;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace BIMExport.Encryption
{
    /// <summary>
    /// Writes the export stream as a header followed by AES-CBC ciphertext. The AES key and IV are
    /// fresh per call, and the AES key is wrapped with the RSA key from the embedded certificate,
    /// so only the private key holder can read the file.
    /// </summary>
    public class StreamEncryption
    {
        /// <summary>
        /// Written as the first four bytes of every file so a reader can recognise the format
        /// before parsing the rest of the header.
        /// </summary>
        private UInt32 m_encryptionHeaderMagicNumber;

        public StreamEncryption(UInt32 encryptionHeaderMagicNumber)
        {
            m_encryptionHeaderMagicNumber = encryptionHeaderMagicNumber;
        }

        /// <summary>
        /// The embedded public key certificate
        /// binary representation of a .crt file
        /// </summary>
        private readonly byte[] m_embeddedPublicKey = { 0x00 };

        /// <summary>
        /// A new certificate and RSA object are built on every call. The certificate must contain
        /// an RSA key, or the wrap step has no key to use.
        /// </summary>
        private RSA getLORVILORPublicKey()
        {
            X509Certificate2 certificate = new X509Certificate2(m_embeddedPublicKey);
            RSA rsaPublicKey = certificate.GetRSAPublicKey();
            return rsaPublicKey;
        }

        public void encryptStreamToFile(
            MemoryStream unencryptedStream,
            string encryptedFilePath)
        {
            try
            {
                using (Aes aesAlgorithm = Aes.Create())
                {
                    // explicitly set these to ensure they are the ones below
                    aesAlgorithm.KeySize = 256;
                    aesAlgorithm.Mode = CipherMode.CBC;

                    using (ICryptoTransform aesEncryptor = aesAlgorithm.CreateEncryptor())
                    {

                        // PKCS#1 v1.5 key exchange. The wrapped key's length equals the RSA
                        // modulus size in bytes, for example 256 bytes for a 2048-bit key, which
                        // is why that length is written to the header.
                        byte[] encryptedAesKey = new RSAPKCS1KeyExchangeFormatter(getLORVILORPublicKey()).CreateKeyExchange(aesAlgorithm.Key, aesAlgorithm.GetType());

                        // prepare header
                        // first 4 bytes is the magic number for the format
                        // next 4 bytes is the length of the encrypted key
                        // next 4 bytes is the length of the AES IV
                        // following bytes:
                        //   the encrypted key
                        //   the AES IV

                        byte[] encryptedKeyLengthBytes = new byte[4];
                        byte[] ivLengthBytes = new byte[4];
                        Int32 encryptedKeyLength = encryptedAesKey.Length;
                        // BitConverter uses the machine's byte order, little-endian on the usual
                        // Windows targets, so a reader must decode the three header integers in
                        // the same order.
                        encryptedKeyLengthBytes = BitConverter.GetBytes(encryptedKeyLength);
                        // AES uses a 128-bit block, so the IV is 16 bytes. With a 256-byte wrapped
                        // key the ciphertext begins at offset 12 + 256 + 16 = 284.
                        Int32 ivLength = aesAlgorithm.IV.Length;
                        ivLengthBytes = BitConverter.GetBytes(ivLength);

                        // FileMode.Create overwrites any existing file at this path.
                        using (FileStream encryptedStream = new FileStream(encryptedFilePath, FileMode.Create))
                        {
                            // first 4 bytes
                            byte[] magicNumBytes = BitConverter.GetBytes(m_encryptionHeaderMagicNumber);
                            // The header is written straight to the file stream, ahead of the
                            // CryptoStream, so it stays in plain text.
                            encryptedStream.Write(magicNumBytes, 0, 4);
                            // next 4 bytes
                            encryptedStream.Write(encryptedKeyLengthBytes, 0, 4);
                            // next 4 bytes
                            encryptedStream.Write(ivLengthBytes, 0, 4);
                            // next bytes (length from encryptedKeyLength)
                            encryptedStream.Write(encryptedAesKey, 0, encryptedKeyLength);
                            // next (ivLength) number of bytes
                            encryptedStream.Write(aesAlgorithm.IV, 0, ivLength);

                            using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, aesEncryptor, CryptoStreamMode.Write))
                            {
                                // need the direct .NET call to encrypt the file rather than using our wrappers for use when this
                                // function is used within REVIT, since the memory manager is disabled with REVIT, thus causing errors
                                // when calling our custom StreamHelper.read(), write() and readAll() functions

                                Int32 readChunkSizeBytes = aesAlgorithm.BlockSize / 8;
                                // Reads one cipher block at a time, 128 / 8 = 16 bytes. The stream
                                // is read from its current Position, so a caller that just wrote
                                // to it must rewind it first, or nothing gets encrypted.
                                Byte[] encryptionByteBuffer = new Byte[readChunkSizeBytes];

                                int bytesRead = 0;
                                int totalBytesRead = 0;
                                do
                                {
                                    bytesRead = unencryptedStream.Read(encryptionByteBuffer, 0, readChunkSizeBytes);
                                    // The final Read returns 0, so this Write is a zero-length
                                    // no-op before the loop exits.
                                    cryptoStream.Write(encryptionByteBuffer, 0, bytesRead);
                                    totalBytesRead += bytesRead;
                                } while (bytesRead > 0);
                                // final block size <= readChunkSizeBytes
                                cryptoStream.FlushFinalBlock();
                                // FlushFinalBlock adds PKCS7 padding, so the ciphertext is always
                                // 1 to 16 bytes longer than the input, and an empty input still
                                // yields one 16-byte block.
                                cryptoStream.Close();
                            }
                            encryptedStream.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
