/*
 * Gives CustomRsa a set of static wrappers that take object arguments, cast them to XmlReader,
 * BigInt, HashAlgorithm, RandomNumberGenerator, string or byte[], and forward each call to one
 * framework or BigInt operation. It also maps a hash algorithm's runtime type to a PaddingMode.
 * The file holds BigInt's storage and constructors: a uint word array stored least significant
 * word first, with a separate count of the words in use. Callers must pass the expected runtime
 * types, because a wrong argument makes the cast throw InvalidCastException.
 */
namespace Licensing2
{
    using Bootstrap.ResourceLoading;
    using ResourceLoader;
    using System;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Xml;

    internal sealed partial class Codec
    {
        internal partial class CustomRsa : RSA
        {
            /// <summary>
            /// Gets the exact runtime type of hashAlgorithm and compares it by reference with two
            /// types resolved from metadata tokens. The first match returns Sha256 and the second
            /// returns Sha1. A derived class does not match because its Type object is a different
            /// instance. Any other type throws ArgumentException, and a null argument fails on
            /// GetType.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private PaddingMode ResolveHashAlgorithmId(HashAlgorithm hashAlgorithm)
            {
                Type type = hashAlgorithm.GetType();
                if (IsSameReference(type, GetTypeFromHandle(ResolveTypeHandle(16777355))))
                {
                    return PaddingMode.Sha256;
                }
                if (IsSameReference(type, GetTypeFromHandle(ResolveTypeHandle(16777397))))
                {
                    return PaddingMode.Sha1;
                }
                throw new ArgumentException(ModuleLoader.DecryptConfigString(32958));
            }

