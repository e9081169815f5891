using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The encoding of saved values: TripleDES over the UTF-8 text, written as Base64. With useHashing
/// the key is the MD5 of the key text.
/// </summary>
public static class Hashing
{
    private const string Key = "XrayScannerSavedValues24";

    public static string Encrypt(string text, bool useHashing)
    {
        using (TripleDES des = Create(useHashing))
        {
            return Convert.ToBase64String(des.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
        }
    }

    public static string Decrypt(string cipher, bool useHashing)
    {
        using (TripleDES des = Create(useHashing))
        {
            return Encoding.UTF8.GetString(des.DecryptEcb(Convert.FromBase64String(cipher), PaddingMode.PKCS7));
        }
    }

    private static TripleDES Create(bool useHashing)
    {
        TripleDES des = TripleDES.Create();
        byte[] key = useHashing ? MD5.HashData(Encoding.UTF8.GetBytes(Key)) : Encoding.UTF8.GetBytes(Key);
        // The 16 bytes of a hash are two keys; the first is used again as the third.
        des.Key = key.Length == 16 ? key.Concat(key.Take(8)).ToArray() : key;
        return des;
    }
}
