/*
 * Keeps the symmetric key and the RSA object for license handling, and converts the key to and
 * from text. LoadKeyMaterial picks a parse path from the trimmed text and fills keyBytes,
 * currentLine, hasherInstance and isBinaryFormat. ToString, SaveKeyToFile and ExportKeyXml turn
 * that state back into "base64 key + separator + RSA XML". The static helpers wrap single library
 * calls. Most public members swallow exceptions and fall back to defaults such as empty arrays or
 * false.
 */
namespace Licensing2 {
  using ResourceLoader;
  using Bootstrap2;
  using Bootstrap.ResourceLoading;
  using System;
  using System.IO;
  using System.Security.Cryptography;
  using System.Runtime.CompilerServices;
  internal sealed partial class Codec {
    internal sealed partial class CipherContext {
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal void LoadKeyMaterial(string keyText) {
        // When UnlockPayload(572) returns true, the method returns at once and leaves every field
        // as it was.
        if (ModuleLoader.UnlockPayload(572)) {
          return;
        }
        // Two nested handlers are used. Parse errors go to the inner catch, which falls back to a
        // random key. Anything that throws after that point, including a null keyText failing in
        // TrimString, is swallowed by the outer catch.
        try {
          keyText = (string) TrimString(keyText);
          try {
            // An empty string after trimming means "no key given". A fresh random 32-byte key and
            // a new RSA object are made instead.
            if (StringEquals(keyText, string.Empty)) {
              RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
              keyBytes = new byte[32];
              FillRandomBytes(random, keyBytes);
              hasherInstance = new CustomRsa();
              isBinaryFormat = false;
            } else if (GetStringLength(keyText) == 32) {
              keyBytes = new byte[32];
              for (int index = 0; index < 32; index++) {
                ((byte[]) keyBytes)[index] = (byte) ((char[]) ToCharArray2(keyText))[index];
              }
            } else if (GetStringLength(keyText) == 96) {
              keyBytes = new byte[32];
              for (int index = 0; index < 32; index++) {
                ((byte[]) keyBytes)[index] = ToByte(SubstringOf(keyText, index * 3, 3));
              }
              isBinaryFormat = true;
            } else {
              // Any other length must be "base64key|rsaXml". Without a '|', parts[1] is out of
              // range, and bad base64 or bad XML throws. Each of these ends in the inner catch.
              isBinaryFormat = false;
              string text = keyText;
              char[] separators = new char[]{
                      '|'
                    };
              string[] parts = (string[]) SplitString(text, separators);
              keyBytes = FromBase64String(parts[0]);
              currentLine = parts[1];
              hasherInstance = new CustomRsa();
              LoadFromXml(Hasher(), currentLine);
              // When the stored XML is not the same length as the public-only export, it is taken
              // to hold more than the public key. currentLine is then replaced by the full private
              // export of the loaded object. Public-only input is kept exactly as given.
              if (GetStringLength(currentLine) != GetStringLength(ToXmlString2(Hasher(), false))) {
                currentLine = ToXmlString2(Hasher(), true);
              }
            }
          } catch {
            // Fallback after any parse failure: a random 32-byte key and a new RSA object that
            // tries to load whatever currentLine holds at this point. If that load throws, the
            // outer catch keeps the new key and object.
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            keyBytes = new byte[32];
            FillRandomBytes(random, keyBytes);
            hasherInstance = new CustomRsa();
            LoadFromXml(Hasher(), currentLine);
            isBinaryFormat = false;
          }
        } catch {
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal void SaveKeyToFile(string path) {
        try {
          // The StreamWriter is disposed in the finally block, so the file handle is released even
          // when the write throws. Open and write failures are ignored silently.
          StreamWriter writer = new StreamWriter(path);
          try {
            WriteText(writer, ConcatStrings(ToBase64String(keyBytes), ModuleLoader.DecryptConfigString(33282), currentLine));
          } finally {
            if (writer != null) {
              DisposeObject(writer);
            }
          }
        } catch {
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override string ToString() {
        // Uses the same layout that the final LoadKeyMaterial branch parses, a base64 key followed
        // by a separator from configuration and currentLine.
        return (string) ConcatStrings(ToBase64String(keyBytes), ModuleLoader.DecryptConfigString(33288), currentLine);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      public string ExportKeyXml() {
        try {
          // Unlike ToString, this exports the current RSA object's public parameters, not the
          // stored currentLine text. If that fails, only the base64 key is returned.
          return (string) ConcatStrings(ToBase64String(keyBytes), ModuleLoader.DecryptConfigString(33294), ToXmlString2(Hasher(), false));
        } catch {
          return (string) ToBase64String(keyBytes);
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public byte[] KeyBytes() {
        // Returns the field's own array, so a caller that changes it also changes this context's
        // key.
        return (byte[]) keyBytes;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetKeyBytes(byte[] value) {
        keyBytes = value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public bool IsBinaryFormat() {
        return isBinaryFormat;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetIsBinaryFormat(bool value) {
        isBinaryFormat = value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private static byte[] ReadFileBytes(object path) {
        try {
          byte[] buffer = null;
          // Read access is opened with FileShare.Read, so other readers are not blocked while the
          // whole file is loaded.
          FileStream stream = (FileStream) OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.Read);
          try {
            // The buffer is sized to the stream length and filled by a single Read call. The
            // stream is closed in the finally block.
            buffer = new byte[GetStreamLength(stream)];
            ReadStream(stream, buffer, 0, buffer.Length);
          } finally {
            CloseStream(stream);
          }
          return buffer;
        } catch {
          // Any failure, such as a missing file or denied access, gives an empty array instead of
          // an exception.
          return new byte[0];
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      public CipherContext(CustomRsa rsa) {
        InitializeHost();
        // Empty defaults are set before the null check, so keyBytes and currentLine are non-null
        // even when the checks below throw.
        keyBytes = new byte[0];
        currentLine = "";
        try {
          if (rsa == null) {
            // This exception is caught just below. A null rsa therefore leaves hasherInstance
            // unset, and Hasher() later creates one on demand.
            throw new ArgumentNullException(ModuleLoader.DecryptConfigString(33300));
          }
          SetHasher(rsa);
          isBinaryFormat = false;
        } catch {
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public CustomRsa Hasher() {
        try {
          // Lazy creation means callers such as LoadKeyMaterial and ExportKeyXml always get an
          // object unless construction itself throws. In that case null is returned.
          if (hasherInstance == null) {
            hasherInstance = new CustomRsa();
          }
        } catch {
        }
        return (CustomRsa) hasherInstance;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetHasher(CustomRsa value) {
        hasherInstance = value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static byte[] ComputeKeyHash(object rsa, object data) {
        try {
          // Signs the already computed hash in data with the hash algorithm named in
          // configuration. Any failure, including an unknown name that leaves the algorithm null,
          // yields an empty array.
          return (byte[]) ComputeWithHasher(rsa, data, CreateHashAlgorithm(ModuleLoader.DecryptConfigString(33310)));
        } catch {
          return new byte[0];
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool VerifyKeyHash(object rsa, object data, object signature) {
        try {
          // Checks signature against data with the algorithm named in configuration. Any exception
          // is reported as false, so a failed check and a failed call look the same to the caller.
          return VerifyWithHasher(rsa, data, CreateHashAlgorithm(ModuleLoader.DecryptConfigString(33320)), signature);
        } catch {
          return false;
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      static CipherContext() {
        // Runs once before the first use of the type, so the resource resolver is ready before any
        // instance or static helper runs.
        InitializeBootstrap();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void InitializeHost() {
        Bootstrapper.Initialize();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void FillRandomBytes(object generator, object buffer) {
        ((RandomNumberGenerator) generator).GetBytes((byte[]) buffer);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool AlwaysTrue() {
        return true;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool AlwaysFalse() {
        return false;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetBinaryReaderStream(object reader) {
        return ((BinaryReader) reader).BaseStream;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static long GetStreamLength(object stream) {
        return ((Stream) stream).Length;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ReadBytesFrom(object reader, int count) {
        return ((BinaryReader) reader).ReadBytes(count);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseReader(object reader) {
        ((BinaryReader) reader).Close();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseStream(object stream) {
        ((Stream) stream).Close();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ReadLine2(object reader) {
        return ((TextReader) reader).ReadLine();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object SplitString(object text, object separators) {
        return ((string) text).Split((char[]) separators);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object FromBase64String(object text) {
        return Convert.FromBase64String(((string) text));
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void LoadFromXml(object algorithm, object xml) {
        ((AsymmetricAlgorithm) algorithm).FromXmlString((string) xml);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetStringLength(object text) {
        return ((string) text).Length;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ToXmlString2(object algorithm, bool includePrivate) {
        return ((AsymmetricAlgorithm) algorithm).ToXmlString(includePrivate);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DisposeObject(object value) {
        ((IDisposable) value).Dispose();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object TrimString(object text) {
        return ((string) text).Trim();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool StringEquals(object left, object right) {
        return ((string) left) == ((string) right);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ToCharArray2(object text) {
        return ((string) text).ToCharArray();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object SubstringOf(object text, int start, int length) {
        return ((string) text).Substring(start, length);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static byte ToByte(object text) {
        return Convert.ToByte(((string) text));
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ToBase64String(object bytes) {
        return Convert.ToBase64String(((byte[]) bytes));
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatStrings(object first, object second, object third) {
        return ((string) first) + ((string) second) + ((string) third);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void WriteText(object writer, object text) {
        ((TextWriter) writer).Write((string) text);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object OpenFile(object path, FileMode mode, FileAccess access, FileShare share) {
        return File.Open((string) path, mode, access, share);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int ReadStream(object stream, object buffer, int offset, int count) {
        return ((Stream) stream).Read(((byte[]) buffer), offset, count);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object CreateHashAlgorithm(object name) {
        return HashAlgorithm.Create((string) name);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ComputeWithHasher(object rsa, object data, object hashAlgorithm) {
        return ((CustomRsa) rsa).SignHash((byte[]) data, (HashAlgorithm) hashAlgorithm);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool VerifyWithHasher(object rsa, object data, object hashAlgorithm, object signature) {
        return ((CustomRsa) rsa).VerifyHash((byte[]) data, (HashAlgorithm) hashAlgorithm, (byte[]) signature);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void InitializeBootstrap() {
        ResourceResolver.EnsureInitialized();
      }
    }
    internal sealed partial class Crc32Table {
      public const int TableSize = 256;
      [CLSCompliant(false)]
      public const uint Polynomial = 3988292384u;
      /// <summary>
      /// Only the static constructor assigns crcTable and crcState in the code shown, and
      /// isInitialized keeps its default of false.
      /// </summary>
      private static object crcTable;
      private static uint crcState;
      private static bool isInitialized;
      [MethodImpl(MethodImplOptions.NoInlining)]
      private Crc32Table() {
        InitializeHost();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      static Crc32Table() {
        InitializeBootstrap();
        InitializeHost();
        // The table gets one slot per possible byte value, 256 in all, and starts out all zeros.
        crcTable = new uint[TableSize];
        // crcState is seeded with the Polynomial constant after the bootstrap and host setup have
        // run.
        crcState = Polynomial;
      }
    }
  }
}
