/*
 * Converts a string to Base64 AES ciphertext and back, with the key and IV both cut from the
 * single Base64 string defaultToken. EncryptAES writes the text through a CBC/PKCS7 encryptor into
 * memory and Base64-encodes the bytes. DecryptAES reverses each step, so it only reads output of
 * EncryptAES made with the same token. Any failure comes back as a CryptographicException wrapping
 * the original exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class Encrypt
{
    /// <summary>
    /// The first 44 characters are read as the Base64 key and the next 24 as the Base64 IV, so both
    /// methods throw if this is shorter than 68 characters. The key must decode to 32 bytes to fit
    /// KeySize 256.
    /// </summary>
    public static string defaultToken = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=AAAAAAAAAAAAAAAAAAAAAA==";

    public static string EncryptAES(string Message)
    {
        string Key = defaultToken.Substring(0, 44);
        string Vector = defaultToken.Substring(44, 24);

        byte[] Results;
        try
        {
            RijndaelManaged RDel = new RijndaelManaged();
            RDel.Padding = PaddingMode.PKCS7;
            RDel.Mode = CipherMode.CBC;
            RDel.KeySize = 256;
            RDel.Key = Convert.FromBase64String(Key);
            RDel.IV = Convert.FromBase64String(Vector);
            ICryptoTransform cTransform = RDel.CreateEncryptor(RDel.Key, RDel.IV);
            MemoryStream Msmem = new MemoryStream();
            CryptoStream Csencrypt = new CryptoStream(Msmem, cTransform, CryptoStreamMode.Write);
            StreamWriter swtWriter = new StreamWriter(Csencrypt);

            //before end must have Write commend first
            swtWriter.Write(Message);
            // Closing the writer also closes the CryptoStream, which emits the final PKCS7-padded
            // block; Msmem is only complete after that. Example: empty text pads to one 16-byte
            // block, which gives 24 Base64 characters.
            swtWriter.Close();
            Csencrypt.Close();
            RDel.Clear();


            //after write to encrypt stream then have byte to return
            Results = Msmem.ToArray();

            return Convert.ToBase64String(Results);
        }
        catch (Exception e)
        {
            throw new CryptographicException("Server Manager Error trying to encrypt : ", e);
        }
    }
    public static string DecryptAES(string Message)
    {
        string Key = defaultToken.Substring(0, 44);
        string Vector = defaultToken.Substring(44, 24);

        try
        {
            RijndaelManaged RDel = new RijndaelManaged();
            RDel.Padding = PaddingMode.PKCS7;
            RDel.Mode = CipherMode.CBC;
            RDel.KeySize = 256;
            RDel.Key = Convert.FromBase64String(Key);
            RDel.IV = Convert.FromBase64String(Vector);
            ICryptoTransform cTransform = RDel.CreateDecryptor(RDel.Key, RDel.IV);

            // Malformed Base64 here, or bad padding while reading with a different key, ends in
            // the catch below.
            MemoryStream Msmem = new MemoryStream(Convert.FromBase64String(Message));
            CryptoStream Csencrypt = new CryptoStream(Msmem, cTransform, CryptoStreamMode.Read);
            StreamReader swtWriter = new StreamReader(Csencrypt);

            Message = swtWriter.ReadToEnd();
            swtWriter.Close();
            Csencrypt.Close();
            Msmem.Close();
            RDel.Clear();


            return Message;
        }
        catch (Exception e)
        {
            throw new CryptographicException("Server Manager Error trying to decrypt : ", e);
        }
    }

}
