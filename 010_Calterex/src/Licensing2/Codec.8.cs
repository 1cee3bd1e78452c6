/*
 * Builds and checks RSA signature blocks in the PKCS#1 v1.5 layout: 00 01, a run of FF bytes, 00,
 * an optional digest prefix, then the hash. PadBlock lays out such a block and runs the private
 * transform over it to produce a signature. VerifyPaddedData runs the public transform over a
 * signature and walks the same layout back. SignHash and VerifyHash hash the data first and choose
 * the padding mode from the hash algorithm.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using ResourceLoader;

namespace Licensing2
{
	internal sealed partial class Codec
	{
		internal partial class CustomRsa : RSA
		{
			/// <summary>
			/// The block is always KeySizeBytes long. With a 128-byte key and SHA1, padLength is
			/// 128-3-35=90, so bytes 0-1 are 00 01, bytes 2-91 are FF, byte 92 is 00, the prefix
			/// sits at 93-107 and the hash at 108-127.
			/// </summary>
			public byte[] PadBlock(byte[] hash, PaddingMode mode)
			{
				int length = hash.Length;
				int padLength = 0;
				switch (mode)
				{
				case PaddingMode.None:
					padLength = KeySizeBytes - 3 - length;
					break;
				case PaddingMode.SHA1:
					if (length != 20)
					{
						throw new ArgumentException(ModuleLoader.DecryptConfigString(32734));
					}
					padLength = KeySizeBytes - 3 - 35;
					break;
				case PaddingMode.MD2:
				case PaddingMode.MD4:
				case PaddingMode.MD5:
					if (length != 16)
					{
						throw new ArgumentException(ModuleLoader.DecryptConfigString(32666));
					}
					padLength = KeySizeBytes - 3 - 34;
					break;
				}
				// At least eight FF bytes are required, so a key too small for the chosen mode, or
				// an oversized hash in None mode, throws here.
				if (padLength < 8)
				{
					throw new ArgumentException(ModuleLoader.DecryptConfigString(32804));
				}
				byte[] array = new byte[KeySizeBytes];
				array[0] = 0;
				array[1] = 1;
				for (int i = 0; i < padLength; i++)
				{
					array[i + 2] = byte.MaxValue;
				}
				array[padLength + 2] = 0;
				switch (mode)
				{
				case PaddingMode.None:
					Buffer.BlockCopy(hash, 0, array, padLength + 3, length);
					break;
				case PaddingMode.SHA1:
					Buffer.BlockCopy(DigestPrefixShort, 0, array, padLength + 3, 15);
					Buffer.BlockCopy(hash, 0, array, padLength + 3 + 15, length);
					break;
				case PaddingMode.MD2:
				case PaddingMode.MD4:
				case PaddingMode.MD5:
					Buffer.BlockCopy(DigestPrefixLong, 0, array, padLength + 3, 18);
					// Byte 13 of the 18-byte long prefix carries the mode value, which lets one
					// prefix serve MD2, MD4 and MD5.
					array[padLength + 3 + 13] = (byte)mode;
					Buffer.BlockCopy(hash, 0, array, padLength + 3 + 18, length);
					break;
				}
				return PrivateTransform(array);
			}

			public bool VerifyWithModeName(byte[] hash, string modeName, byte[] signature)
			{
				PaddingMode mode = ModeFromName(modeName);
				return VerifyPaddedData(hash, signature, mode);
			}

			public bool VerifyPaddedData(byte[] hash, byte[] signature, PaddingMode mode)
			{
				// A signature shorter or longer than the key is rejected before any transform is
				// run.
				if (signature.Length != KeySizeBytes)
				{
					return false;
				}
				byte[] array = PublicTransform(signature);
				if (array[0] != 0)
				{
					return false;
				}
				if (array[1] != 1)
				{
					return false;
				}
				int length = array.Length;
				int index = 2;
				while (true)
				{
					// The scan stops one byte short of the end, so a block with no 00 separator,
					// or with nothing after it, fails.
					if (index >= length - 1)
					{
						return false;
					}
					byte value = array[index];
					if (value == 0)
					{
						break;
					}
					if (value != 255)
					{
						return false;
					}
					index++;
				}
				index++;
				int remaining = length - index;
				// Thirty-four bytes after the separator means an 18-byte prefix plus a 16-byte
				// hash. The stored mode byte must equal the requested mode, and it is cleared
				// before the rest is compared with DigestPrefixLong.
				if (remaining == 34)
				{
					if (array[index + 13] != (byte)mode)
					{
						return false;
					}
					array[index + 13] = 0;
					if (!CompareSegment(array, index, DigestPrefixLong, 0, 18))
					{
						return false;
					}
					return CompareSegment(array, index + 18, hash, 0, 16);
				}
				if (remaining == 35 && mode == PaddingMode.SHA1)
				{
					if (!CompareSegment(array, index, DigestPrefixShort, 0, 15))
					{
						return false;
					}
					return CompareSegment(array, index + 15, hash, 0, 20);
				}
				// Any other length is accepted only in None mode, where the tail must be exactly
				// the raw hash.
				if (remaining != hash.Length)
				{
					return false;
				}
				if (mode != PaddingMode.None)
				{
					return false;
				}
				return CompareSegment(array, index, hash, 0, remaining);
			}

			public byte[] SignHash(byte[] data, HashAlgorithm hashAlgorithm)
			{
				PaddingMode mode = ModeFromHash(hashAlgorithm);
				byte[] hash = hashAlgorithm.ComputeHash(data);
				return PadBlock(hash, mode);
			}

			public bool VerifyHash(byte[] data, HashAlgorithm hashAlgorithm, byte[] signature)
			{
				PaddingMode mode = ModeFromHash(hashAlgorithm);
				byte[] hash = hashAlgorithm.ComputeHash(data);
				return VerifyPaddedData(hash, signature, mode);
			}

			public override byte[] EncryptValue(byte[] data)
			{
				return PublicTransform(data);
			}

			public override byte[] DecryptValue(byte[] data)
			{
				return PrivateTransform(data);
			}

			public override string KeyExchangeAlgorithm
			{
				get
				{
					return ModuleLoader.DecryptConfigString(32836);
				}
			}

			public override string SignatureAlgorithm
			{
				get
				{
					return ModuleLoader.DecryptConfigString(32870);
				}
			}

			public override int KeySize
			{
				get
				{
					return KeySizeBytes * 8;
				}
				set
				{
					throw new ArgumentException();
				}
			}

			/// <summary>
			/// Drops the references to the stored key components, the pending blob and the cached
			/// copy. The arrays are not overwritten.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				dValue = null;
				inverseQ = null;
				dqValue = null;
				dpValue = null;
				primeQ = null;
				pendingBlob = null;
				exponentData = null;
				cachedCopy = null;
			}

			/// <summary>
			/// Compares byte by byte and returns false at the first difference.
			/// </summary>
			private bool CompareSegment(byte[] left, int leftOffset, byte[] right, int rightOffset, int count)
			{
				for (int i = 0; i < count; i++)
				{
					if (left[i + leftOffset] != right[i + rightOffset])
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Left-pads with zeros and never truncates. For example, three bytes padded to size 5
			/// become 00 00 b0 b1 b2, and input already at or above size is returned as the same
			/// array.
			/// </summary>
			private byte[] ZeroPadTo(byte[] data, int size)
			{
				int length = data.Length;
				if (length >= size)
				{
					return data;
				}
				byte[] array = new byte[size];
				int padding = size - length;
				for (int i = 0; i < padding; i++)
				{
					array[i] = 0;
				}
				Buffer.BlockCopy(data, 0, array, padding, length);
				return array;
			}

			private string DecodeBlobToText(BigInt value)
			{
				byte[] bytes = GetBlobBytes(value);
				return BytesToText(bytes);
			}

			/// <summary>
			/// The element name is matched case-insensitively. On a mismatch the reader is not
			/// advanced and value keeps its old value.
			/// </summary>
			private bool TryReadXmlBlob(XmlReader reader, string elementName, string expectedName, ref BigInt value)
			{
				if (string.Compare(elementName, expectedName, true) != 0)
				{
					return false;
				}
				string text = ReadElementText(reader);
				byte[] bytes = TextToBytes(text);
				value = new BigInt(bytes);
				return true;
			}
		}
	}
}
