/*
 * Wraps Unity's PlayerPrefs so that every value is stored as a string, AES-encrypted once
 * useRijndael(true) has been called. Numbers and bools pass through SetString and GetString as
 * invariant-culture text, so a stored value reads back the same whatever the device locale.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CPlayerPrefs
{
    static bool rijndael;
    /// <summary>
    /// A SHA-256 hash gives 32 bytes, so the cipher runs as AES-256 with the same key on every
    /// install.
    /// </summary>
    static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("ZKWCryptoPlayerPrefs.key"));

    public static void useRijndael(bool use) { rijndael = use; }

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, rijndael ? Encrypt(value ?? string.Empty) : value ?? string.Empty);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        // A missing key returns the default without decrypting; the typed getters pass null here
        // so that their own default applies.
        if (!PlayerPrefs.HasKey(key)) return defaultValue;
        string raw = PlayerPrefs.GetString(key, defaultValue);
        if (!rijndael) return raw;
        // A value that fails to decrypt, such as one written while encryption was off, is returned
        // as stored.
        try { return Decrypt(raw); } catch (Exception) { return raw; }
    }

    public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
    public static int GetInt(string key, int defaultValue = 0)
    {
        return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
    }

    /// <summary>
    /// The round-trip "R" format keeps every digit, so the float read back equals the one written.
    /// </summary>
    public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
    }

    public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }
    /// <summary>
    /// Stored as 1 or 0, and any nonzero integer reads as true.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue = false) { return GetInt(key, defaultValue ? 1 : 0) != 0; }

    static string Encrypt(string plain)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = KEY;
            // Each write gets a fresh random IV, kept as the first 16 bytes of the Base64 output,
            // so the same value encrypts differently each time.
            byte[] iv = RandomNumberGenerator.GetBytes(16);
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv);
            byte[] all = new byte[16 + data.Length];
            iv.CopyTo(all, 0);
            data.CopyTo(all, 16);
            return Convert.ToBase64String(all);
        }
    }

    static string Decrypt(string cipher)
    {
        byte[] all = Convert.FromBase64String(cipher);
        using (Aes aes = Aes.Create())
        {
            aes.Key = KEY;
            return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
        }
    }
}