            /// <summary>
            /// Skips whitespace, comments and processing instructions up to the next content node,
            /// then returns that node's type.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static XmlNodeType MoveToContent2(object reader)
            {
                return ((XmlReader)reader).MoveToContent();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetNodeName(object reader)
            {
                return ((XmlReader)reader).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReadXmlString(object reader)
            {
                return ((XmlReader)reader).ReadString();
            }

            /// <summary>
            /// The XmlReader throws XmlException if the current node is not an end tag, so call
            /// this only after the element's content has been read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReadXmlEndElement(object reader)
            {
                ((XmlReader)reader).ReadEndElement();
            }

            /// <summary>
            /// Compares object identity without calling any Equals override. ResolveHashAlgorithmId
            /// relies on this because a given type has exactly one Type instance.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsSameReference(object first, object second)
            {
                return ReferenceEquals(first, second);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetBigNumberValue(object number)
            {
                return ((BigInt)number).GetValue();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsGreaterOrEqual(object left, object right)
            {
                return (BigInt)left >= (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ModularPow(object value, object exponent, object modulus)
            {
                return ((BigInt)value).ModPow((BigInt)exponent, (BigInt)modulus);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Multiply(object left, object right)
            {
                return (BigInt)left * (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool NotEquals(object left, object right)
            {
                return (BigInt)left != (BigInt)right;
            }

            /// <summary>
            /// Goes through the implicit int conversion below, so a negative value throws
            /// ArgumentOutOfRangeException instead of wrapping.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FromInt32(int value)
            {
                return (BigInt)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Subtract(object left, object right)
            {
                return (BigInt)left - (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Remainder(object left, object right)
            {
                return ((BigInt)left).Remainder((BigInt)right);
            }

            /// <summary>
            /// The uint operand first becomes a one-word BigInt through the implicit uint
            /// conversion, and is then compared with BigInt's inequality operator.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool NotEqualsUInt32(object left, uint right)
            {
                return (BigInt)left != (BigInt)right;
            }

            /// <summary>
            /// Fills the entire buffer, so its length sets how many random bytes are drawn.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void FillRandomBytes(object generator, object buffer)
            {
                ((RandomNumberGenerator)generator).GetBytes((byte[])buffer);
            }

            /// <summary>
            /// Array.Copy throws if either range runs past the end of its array or if the element
            /// types are incompatible.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyArray(object source, int sourceIndex, object destination, int destinationIndex, int length)
            {
                Array.Copy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
            }

            /// <summary>
            /// CryptoConfig returns null for a name it does not know, so callers get null instead
            /// of an exception.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object MapNameToOid(object name)
            {
                return CryptoConfig.MapNameToOID((string)name);
            }

            /// <summary>
            /// With ignoreCase the comparison uses the current culture. The result is negative,
            /// zero or positive, like string.Compare.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int CompareStrings(object first, object second, bool ignoreCase)
            {
                return string.Compare((string)first, (string)second, ignoreCase);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ComputeHashBytes(object hashAlgorithm, object data)
            {
                return ((HashAlgorithm)hashAlgorithm).ComputeHash((byte[])data);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToBase64(object data)
            {
                return Convert.ToBase64String((byte[])data);
            }

            /// <summary>
            /// Throws FormatException if the text is not valid Base64.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FromBase64(object text)
            {
                return Convert.FromBase64String((string)text);
            }

            /// <summary>
            /// Resolves an integer token through Metadata.TypeResolver. GetTypeFromHandle then
            /// turns the handle into a Type, as ResolveHashAlgorithmId does.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static RuntimeTypeHandle ResolveTypeHandle(int token)
            {
                return Metadata.TypeResolver.ResolveTypeHandle(token);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
            {
                return Type.GetTypeFromHandle(handle);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void PerformStartup()
            {
                ResourceResolver.EnsureInitialized();
            }

            /// <summary>
            /// Copies the static data blob behind fieldHandle into the array. The array's element
            /// type and size must match that blob.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeArrayFromHandle(object array, RuntimeFieldHandle fieldHandle)
            {
                RuntimeHelpers.InitializeArray((Array)array, fieldHandle);
            }
        }

        internal partial class BigInt
        {
            /// <summary>
            /// Number of words in use. It can be smaller than the array's length, because the
            /// copy-with-length constructor allocates extra zeroed words.
            /// </summary>
            internal uint WordCount;

            /// <summary>
            /// Holds a uint[] typed as object, so every access casts it back.
            /// </summary>
            internal object Words;

            /// <summary>
            /// Allocates length zeroed words and counts all of them as in use.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt(Direction direction, uint length)
            {
                Words = new uint[length];
                WordCount = length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt(BigInt other)
            {
                Words = (uint[])CloneArray(other.Words);
                WordCount = other.WordCount;
            }

            /// <summary>
            /// Copies only other's used words into a new array of length words and leaves the
            /// higher words zero. If length is smaller than other.WordCount, the loop throws
            /// IndexOutOfRangeException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt(BigInt other, uint length)
            {
                Words = new uint[length];
                for (uint i = 0u; i < other.WordCount; i++)
                {
                    ((uint[])Words)[i] = ((uint[])other.Words)[i];
                }
                WordCount = other.WordCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt(byte[] data)
            {
                // One word per four bytes, plus one for a partial group. For example, 7 bytes give
                // 1 full word and leftover 3, so WordCount is 2. An empty array gives zero words.
                WordCount = (uint)(data.Length >> 2);
                int leftover = data.Length & 3;
                if (leftover != 0)
                {
                    WordCount++;
                }

                uint[] words = new uint[WordCount];
                Words = words;

                int index = 0;
                // Reads big-endian groups from the end of the array backward, so the last four
                // bytes become word 0. For bytes 01 02 03 04 05 06 07, position 6 gives words[0] =
                // 0x04050607, and the loop stops at position 2.
                for (int position = data.Length - 1; position >= 3; position -= 4)
                {
                    words[index] = (uint)(data[position - 3] << 24 | data[position - 2] << 16 | data[position - 1] << 8 | data[position]);
                    index++;
                }

                // Leftover bytes sit at the front of the array and are the most significant, so
                // they fill the top word. In the example above, words[1] = 0x010203. With leftover
                // 0 the loop has already filled every word.
                switch (leftover)
                {
                    case 1:
                        words[WordCount - 1u] = data[0];
                        break;
                    case 2:
                        words[WordCount - 1u] = (uint)(data[0] << 8 | data[1]);
                        break;
                    case 3:
                        words[WordCount - 1u] = (uint)(data[0] << 16 | data[1] << 8 | data[2]);
                        break;
                }

                Normalize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt(uint value)
            {
                // Always one word, even for zero, and unlike the ulong constructor this one does
                // not call Normalize.
                WordCount = 1u;
                Words = new uint[] { value };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt(ulong value)
            {
                // Splits the value into its low and high 32 bits. For example, 0x100000002 becomes
                // {2, 1}.
                Words = new uint[] { (uint)value, (uint)(value >> 32) };
                WordCount = 2u;
                Normalize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static implicit operator BigInt(uint value)
            {
                return new BigInt(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static implicit operator BigInt(int value)
            {
                // A negative int is rejected with ArgumentOutOfRangeException instead of being
                // reinterpreted as a large uint.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(ModuleLoader.DecryptConfigString(33004));
                }
                return new BigInt((uint)value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static implicit operator BigInt(ulong value)
            {
                return new BigInt(value);
            }
        }
    }
}
