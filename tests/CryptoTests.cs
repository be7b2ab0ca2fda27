/*
 * Checks the CryptoPrefs helpers against values the test works out for itself: the magic numbers
 * taken from the device id, install-date and trash keys that must come back from PlayerPrefs, and
 * an AES round trip. Tests that start with Init get empty prefs, an initialised CryptoPrefs and
 * newly generated trash. The assembly attribute runs tests one at a time because they all share
 * static game state and PlayerPrefs.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using Utilities.Encryption;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CryptoTests
{
    /// <summary>
    /// Init runs only once per process, since IsInitialized stays set, but each test still wipes
    /// the prefs and gets new trash.
    /// </summary>
    static void Init()
    {
        PlayerPrefs.DeleteAll();
        if (!CryptoPrefs.IsInitialized)
            CryptoPrefs.Init();
        CryptoPrefs.GenerateTrash();
    }

    [Fact]
    public void MagicComesFromTheNonzeroDigitsOfTheDeviceId()
    {
        Init();
        string id = SystemInfo.deviceUniqueIdentifier + SystemInfo.graphicsDeviceVendorID;
        // Only the digits 1 to 9 count, so zeros and letters are dropped.
        var digits = id.Where(c => c >= '1' && c <= '9').Select(c => c - '0').ToList();
        int mean = digits.Sum() / digits.Count;
        // Example: the digits 1,2,3 give a mean of 6/3 = 2; there are 3 digits, which is more than
        // 2, so last = digits[2] = 3, Magic = 32 and MagicInv = 23.
        int last = digits.Count > mean ? digits[mean] : digits.Last();

        Assert.Equal(string.Concat(digits), CryptoPrefs.MagicLine);
        Assert.Equal(last * 10 + mean, CryptoPrefs.Magic);
        Assert.Equal(mean * 10 + last, CryptoPrefs.MagicInv);
    }

    [Fact]
    public void DateKeysAndValidKeysSurviveTheirRoundTrips()
    {
        Init();
        Assert.True(CryptoPrefs.IsTrashGenerated());

        CryptoPrefs.GenerateDateKey();
        string key = CryptoPrefs.InstallDateKey, date = CryptoPrefs.InstallDate;
        Assert.True(CryptoPrefs.IsDateKeyGenerated());
        // Clearing both properties before LoadDateKeys shows that the values are read back from
        // storage and were not just left in the fields.
        CryptoPrefs.InstallDateKey = CryptoPrefs.InstallDate = null;
        CryptoPrefs.LoadDateKeys();
        Assert.Equal(key, CryptoPrefs.InstallDateKey);
        Assert.Equal(date, CryptoPrefs.InstallDate);
        CryptoPrefs.TestInstallDate();
        Assert.Contains("install is earlier", Engine.Log);

        // GetValidKey must give the same key each time for one name and a different key for
        // another name.
        string episode2 = CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine);
        Assert.Equal(episode2, CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine));
        Assert.NotEqual(episode2, CryptoPrefs.GetValidKey("Episode3", CryptoPrefs.MagicLine));
    }

    [Fact]
    public void TrashKeysLoadedInALaterRunGiveTheSamePurchaseKeys()
    {
        Init();
        string episode2 = CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine);
        // Clearing the private static _trash list and reloading it copies a later run that has
        // only the saved trash keys to work from.
        var trash = (System.Collections.Generic.List<string>)typeof(CryptoPrefs)
            .GetField("_trash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        trash.Clear();
        CryptoPrefs.LoadTrashKeys();
        Assert.Equal(episode2, CryptoPrefs.GetValidKey("Episode2", CryptoPrefs.MagicLine));
    }

    [Fact]
    public void AesRoundTripNeedsTheSamePassword()
    {
        string code = AESEncryption.Encrypt("Hello world", "pass", "salt", "SHA1", 16, "IV_PLACEHOLDER16", 256);
        Assert.NotEqual("Hello world", code);
        Assert.Equal("Hello world", AESEncryption.Decrypt(code, "pass", "salt", "SHA1", 16, "IV_PLACEHOLDER16", 256));
        // An empty plaintext encrypts to an empty string, and decrypting with a different password
        // must throw.
        Assert.Equal(string.Empty, AESEncryption.Encrypt("", "pass", "salt", "SHA1", 16, "IV_PLACEHOLDER16", 256));
        Assert.ThrowsAny<CryptographicException>(() => AESEncryption.Decrypt(code, "other", "salt", "SHA1", 16, "IV_PLACEHOLDER16", 256));
    }
}
