/*
 * Reads encrypted content from a file or a byte array and passes it to ExtractEntries; if any step
 * throws, the error is swallowed and the active cipher context is reset. ParseConfigEntries first
 * runs a trial-state check against a base path. It then rewrites each non-empty path-like setting,
 * including each segment of the pipe-separated Content list, through NormalizePath. The remaining
 * members are static one-line wrappers that take object arguments, cast them to a concrete type
 * and call a single framework or Codec member. The static constructor runs ResetState once, before
 * any member of the type is first used.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        internal sealed partial class ArchiveBuilder
        {
            // Methods
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void DecryptFile(string path, bool flag, Codec.ArchiveBuilder target)
            {
                // buffer lives outside the try but is only read inside it. The whole file is
                // loaded into memory before any extraction starts.
                byte[] buffer = null;
                try
                {
                    // The file is opened read-only. The position is set to 0 and the array is
                    // sized from GetLength2, so the whole file goes into one buffer in a single
                    // ReadBytes2 call.
                    FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    Codec.ArchiveBuilder.SetStreamPosition(stream, 0L);
                    buffer = new byte[Codec.ArchiveBuilder.GetLength2(stream)];
                    Codec.ArchiveBuilder.ReadBytes2(stream, buffer, 0, buffer.Length);
                    // On the normal path the stream is closed before ExtractEntries runs, so the
                    // file handle is released before parsing begins.
                    Codec.ArchiveBuilder.CloseStream(stream);
                    // flag and target are passed through unchanged; ExtractEntries does the actual
                    // decryption and population of target.
                    ExtractEntries(buffer, flag, target);
                }
                catch
                {
                    // Any exception from opening, reading or extracting ends here. If a cipher
                    // context exists and its Hasher() result is non-null, that result is cleared
                    // through ClearCipher, which casts it to AsymmetricAlgorithm. The caller
                    // receives no exception either way.
                    if (ActiveCipher != null && Codec.ArchiveBuilder.UnwrapCipher(ActiveCipher) != null)
                        Codec.ArchiveBuilder.ClearCipher(Codec.ArchiveBuilder.UnwrapCipher(ActiveCipher));
                    // ActiveCipher is replaced unconditionally, so later calls start from a fresh
                    // context even when the old one was null.
                    ActiveCipher = new Codec.CipherContext();
                }
            }

            /// <summary>
            /// Same flow as DecryptFile, but for content already held in memory, so no stream is
            /// opened or closed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void DecryptBytes(
                byte[] data,
                bool flag,
                Codec.ArchiveBuilder target)
            {
                try
                {
                    // data is handed to ExtractEntries as-is, with no copy or length check here.
                    ExtractEntries(data, flag, target);
                }
                catch
                {
                    // Same recovery as in DecryptFile: clear the Hasher() result if present, then
                    // install a new CipherContext.
                    if (ActiveCipher != null && Codec.ArchiveBuilder.UnwrapCipher(ActiveCipher) != null)
                        Codec.ArchiveBuilder.ClearCipher(Codec.ArchiveBuilder.UnwrapCipher(ActiveCipher));
                    ActiveCipher = new Codec.CipherContext();
                }
            }

            /// <summary>
            /// Unlike DecryptFile, this method has no try/catch. Open, read and wrapping errors
            /// propagate to the caller, and ActiveCipher is left untouched.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Codec.DeviceInfo ReadEncryptedContent(
                string path)
            {
                FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                Codec.ArchiveBuilder.SetStreamPosition(stream, 0L);
                byte[] buffer = new byte[Codec.ArchiveBuilder.GetLength2(stream)];
                Codec.ArchiveBuilder.ReadBytes2(stream, buffer, 0, buffer.Length);
                Codec.ArchiveBuilder.CloseStream(stream);
                // The raw file bytes are wrapped in a DeviceInfo by CreateWrapper; no decryption
                // happens in this method itself.
                return Codec.ArchiveBuilder.CreateWrapper(buffer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ParseConfigEntries(
                string basePath)
            {
                // When UnlockPayload(660) returns true, the method returns before any field is
                // checked or rewritten.
                if (ResourceLoader.ModuleLoader.UnlockPayload(660))
                    return;

                // The trial-state check runs on a DeviceInfo built from basePath before any path
                // setting changes.
                ValidateTrialState(new Codec.DeviceInfo(basePath));

                // Each setting is rewritten only when its length is above zero. GetLength casts to
                // string and reads Length, so a null field throws here instead of being skipped.
                if (Codec.ArchiveBuilder.GetLength(Label) > 0)
                    Label = NormalizePath(basePath, (string)Label);
                if (Codec.ArchiveBuilder.GetLength(CustomerName) > 0)
                    CustomerName = NormalizePath(basePath, (string)CustomerName);
                if (Codec.ArchiveBuilder.GetLength(Footer) > 0)
                    Footer = NormalizePath(basePath, (string)Footer);
                if (Codec.ArchiveBuilder.GetLength(HeaderText) > 0)
                    HeaderText = NormalizePath(basePath, (string)HeaderText);
                if (Codec.ArchiveBuilder.GetLength(ActivationServer) > 0)
                    ActivationServer = NormalizePath(basePath, (string)ActivationServer);
                if (Codec.ArchiveBuilder.GetLength(Prefix) > 0)
                    Prefix = NormalizePath(basePath, (string)Prefix);
                // An empty Content ends the method with Content unchanged; the fields above have
                // already been normalized.
                if (Codec.ArchiveBuilder.GetLength(Content) <= 0)
                    return;

                // Content is rebuilt segment by segment. For example, "a|b" splits into "a" and
                // "b", and each is normalized against basePath. The string from
                // DecryptConfigString(55284) is inserted between them but not after the last
                // segment.
                string joined = "";
                char[] separators = new char[1] { '|' };
                // Split keeps empty segments, so "a||b" yields three parts, and the empty middle
                // one is still passed to NormalizePath.
                string[] parts = (string[])Codec.ArchiveBuilder.SplitText(Content, separators);
                for (int index = 0; index < parts.Length; index++)
                {
                    joined = (string)Codec.ArchiveBuilder.ConcatStrings(joined, NormalizePath(basePath, parts[index]));
                    if (index < parts.Length - 1)
                        joined = (string)Codec.ArchiveBuilder.ConcatStrings(joined, ResourceLoader.ModuleLoader.DecryptConfigString(55284));
                }

                // Content is assigned once, after the loop, so it keeps its old value if
                // NormalizePath throws partway through.
                Content = joined;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static ArchiveBuilder()
            {
                // Runs once per AppDomain, before the first static member access or instance
                // creation.
                ResetState();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                // Delegates all runtime setup to RuntimeInitializer.Run.
                Diagnostics.RuntimeInitializer.Run();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetNow()
            {
                // Returns local time, not UTC.
                return DateTime.Now;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color GetWhiteColor()
            {
                return Color.White;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color MakeColor(int red, int green, int blue)
            {
                // Alpha is fixed at 255. Each component must be 0–255 or FromArgb throws
                // ArgumentException.
                return Color.FromArgb(red, green, blue);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object UnwrapCipher(object cipher)
            {
                // Returns whatever Hasher() yields. ClearCipher later casts that value to
                // AsymmetricAlgorithm.
                return ((Codec.CipherContext)cipher)
                .Hasher();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearCipher(object algorithm)
            {
                ((AsymmetricAlgorithm)algorithm).Clear();
            }
            /// <summary>
            /// Forwards three strings to LicenseState.AddEntry. An argument of the wrong type
            /// throws InvalidCastException at the cast.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetConfigValue(object state, object first, object second, object third)
            {
                ((Codec.LicenseState)state)
                .AddEntry((string)first, (string)second, (string)third);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetCipherData(object cipher)
            {
                return ((Codec.CipherContext)cipher)
                .KeyBytes();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(
            object first, object second)
            {
                // The + operator treats a null string as empty, so ConcatStrings(null, "x")
                // returns "x".
                return (string)first + (string)second;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetCipherText(object cipher)
            {
                return ((Codec.CipherContext)cipher)
                .ExportKeyXml();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetTableEnumerator(object table)
            {
                // Hashtable enumeration starts before the first entry. AdvanceEnumerator must
                // return true before GetEntryKey or GetEntryValue is called.
                return ((Hashtable)table).GetEnumerator();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryKey(object enumerator)
            {
                return ((IDictionaryEnumerator)enumerator).Key;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryValue(object enumerator)
            {
                return ((IDictionaryEnumerator)enumerator).Value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object JoinObjects(object values)
            {
                // string.Concat(object[]) turns null elements into empty text and calls ToString
                // on the others.
                return string.Concat((object[])values);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AdvanceEnumerator(object enumerator)
            {
                // Returns false once all entries have been visited. Changing the Hashtable during
                // enumeration makes MoveNext throw.
                return ((IEnumerator)enumerator).MoveNext();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceText(object text, object oldValue, object newValue)
            {
                // Replaces every occurrence of oldValue. An empty oldValue makes Replace throw
                // ArgumentException.
                return ((string)text).Replace((string)oldValue, (string)newValue);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReadContentText(object info)
            {
                return ((Codec.DeviceInfo)info)
                .GetText();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AttachSection(object section, object state)
            {
                ((Codec.ConfigSection)section)
                .AddSection((Codec.LicenseState)state);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatThreeStrings(object first, object second, object third)
            {
                // Null arguments count as empty strings in the result.
                return string.Concat((string)first, (string)second, (string)third);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ColorToObject(Color color)
            {
                return Codec.ColorConverter.ColorToHex(
                    color);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object EncodeBase64(object data)
            {
                // Encodes the entire array with standard Base64 padding.
                return Convert.ToBase64String((byte[])data);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteContentTo(object info, object writer)
            {
                ((Codec.DeviceInfo)info)
                .WriteTo((TextWriter)writer);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetStreamBytes(object stream)
            {
                // ToArray copies the full contents regardless of the current Position.
                return ((MemoryStream)stream).ToArray();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseWriter(object writer)
            {
                ((TextWriter)writer).Close();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseStream(object stream)
            {
                ((Stream)stream).Close();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TransformStream(
                object codec,
                object stream,
                bool flag)
            {
                // Forwards to Codec.EncryptStream; ApplyStreamTransform is the matching wrapper
                // for DecryptStream.
                return ((Codec)codec)
                .EncryptStream((MemoryStream)stream, flag);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TransformData(object first, object second)
            {
                // Delegates to CipherContext.ComputeKeyHash with both arguments unchanged.
                return Codec.CipherContext
                    .ComputeKeyHash(first, second);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteBytes(object stream, object buffer, int offset, int count)
            {
                ((Stream)stream).Write((byte[])buffer, offset, count);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetParentDirectory(object path)
            {
                // Returns null for a root path or null input, so callers must handle a null
                // result.
                return Path.GetDirectoryName((string)path);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToUpperText(object text)
            {
                // ToUpper uses the current culture, so results can vary by locale.
                return ((string)text).ToUpper();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int IndexOfText(object text, object value)
            {
                // Returns -1 when value is not found and 0 when value is empty. The string
                // overload compares using the current culture.
                return ((string)text).IndexOf((string)value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetLength(object text)
            {
                return ((string)text).Length;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringFrom(object text, int startIndex)
            {
                // Throws ArgumentOutOfRangeException when startIndex is greater than the length.
                return ((string)text).Substring(startIndex);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TrimChars(object text, object trimChars)
            {
                return ((string)text).Trim((char[])trimChars);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static char GetCharAt(object text, int index)
            {
                // An index outside 0..Length-1 throws IndexOutOfRangeException.
                return ((string)text)[index];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsRootedPath(object path)
            {
                // True for paths starting with a drive or separator, e.g. "C:\x" or "\x"; used to
                // tell absolute paths from relative ones.
                return Path.IsPathRooted((string)path);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatObjects(object first, object second, object third)
            {
                // Unlike ConcatThreeStrings, accepts any objects and uses their ToString text.
                return string.Concat(first, second, third);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TrimText(object text)
            {
                return ((string)text).Trim();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SplitText(object text, object separators)
            {
                // Empty entries are kept; "a||" yields three elements.
                return ((string)text).Split((char[])separators);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetContentText(object info, object text)
            {
                ((Codec.DeviceInfo)info)
                .SetText((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetConfigSection(object section, object name)
            {
                return ((Codec.ConfigSection)section)
                .GetSection((string)name);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetNodeChild(object state, object key)
            {
                return ((Codec.LicenseState)state)
                .GetValue((string)key);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ParseBool(object text)
            {
                // bool.Parse accepts "true" or "false" in any case, ignoring surrounding white
                // space, and throws FormatException for anything else.
                return bool.Parse((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ParseInt(object text)
            {
                // Convert.ToInt32 returns 0 for null, and throws FormatException or
                // OverflowException for bad text.
                return Convert.ToInt32((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetCipherText(object cipher, object text)
            {
                ((Codec.CipherContext)cipher)
                .LoadKeyMaterial((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddTableEntry(object table, object key, object value)
            {
                ((Hashtable)table).Add(key, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static RuntimeTypeHandle GetTypeHandle(int token)
            {
                // Turns an integer token into a RuntimeTypeHandle through TypeResolver;
                // GetTypeFromHandle then turns the handle into a Type.
                return Metadata.TypeResolver.ResolveTypeHandle(token);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
            {
                return Type.GetTypeFromHandle(handle);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ParseEnum(Type enumType, object value)
            {
                // Enum.Parse is case-sensitive here and accepts comma-separated names for flag
                // enums.
                return Enum.Parse(enumType, (string)value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AreStringsEqual(object first, object second)
            {
                // String equality here is ordinal and case-sensitive, and two nulls compare equal.
                return (string)first == (string)second;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringRange(object text, int startIndex, int length)
            {
                // startIndex + length must not exceed the string length, or Substring throws.
                return ((string)text).Substring(startIndex, length);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color GetColorValue(object text)
            {
                // Inverse of ColorToObject: converts hex text back to a Color through
                // ColorConverter.
                return Codec.ColorConverter.HexToColor(
                    text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object DecodeBase64(object text)
            {
                // Throws FormatException on invalid Base64 text or bad padding.
                return Convert.FromBase64String((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte ParseByte(object text)
            {
                // Convert.ToByte returns 0 for null and throws OverflowException above 255.
                return Convert.ToByte((string)text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetStreamPosition(object stream, long position)
            {
                ((Stream)stream).Position = position;
            }
            /// <summary>
            /// Removes all entries while keeping the same Hashtable instance.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ClearTable(object table)
            {
                ((Hashtable)table).Clear();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ApplyStreamTransform(object codec, object stream, bool flag)
            {
                // Forwards to Codec.DecryptStream, the decrypting counterpart of TransformStream.
                return ((Codec)codec)
                    .DecryptStream((MemoryStream)stream, flag);
            }
        }
    }
}
