/*
 * Packs one battle result into a tab-separated text record and puts the record's MD5 hex digest in
 * front of it. It then encrypts the whole with Rijndael under the static 32-byte key and returns
 * Base64 text. The output is the IV followed by the ciphertext, so a reader takes the first block
 * as the IV before decrypting.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using UnityEngine;

namespace Samurai.Security
{
    public static class cPVPEncrypt
    {
        private static readonly byte[] key =
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

        private static readonly string spliter = "\t";
        private static readonly byte[] spliterBytes = System.Text.Encoding.UTF8.GetBytes(spliter);

        /// <summary>
        /// Fields go in a fixed order after a UTC timestamp in "u" format and the app version, and
        /// win becomes "0" or "1". An id or log that contains a tab would split into extra fields.
        /// </summary>
        public static string Encrypt(string id, int level, uint rank, uint samurai_id, int samurai_level, uint parts, bool win, int attack_deck, int defence_deck, int attack_power, int defence_power, string log)
        {
            var sb = string.Join(
                spliter,
                new[]
                {
                    System.DateTime.UtcNow.ToString("u"),
                    cRevision.AppVersion,
                    id,
                    level.ToString(),
                    rank.ToString(),
                    samurai_id.ToString(),
                    samurai_level.ToString(),
                    parts.ToString(),
                    (win == false) ? "0" : "1",
                    attack_deck.ToString(),
                    defence_deck.ToString(),
                    attack_power.ToString(),
                    defence_power.ToString(),
                    log
                }
            );

            byte[] data = Encoding.UTF8.GetBytes(sb);
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(data);
            var hashStr = BitConverter.ToString(hash).ToLower().Replace("-", string.Empty);

            // The plaintext is hashHex, tab, record, tab; with a 32-character digest the record
            // starts at offset 33.
            var hashData = Encoding.UTF8.GetBytes(hashStr);

            using (var rijndael = Rijndael.Create())
            {
                rijndael.Key = key;

                var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                using (var ms = new MemoryStream())
                {
                    // Rijndael.Create makes a fresh random IV, which is written unencrypted ahead
                    // of the ciphertext so each output carries its own IV.
                    ms.Write(rijndael.IV, 0, rijndael.IV.Length);
                    using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(hashData, 0, hashData.Length);
                        cs.Write(spliterBytes, 0, spliterBytes.Length);
                        cs.Write(data, 0, data.Length);
                        cs.Write(spliterBytes, 0, spliterBytes.Length);
                        // FlushFinalBlock pads and writes the last block before the buffer is
                        // read; without it the tail of the data would be missing.
                        cs.FlushFinalBlock();

                        // GetBuffer returns the whole internal array, which can be longer than the
                        // data, so only ms.Position bytes are encoded.
                        var buf = ms.GetBuffer();

                        return System.Convert.ToBase64String(buf, 0, (int)ms.Position);
                    }
                }
            }
        }
    }
}
