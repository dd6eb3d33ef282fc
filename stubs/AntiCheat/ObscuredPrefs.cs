// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: ints and strings kept in PlayerPrefs under an encoded key, XOR-ed and base64-encoded.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private const string CryptoKey = "CarsBattleObscuredPrefs";
        private const char IntTag = 'i';
        private const char StringTag = 's';

        public static void SetInt(string key, int value)
        {
            Write(key, IntTag, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue)
        {
            string text = Read(key, IntTag);
            int value;
            if (text != null && int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Write(key, StringTag, value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            string text = Read(key, StringTag);
            return text ?? defaultValue;
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        // The PlayerPrefs key: the key's bytes XOR-ed with the crypto key, as hex.
        private static string EncodeKey(string key)
        {
            byte[] bytes = Xor(Encoding.UTF8.GetBytes(key), CryptoKey);
            return Convert.ToHexString(bytes);
        }

        private static void Write(string key, char tag, string value)
        {
            byte[] bytes = Xor(Encoding.UTF8.GetBytes(tag + value), CryptoKey + key);
            PlayerPrefs.SetString(EncodeKey(key), Convert.ToBase64String(bytes));
        }

        // The stored text of that type, or null when missing, of another type or not decodable.
        private static string Read(string key, char tag)
        {
            string stored = PlayerPrefs.GetString(EncodeKey(key), string.Empty);
            if (string.IsNullOrEmpty(stored))
                return null;
            string text;
            try
            {
                text = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored), CryptoKey + key));
            }
            catch (FormatException)
            {
                return null;
            }
            if (text.Length == 0 || text[0] != tag)
                return null;
            return text.Substring(1);
        }

        private static byte[] Xor(byte[] bytes, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            byte[] result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                result[i] = (byte)(bytes[i] ^ keyBytes[i % keyBytes.Length]);
            return result;
        }
    }
}
