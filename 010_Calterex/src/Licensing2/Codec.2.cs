/*
 * Gathers machine data through WMI into one DeviceInfo record and turns text into hash digests for
 * the licensing codec. CollectWmiData runs three WMI class queries in a fixed order. It reads a
 * few properties from the first instance of each into a LicenseState, attaches each state to the
 * shared DeviceInfo, then serializes that record into a byte array. The static hash helpers share
 * one pipeline, text encoded then hashed, and differ only in whether the bytes are reversed first
 * and how the digest is returned. SaveRecordToFile writes an encoded record from GetProvider to
 * disk.
 */
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ResourceLoader;

namespace Licensing2
{
	internal sealed partial class Codec
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] CollectWmiData()
		{
			// One record collects all three query results, and its content follows the block order
			// below, so moving a block changes the bytes this method returns.
			DeviceInfo deviceInfo = new DeviceInfo();

			ManagementClass managementClass = new ManagementClass(ModuleLoader.DecryptConfigString(28034));
			ManagementObjectCollection collection = (ManagementObjectCollection)GetManagementInstances(managementClass);
			ManagementObjectCollection.ManagementObjectEnumerator firstEnumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(collection);
			try
			{
				// Only the first instance is read; when the query yields none, this block adds
				// nothing to deviceInfo and the method still goes on to the next query.
				if (MoveNextObject(firstEnumerator))
				{
					ManagementObject firstObject = (ManagementObject)GetCurrentObject(firstEnumerator);
					LicenseState firstState = new LicenseState(ModuleLoader.DecryptConfigString(28058));

					// Each property check writes one entry either way: a null value produces an
					// entry under a separate label with an empty value, so the state records the
					// absence instead of dropping the entry.
					if (GetPropertyValue(GetPropertyData(GetObjectProperties(firstObject), ModuleLoader.DecryptConfigString(28070))) == null)
					{
						WriteEntry(firstState, ModuleLoader.DecryptConfigString(28154), "", "");
					}
					else
					{
						WriteEntry(firstState, ModuleLoader.DecryptConfigString(28098), GetPropertyValue(GetPropertyData(GetObjectProperties(firstObject), ModuleLoader.DecryptConfigString(28126))).ToString(), "");
					}

					if (GetPropertyValue(GetPropertyData(GetObjectProperties(firstObject), ModuleLoader.DecryptConfigString(28182))) == null)
					{
						WriteEntry(firstState, ModuleLoader.DecryptConfigString(28236), "", "");
					}
					else
					{
						WriteEntry(firstState, ModuleLoader.DecryptConfigString(28200), GetPropertyValue(GetPropertyData(GetObjectProperties(firstObject), ModuleLoader.DecryptConfigString(28218))).ToString(), "");
					}

					if (GetPropertyValue(GetPropertyData(GetObjectProperties(firstObject), ModuleLoader.DecryptConfigString(28254))) != null)
					{
						WriteEntry(firstState, ModuleLoader.DecryptConfigString(28292), GetPropertyValue(GetPropertyData(GetObjectProperties(firstObject), ModuleLoader.DecryptConfigString(28330))).ToString(), "");
					}
					else
					{
						WriteEntry(firstState, ModuleLoader.DecryptConfigString(28368), "", "");
					}

					// Attaches the filled state to the shared record through the value ReadValue
					// gives for deviceInfo.
					RegisterWriter(ReadValue(deviceInfo), firstState);
				}
			}
			finally
			{
				// Disposing in finally frees the enumerator even when a property read or
				// WriteEntry throws partway through the block.
				if (firstEnumerator != null)
				{
					DisposeObject(firstEnumerator);
				}
			}

			managementClass = new ManagementClass(ModuleLoader.DecryptConfigString(28406));
			collection = (ManagementObjectCollection)GetManagementInstances(managementClass);
			ManagementObjectCollection.ManagementObjectEnumerator secondEnumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(collection);
			try
			{
				// This query checks a single property, so its state carries exactly one entry.
				if (MoveNextObject(secondEnumerator))
				{
					ManagementObject secondObject = (ManagementObject)GetCurrentObject(secondEnumerator);
					LicenseState secondState = new LicenseState(ModuleLoader.DecryptConfigString(28440));

					if (GetPropertyValue(GetPropertyData(GetObjectProperties(secondObject), ModuleLoader.DecryptConfigString(28454))) == null)
					{
						WriteEntry(secondState, ModuleLoader.DecryptConfigString(28538), "", "");
					}
					else
					{
						WriteEntry(secondState, ModuleLoader.DecryptConfigString(28482), GetPropertyValue(GetPropertyData(GetObjectProperties(secondObject), ModuleLoader.DecryptConfigString(28510))).ToString(), "");
					}

					RegisterWriter(ReadValue(deviceInfo), secondState);
				}
			}
			finally
			{
				if (secondEnumerator != null)
				{
					DisposeObject(secondEnumerator);
				}
			}

			managementClass = new ManagementClass(ModuleLoader.DecryptConfigString(28566));
			collection = (ManagementObjectCollection)GetManagementInstances(managementClass);
			ManagementObjectCollection.ManagementObjectEnumerator thirdEnumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(collection);
			try
			{
				// The third query checks three properties with the same pattern as the first,
				// where a null value becomes an entry with an empty value.
				if (MoveNextObject(thirdEnumerator))
				{
					ManagementObject thirdObject = (ManagementObject)GetCurrentObject(thirdEnumerator);
					LicenseState thirdState = new LicenseState(ModuleLoader.DecryptConfigString(28600));

					if (GetPropertyValue(GetPropertyData(GetObjectProperties(thirdObject), ModuleLoader.DecryptConfigString(28622))) == null)
					{
						WriteEntry(thirdState, ModuleLoader.DecryptConfigString(28706), "", "");
					}
					else
					{
						WriteEntry(thirdState, ModuleLoader.DecryptConfigString(28650), GetPropertyValue(GetPropertyData(GetObjectProperties(thirdObject), ModuleLoader.DecryptConfigString(28678))).ToString(), "");
					}

					if (GetPropertyValue(GetPropertyData(GetObjectProperties(thirdObject), ModuleLoader.DecryptConfigString(28734))) == null)
					{
						WriteEntry(thirdState, ModuleLoader.DecryptConfigString(28770), "", "");
					}
					else
					{
						WriteEntry(thirdState, ModuleLoader.DecryptConfigString(28746), GetPropertyValue(GetPropertyData(GetObjectProperties(thirdObject), ModuleLoader.DecryptConfigString(28758))).ToString(), "");
					}

					if (GetPropertyValue(GetPropertyData(GetObjectProperties(thirdObject), ModuleLoader.DecryptConfigString(28782))) == null)
					{
						WriteEntry(thirdState, ModuleLoader.DecryptConfigString(28860), "", "");
					}
					else
					{
						WriteEntry(thirdState, ModuleLoader.DecryptConfigString(28808), GetPropertyValue(GetPropertyData(GetObjectProperties(thirdObject), ModuleLoader.DecryptConfigString(28834))).ToString(), "");
					}

					RegisterWriter(ReadValue(deviceInfo), thirdState);
				}
			}
			finally
			{
				if (thirdEnumerator != null)
				{
					DisposeObject(thirdEnumerator);
				}
			}

			// Serializes the whole record only after all three queries have run; the stream lives
			// in memory, so nothing is written to disk here.
			MemoryStream memoryStream = new MemoryStream();
			StreamWriter streamWriter = new StreamWriter(memoryStream);
			WriteTo(deviceInfo, streamWriter);
			return (byte[])ToByteArray(memoryStream);
		}

		/// <summary>
		/// Returns the digest of the encoded text as a string produced by Passthrough; ComputeHash3
		/// computes the same digest but returns the raw bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ComputeHashText(object text)
		{
			byte[] data = (byte[])EncodeText(GetUnicodeEncoding(), text);
			HashAlgorithm hashAlgorithm = (HashAlgorithm)CreateSha256();
			byte[] hash = (byte[])ComputeHash2(hashAlgorithm, data);
			return (string)Passthrough(hash);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ComputeHash3(object text)
		{
			byte[] data = (byte[])EncodeText(GetUnicodeEncoding(), text);
			HashAlgorithm hashAlgorithm = (HashAlgorithm)CreateSha256();
			return (byte[])ComputeHash2(hashAlgorithm, data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ComputeHashAndClear(object text)
		{
			byte[] data = (byte[])EncodeText(GetUnicodeEncoding(), text);
			// Reversing changes the input: encoded bytes {1,2,3} are hashed as {3,2,1}, so the
			// result differs from ComputeHash3 for the same text unless the bytes read the same
			// both ways.
			ReverseBytes(data);
			HashAlgorithm hashAlgorithm = (HashAlgorithm)CreateSha256();
			return (byte[])ComputeHash2(hashAlgorithm, data);
		}

		/// <summary>
		/// Computes the same digest as ComputeHash3 and returns it as Base64 text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ComputeHashFromStream(object text)
		{
			byte[] data = (byte[])EncodeText(GetUnicodeEncoding(), text);
			HashAlgorithm hashAlgorithm = (HashAlgorithm)CreateSha256();
			byte[] hash = (byte[])ComputeHash2(hashAlgorithm, data);
			return (string)ToBase64(hash);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveRecordToFile(object path)
		{
			DeviceInfo deviceInfo = (DeviceInfo)GetProvider();
			byte[] array = (byte[])EncodeWithCodec(deviceInfo);
			// FileMode.Create truncates any existing file at path, so an older, longer record
			// leaves no trailing bytes behind.
			FileStream fileStream = new FileStream((string)path, FileMode.Create, FileAccess.ReadWrite);
			// Writes the full array from offset 0 in one call, before the stream is closed.
			WriteBytes(fileStream, array, 0, array.Length);
			CloseStream(fileStream);
		}
	}
}
