/*
 * String helpers that come in matching pairs, where each method reads the output format of its
 * partner. They cover DES encryption with Base64 output, a position-based character shift, GZip
 * compression to Base64 and base-62 conversion of integers, plus a one-way MD5 hex digest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class CryptographyUtils
  {
    public static string Decrypt(string value, string saltKey)
    {
      // Only the first 8 characters of saltKey are used, so it must have at least 8. DES needs an
      // 8-byte key, so each of those characters must encode to a single UTF-8 byte. Encrypt
      // derives the same key and IV, which is what lets this method reverse it.
      byte[] key = System.Text.Encoding.UTF8.GetBytes(saltKey.Substring(0, 8));
      byte[] iv = { 10, 20, 30, 40, 50, 60, 70, 80 };
      byte[] buffer;
      DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
      using (provider)
      {
        buffer = Convert.FromBase64String(value);
        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (CryptoStream stream = new CryptoStream(memoryStream, provider.CreateDecryptor(key, iv), CryptoStreamMode.Write))
          {
            stream.Write(buffer, 0, buffer.Length);
            stream.FlushFinalBlock();
          }
          return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
        }
      }
    }

    public static string Encrypt(string value, string saltKey)
    {
      byte[] key = System.Text.Encoding.UTF8.GetBytes(saltKey.Substring(0, 8));
      byte[] iv = { 10, 20, 30, 40, 50, 60, 70, 80 };
      byte[] buffer;
      DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
      using (provider)
      {
        buffer = System.Text.Encoding.UTF8.GetBytes(value);
        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (CryptoStream stream = new CryptoStream(memoryStream, provider.CreateEncryptor(key, iv), CryptoStreamMode.Write))
          {
            stream.Write(buffer, 0, buffer.Length);
            stream.FlushFinalBlock();
          }
          // With the provider's default padding, a 3-byte input fills one 8-byte block, which
          // Base64 writes as 12 characters.
          return Convert.ToBase64String(memoryStream.ToArray());
        }
      }
    }

    public static string MD5Hash(string value)
    {
      StringBuilder sb = new StringBuilder();
      using (MD5 md5 = new MD5CryptoServiceProvider())
      {
        byte[] hashedBytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value));
        foreach (byte x in hashedBytes)
        {
          // "x2" writes each byte as two lower-case hex digits, so the 16-byte digest becomes 32
          // characters; byte 10 gives "0a".
          sb.Append(x.ToString("x2"));
        }
      }

      return sb.ToString();
    }

    public static string EncryptCaesar(string plain)
    {
      string cipher = "";
      char[] temp = plain.ToCharArray();
      for (int count = 0; count < temp.Length; count++)
      {
        // Each character is shifted up by four times its index, so "abc" becomes "afk" ('a'+0,
        // 'b'+4, 'c'+8). Convert.ToChar throws OverflowException when the result passes 65535.
        int newInt = Convert.ToInt32(temp[count]) + (count * 4);
        string item = Convert.ToChar(newInt).ToString();
        cipher += item;
      }
      return cipher;
    }

    public static string DecryptCaesar(string cipher)
    {
      String plain = "";
      char[] temp = cipher.ToCharArray();
      for (int count = 0; count < temp.Length; count++)
      {
        // Subtracts the same index-based shift; a result below zero makes Convert.ToChar throw.
        int newInt = Convert.ToInt32(temp[count]) - (count * 4);
        string item = Convert.ToChar(newInt).ToString();
        plain += item;
      }
      return plain;
    }

    public static string Zip(string str)
    {
      byte[] buffer = System.Text.Encoding.UTF8.GetBytes(str);
      using (var msi = new MemoryStream(buffer))
      using (var mso = new MemoryStream())
      {
        // The GZip stream is closed before ToArray so that its final block reaches mso;
        // MemoryStream.ToArray still works after that close disposes mso.
        using (var gs = new System.IO.Compression.GZipStream(mso, System.IO.Compression.CompressionMode.Compress))
        {
          CopyTo(msi, gs);
        }

        return Convert.ToBase64String(mso.ToArray());
      }
    }

    public static string Unzip(string cipher)
    {
      byte[] buffer = Convert.FromBase64String(cipher);
      using (var msi = new MemoryStream(buffer))
      using (var mso = new MemoryStream())
      {
        using (var gs = new System.IO.Compression.GZipStream(msi, System.IO.Compression.CompressionMode.Decompress))
        {
          CopyTo(gs, mso);
        }
        return System.Text.Encoding.UTF8.GetString(mso.ToArray());
      }
    }

    public static void CopyTo(Stream src, Stream dest)
    {
      byte[] bytes = new byte[4096];

      int cnt;

      while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
      {
        dest.Write(bytes, 0, cnt);
      }
    }

    /// <summary>
    /// Digit alphabet for base 62: indexes 0-9 are digits, 10-35 lower-case letters and 36-61
    /// upper-case letters.
    /// </summary>
    private const string CHRS = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public static string CompressInt(long num)
    {
      string r = string.Empty;
      if (num < 0)
      {
        r += "-";
        num = Math.Abs(num);
      }
      int _base = CHRS.Length;
      int n = 0;
      // Counts the digits. For 100, 62^0 and 62^1 are at most 100 but 62^2 is not, so n ends at 2
      // and the top position is 1. Zero leaves n at 0, which is clamped to position 0 and writes
      // "0".
      while (num >= Math.Pow(_base, n))
        ++n;
      n = Math.Max(n - 1, 0);
      while (n >= 0)
      {
        long bn = (long)Math.Pow(_base, n);
        // Continuing 100: 100 / 62 = 1 writes '1' and leaves 38, which writes CHRS[38] = 'C',
        // giving "1C".
        int digit = (int)(num / bn);
        r += CHRS[digit].ToString();
        num -= bn * digit;
        --n;
      }
      return r;
    }

    public static long UncompressInt(string s)
    {
      long r = 0;
      int _base = CHRS.Length;
      int n = 0;
      char[] ss = s.ToCharArray();
      // Reads digits from the right and skips the sign, so "1C" gives 38 * 1 + 1 * 62 = 100. A
      // leading '-' negates the total; an empty string makes First() throw.
      foreach (char i in ss.Reverse().Where(x => x != '-'))
      {
        long bn = (long)Math.Pow(_base, n);
        int digit = CHRS.IndexOf(i);
        r += bn * digit;
        ++n;
      }
      if (ss.First() == '-')
        r *= -1;
      return r;
    }
  }
}
