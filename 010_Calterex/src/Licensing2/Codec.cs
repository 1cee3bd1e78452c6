/*
 * Encrypts and decrypts byte data and files with Rijndael in CBC mode, using key and IV strings
 * that the constructor loads through ResourceLoader.ModuleLoader.DecryptConfigString. The four
 * instance fields form two pairs: the default pair uses PrimaryKey as the key and SecondaryKey as
 * the IV, and the alternate pair uses PrimaryIv and SecondaryIv. Each method's alternate flag
 * chooses between the pairs. File methods read a whole file into memory, wrap it in a MemoryStream
 * and hand it to EncryptStream or DecryptStream. Encryption failures are reported through
 * ShowMessage and returned as a one-byte array rather than thrown.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Licensing2
{
  sealed partial class Codec
  {
    /// <summary>
    /// Together with SecondaryKey this forms the default pair: its characters become the cipher key
    /// and SecondaryKey's characters become the IV.
    /// </summary>
    object PrimaryKey;
    /// <summary>
    /// Used as the cipher key of the alternate pair, with SecondaryIv supplying that pair's IV.
    /// </summary>
    object PrimaryIv;
    object SecondaryKey;
    object SecondaryIv;
    static object ValueCache1;
    static bool IsValueCache1Ready;
    static object ValueCache2;
    static bool IsValueCache2Ready;
    static object ValueCache3;
    static bool IsValueCache3Ready;
    static object ValueCache4;
    static bool IsValueCache4Ready;
    static object ValueCache5;
    static bool IsValueCache5Ready;
    static object ValueCache6;
    static bool IsValueCache6Ready;
    static object ValueCache7;
    static bool IsValueCache7Ready;
    static object ValueCache8;
    static bool IsValueCache8Ready;
    static object ValueCache9;
    static bool IsValueCache9Ready;
    static object ValueCache10;
    static bool IsValueCache10Ready;
    static object ValueCache11;
    static bool IsValueCache11Ready;
    static object ValueCache12;
    static bool IsValueCache12Ready;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void InitializeDefaults()
    {
      // Fetches configured string 27592 and appends string 27644 only when the first is exactly 12
      // characters long.
      string value = ResourceLoader.ModuleLoader.DecryptConfigString(27592);
      if (GetLength(value) == 12)
      {
        value = (string)ConcatStrings(value, ResourceLoader.ModuleLoader.DecryptConfigString(27644));
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Codec()
    {
      // The fields are set to empty strings before hg(this) runs, so they are not null while it
      // holds the instance. The loads below then overwrite them.
      InvokeHelper();
      PrimaryKey = "";
      PrimaryIv = "";
      SecondaryKey = "";
      SecondaryIv = "";
      hg(this);
      // Each of these strings is later turned into bytes at one byte per character. Key lengths
      // must therefore be valid Rijndael key sizes (16, 24 or 32), and IV lengths must match the
      // 16-byte block, or encryption falls into the error path.
      PrimaryKey = ResourceLoader.ModuleLoader.DecryptConfigString(27650);
      SecondaryKey = ResourceLoader.ModuleLoader.DecryptConfigString(27718);
      PrimaryIv = ResourceLoader.ModuleLoader.DecryptConfigString(27754);
      SecondaryIv = ResourceLoader.ModuleLoader.DecryptConfigString(27822);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] ReadEncryptedFile(string path, bool alternate)
    {
      // The file's bytes are encrypted, not decrypted: the whole file is read into a buffer sized
      // to the stream length, copied into a MemoryStream and passed to EncryptStream with the
      // caller's flag.
      FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
      byte[] buffer = new byte[GetStreamLength(file)];
      ReadStream(file, buffer, 0, buffer.Length);
      MemoryStream data = new MemoryStream();
      WriteBytes(data, buffer, 0, buffer.Length);
      CloseStream(file);
      return EncryptStream(data, alternate);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void EncryptFile(string text, string path)
    {
      // The text is encoded with GetUnicodeEncoding and encrypted with the alternate pair.
      // DecryptFileToString uses the same encoding and the same true flag to read it back.
      byte[] bytes = (byte[])EncodeText(GetUnicodeEncoding(), text);
      MemoryStream data = new MemoryStream();
      WriteBytes(data, bytes, 0, bytes.Length);
      byte[] encrypted = EncryptStream(data, true);
      // Missing parent folders are created first. FileMode.Create then truncates any existing file
      // at path.
      CreateDirectoryPath(GetDirectoryPath(path));
      FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
      WriteBytes(file, encrypted, 0, encrypted.Length);
      CloseStream(file);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string DecryptFileToString(string path)
    {
      FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
      byte[] buffer = new byte[GetStreamLength(file)];
      ReadStream(file, buffer, 0, buffer.Length);
      CloseStream(file);
      MemoryStream data = new MemoryStream();
      WriteBytes(data, buffer, 0, buffer.Length);
      // true selects the same pair that EncryptFile writes with.
      byte[] decrypted = DecryptStream(data, true);
      return (string)DecodeBytes(GetUnicodeEncoding(), decrypted, 0, decrypted.Length);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] DecryptFileBytes(string path, byte[] key)
    {
      FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
      byte[] buffer = new byte[GetStreamLength(file)];
      ReadStream(file, buffer, 0, buffer.Length);
      CloseStream(file);
      // No cipher runs here; the raw file bytes and the caller's key go straight to
      // TransformBytes.
      return TransformBytes(buffer, key);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] EncryptStream(MemoryStream input, bool alternate)
    {
      // stage is put into the error message to locate a failure.
      int stage = 0;
      try
      {
        string keyText = (string)PrimaryKey;
        string ivText = (string)SecondaryKey;
        if (alternate)
        {
          keyText = (string)PrimaryIv;
          ivText = (string)SecondaryIv;
        }
        // Each character becomes one byte through CharToByte. A 32-character key string gives a
        // 256-bit key, and a 16-character IV string gives the 16-byte IV that the default 128-bit
        // block needs.
        byte[] key = new byte[GetLength(keyText)];
        for (int i = 0; i < GetLength(keyText); i++)
        {
          key[i] = CharToByte(GetCharAt(keyText, i));
        }
        byte[] iv = new byte[GetLength(ivText)];
        for (int i = 0; i < GetLength(ivText); i++)
        {
          iv[i] = CharToByte(GetCharAt(ivText, i));
        }
        // RijndaelManaged keeps its default PKCS7 padding, so output fills whole 16-byte blocks: a
        // 20-byte input encrypts to 32 bytes, and a 16-byte input also becomes 32 because a full
        // padding block is added.
        RijndaelManaged rijndael = new RijndaelManaged();
        SetCipherMode(rijndael, CipherMode.CBC);
        ICryptoTransform transform = (ICryptoTransform)CreateEncryptor2(rijndael, key, iv);
        MemoryStream output = new MemoryStream();
        CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
        byte[] source = (byte[])ToByteArray(input);
        WriteBytes(crypto, source, 0, source.Length);
        // The output is read only after FlushCryptoStream, because CryptoStream holds back the
        // last partial block and an earlier read would return short ciphertext.
        FlushCryptoStream(crypto);
        byte[] result = (byte[])ToByteArray(output);
        CloseStream(output);
        CloseStream(crypto);
        return result;
      }
      catch (Exception ex)
      {
        try
        {
          // The failure is shown with the stage and the exception text. If showing it also fails,
          // that error is swallowed so the method still returns.
          ShowMessage(ConcatFour(ResourceLoader.ModuleLoader.DecryptConfigString(27858), stage.ToString(), ResourceLoader.ModuleLoader.DecryptConfigString(27896), ex.ToString()));
        }
        catch
        {
        }
        // A one-byte array marks failure. A real CBC result here is a multiple of 16 bytes and at
        // least 16 long, so callers can tell the two apart by length.
        return new byte[1];
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] EncryptBytesWithKeyIv(byte[] data, byte[] ivBytes, byte[] keyBytes)
    {
      int stage = 0;
      try
      {
        RijndaelManaged rijndael = new RijndaelManaged();
        SetCipherMode(rijndael, CipherMode.CBC);
        // The parameter order puts the IV before the key, and the two are swapped back for
        // CreateEncryptor2, so callers must pass them in this order. Their lengths follow the same
        // size rules as the stored pairs.
        ICryptoTransform transform = (ICryptoTransform)CreateEncryptor2(rijndael, keyBytes, ivBytes);
        MemoryStream output = new MemoryStream();
        CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
        WriteBytes(crypto, data, 0, data.Length);
        FlushCryptoStream(crypto);
        byte[] result = (byte[])ToByteArray(output);
        CloseStream(output);
        CloseStream(crypto);
        return result;
      }
      catch (Exception ex)
      {
        try
        {
          ShowMessage(ConcatFour(ResourceLoader.ModuleLoader.DecryptConfigString(27902), stage.ToString(), ResourceLoader.ModuleLoader.DecryptConfigString(27940), ex.ToString()));
        }
        catch
        {
        }
        // The same one-byte failure marker as EncryptStream.
        return new byte[1];
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] EncryptBytesWithKey(byte[] data, bool alternate)
    {
      int stage = 0;
      try
      {
        // Key and IV are chosen exactly as in EncryptStream, but the plaintext comes straight from
        // the array and no key is taken from the caller.
        string keyText = (string)PrimaryKey;
        string ivText = (string)SecondaryKey;
        if (alternate)
        {
          keyText = (string)PrimaryIv;
          ivText = (string)SecondaryIv;
        }
        byte[] key = new byte[GetLength(keyText)];
        for (int i = 0; i < GetLength(keyText); i++)
        {
          key[i] = CharToByte(GetCharAt(keyText, i));
        }
        byte[] iv = new byte[GetLength(ivText)];
        for (int i = 0; i < GetLength(ivText); i++)
        {
          iv[i] = CharToByte(GetCharAt(ivText, i));
        }
        RijndaelManaged rijndael = new RijndaelManaged();
        SetCipherMode(rijndael, CipherMode.CBC);
        ICryptoTransform transform = (ICryptoTransform)CreateEncryptor2(rijndael, key, iv);
        MemoryStream output = new MemoryStream();
        CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
        WriteBytes(crypto, data, 0, data.Length);
        FlushCryptoStream(crypto);
        byte[] result = (byte[])ToByteArray(output);
        CloseStream(output);
        CloseStream(crypto);
        return result;
      }
      catch (Exception ex)
      {
        try
        {
          ShowMessage(ConcatFour(ResourceLoader.ModuleLoader.DecryptConfigString(27946), stage.ToString(), ResourceLoader.ModuleLoader.DecryptConfigString(27984), ex.ToString()));
        }
        catch
        {
        }
        return new byte[1];
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public byte[] EncryptStreamWithKey(MemoryStream input, byte[] key, bool alternate)
    {
      int stage = 0;
      try
      {
        // Only the IV comes from the stored strings here: SecondaryKey by default and SecondaryIv
        // when alternate is set. The key is the caller's, so its length alone sets the key size.
        string ivText = (string)SecondaryKey;
        if (alternate)
        {
          ivText = (string)SecondaryIv;
        }
        byte[] iv = new byte[GetLength(ivText)];
        for (int i = 0; i < GetLength(ivText); i++)
        {
          iv[i] = CharToByte(GetCharAt(ivText, i));
        }
        RijndaelManaged rijndael = new RijndaelManaged();
        SetCipherMode(rijndael, CipherMode.CBC);
        ICryptoTransform transform = (ICryptoTransform)CreateEncryptor2(rijndael, key, iv);
        MemoryStream output = new MemoryStream();
        CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
        // The plaintext is taken from input through ToByteArray before it is written into the
        // crypto stream.
        byte[] source = (byte[])ToByteArray(input);
        WriteBytes(crypto, source, 0, source.Length);
        FlushCryptoStream(crypto);
        byte[] result = (byte[])ToByteArray(output);
        CloseStream(output);
        CloseStream(crypto);
        return result;
      }
      catch (Exception ex)
      {
        try
        {
          ShowMessage(ConcatFour(ResourceLoader.ModuleLoader.DecryptConfigString(27990), stage.ToString(), ResourceLoader.ModuleLoader.DecryptConfigString(28028), ex.ToString()));
        }
        catch
        {
        }
        // Failure again yields a single byte rather than an exception.
        return new byte[1];
      }
    }
  }
}
