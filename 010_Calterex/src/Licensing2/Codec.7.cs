using System;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing2
{
	internal sealed partial class Codec
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteTo(object info, object writer)
		{
			((DeviceInfo)info).WriteTo((TextWriter)writer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateSha256()
		{
			return SHA256.Create();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ComputeHash2(object algorithm, object data)
		{
			// Throws ArgumentNullException when data is null.
			return ((HashAlgorithm)algorithm).ComputeHash((byte[])data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Passthrough(object value)
		{
			return DecryptToString(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReverseBytes(object array)
		{
			// Reverses the array in place; callers see the changed array rather than a copy.
			Array.Reverse((Array)array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToBase64(object data)
		{
			return Convert.ToBase64String((byte[])data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetProvider()
		{
			return CollectDeviceInfo();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object EncodeWithCodec(object value)
		{
			return ArchiveBuilder.SerializeObject(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateBuffer()
		{
			return ReadFirstPropertyValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateKey()
		{
			return ReadNamedValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateIv()
		{
			return ReadSecondValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateMac()
		{
			return ReadPropertyCache();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateCipher()
		{
			return GetCachedValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateDigest()
		{
			return QueryFirstValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateSigner()
		{
			return BuildCompositeKey();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateReader()
		{
			return QueryDeviceSerial();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMachineKeyStore(bool useMachineStore)
		{
			// This is a static setting, so it applies to every RSACryptoServiceProvider created
			// afterwards in the process, not just one instance.
			RSACryptoServiceProvider.UseMachineKeyStore = useMachineStore;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatThree(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMachineName()
		{
			return GetDevicePathTail();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AreEqual(object left, object right)
		{
			// Ordinal comparison via the string operator; two nulls compare equal and a null never
			// equals a non-null string.
			return (string)left == (string)right;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfText(object text, object value)
		{
			// Uses the current culture for the search; returns -1 when not found and 0 for an
			// empty value.
			return ((string)text).IndexOf((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToUpperCase(object text)
		{
			// Upper-casing follows the current culture, so the same input can give different keys
			// under different cultures.
			return ((string)text).ToUpper();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SplitByChars(object text, object separators)
		{
			// A null or empty separator array splits on whitespace instead.
			return ((string)text).Split((char[])separators);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LoadEnvironment()
		{
			return DeviceIoNative.ReadDeviceData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetManagementProperty(object managementObject, object propertyName)
		{
			// Throws a ManagementException when the object has no property with that name; a
			// present but unset property yields null.
			return ((ManagementBaseObject)managementObject)[(string)propertyName];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReplaceText(object text, object oldValue, object newValue)
		{
			return ((string)text).Replace((string)oldValue, (string)newValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LoadDiagnostics()
		{
			return AdapterAddressReader.GetFirstAdapterAddress();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadHeader()
		{
			return ReadLazyValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadFooter()
		{
			return ReadCachedText();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadTrailer()
		{
			return ReadCachedIdentifier();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object JoinStrings(object values)
		{
			// Null entries in the array are treated as empty strings.
			return string.Concat((string[])values);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LoadPrimary()
		{
			return QueryWmiPropertyValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LoadSecondary()
		{
			return QueryWmiFallbackValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LoadTertiary()
		{
			return QueryWmiAlternateValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SliceString(object text, int startIndex, int length)
		{
			return ((string)text).Substring(startIndex, length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static byte ParseByte(object text)
		{
			// Accepts only text for a whole number 0 to 255; other text throws FormatException or
			// OverflowException.
			return Convert.ToByte((string)text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static byte IntToByte(int value)
		{
			// Throws OverflowException for values outside 0 to 255 rather than truncating.
			return Convert.ToByte(value);
		}

		/// <summary>
		/// Rewinds or moves the stream so a later read or write starts at the given offset.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamPosition(object stream, long position)
		{
			((Stream)stream).Position = position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ProcessStream(object codec, object stream, bool flag)
		{
			return ((Codec)codec).DecryptStream((MemoryStream)stream, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ParseInt(object text)
		{
			// Null text gives 0; non-numeric text throws FormatException.
			return Convert.ToInt32((string)text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadStreamChunk(object codec, object stream, bool flag)
		{
			return ((Codec)codec).EncryptStream((MemoryStream)stream, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object WrapObject(object value)
		{
			return ToHexString(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ProcessBlock(object codec, object stream, object key, bool flag)
		{
			return ((Codec)codec).EncryptStreamWithKey((MemoryStream)stream, (byte[])key, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object WrapBuffer(object value)
		{
			return ComputeHashFromStream(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FromBase64(object text)
		{
			// Throws FormatException for text that is not valid Base64.
			return Convert.FromBase64String((string)text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ProcessBlockAlt(object codec, object stream, object key, bool flag)
		{
			return ((Codec)codec).ProcessStream((MemoryStream)stream, (byte[])key, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings2(object first, object second)
		{
			// A null argument is treated as an empty string.
			return string.Concat(first, second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static char ByteToChar(byte value)
		{
			// Each byte maps to the character with the same code, so 65 becomes 'A'.
			return Convert.ToChar(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RunBootstrap()
		{
			global::Bootstrap.ResourceLoading.ResourceResolver.EnsureInitialized();
		}

		internal partial class ColorConverter
		{
			internal static object CachedState;

			internal static bool IsInitialized;

			internal static bool IsReversed;

			internal static bool IsVerified;

			internal static bool IsEnabled;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string DecodeSegments(bool optionA, bool optionB, bool optionC, bool optionD)
			{
				// The tail bytes are read before RunPending and the head bytes after it; keep that
				// call order, as both come from the same text.
				string text = (string)ForwardFlags(optionA, optionB, optionC, optionD);
				byte[] tailBytes = (byte[])ForwardObject(text);
				RunPending();
				byte[] headBytes = (byte[])ForwardBytes(text);
				text = "";
				for (int i = 0; i < headBytes.Length; i++)
				{
					text = (string)ConcatPair(text, headBytes[i].ToString(ResourceLoader.ModuleLoader.DecryptConfigString(31540)));
				}
				for (int j = 0; j < tailBytes.Length; j++)
				{
					text = (string)ConcatPair(text, tailBytes[j].ToString(ResourceLoader.ModuleLoader.DecryptConfigString(31548)));
				}
				// Only the first 20 characters of the combined text are kept, which the five
				// 4-character groups below consume exactly; head bytes come before tail bytes in
				// that text.
				text = (string)SliceText(text, 0, 20);
				// The result is five 4-character groups from the 20 characters, with a configured
				// separator between each pair, so nine parts in all.
				string[] parts = new string[9];
				parts[0] = (string)SliceText(text, 0, 4);
				parts[1] = ResourceLoader.ModuleLoader.DecryptConfigString(31556);
				parts[2] = (string)SliceText(text, 4, 4);
				parts[3] = ResourceLoader.ModuleLoader.DecryptConfigString(31562);
				parts[4] = (string)SliceText(text, 8, 4);
				parts[5] = ResourceLoader.ModuleLoader.DecryptConfigString(31568);
				parts[6] = (string)SliceText(text, 12, 4);
				parts[7] = ResourceLoader.ModuleLoader.DecryptConfigString(31574);
				parts[8] = (string)SliceText(text, 16, 4);
				return (string)ConcatArray(parts);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string DecodeChunks(bool optionA, bool optionB, bool optionC, bool optionD)
			{
				// Same shape as DecodeSegments, but the source text comes from ForwardModeOne and
				// the format and separator strings use their own ids.
				string text = (string)ForwardModeOne(optionA, optionB, optionC, optionD);
				byte[] tailBytes = (byte[])ForwardObject(text);
				RunPending();
				byte[] headBytes = (byte[])ForwardBytes(text);
				text = "";
				for (int i = 0; i < headBytes.Length; i++)
				{
					text = (string)ConcatPair(text, headBytes[i].ToString(ResourceLoader.ModuleLoader.DecryptConfigString(31580)));
				}
				for (int j = 0; j < tailBytes.Length; j++)
				{
					text = (string)ConcatPair(text, tailBytes[j].ToString(ResourceLoader.ModuleLoader.DecryptConfigString(31588)));
				}
				// The 20-character cut matches the five groups of four below; the output's group
				// layout depends on it.
				text = (string)SliceText(text, 0, 20);
				string[] parts = new string[9];
				parts[0] = (string)SliceText(text, 0, 4);
				parts[1] = ResourceLoader.ModuleLoader.DecryptConfigString(31596);
				parts[2] = (string)SliceText(text, 4, 4);
				parts[3] = ResourceLoader.ModuleLoader.DecryptConfigString(31602);
				parts[4] = (string)SliceText(text, 8, 4);
				parts[5] = ResourceLoader.ModuleLoader.DecryptConfigString(31608);
				parts[6] = (string)SliceText(text, 12, 4);
				parts[7] = ResourceLoader.ModuleLoader.DecryptConfigString(31614);
				parts[8] = (string)SliceText(text, 16, 4);
				return (string)ConcatArray(parts);
			}
		}
	}
}
