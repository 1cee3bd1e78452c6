/*
 * Modular arithmetic on BigInt values against the shared modulus and divisor fields, which the
 * instance members read but never change. Normalize reduces a value in place in the manner of
 * Barrett reduction: the high words of the value are multiplied by divisor to estimate a quotient,
 * that quotient times the modulus is subtracted, and any remaining excess is removed by
 * subtracting the modulus. Remainder multiplies two values and then calls Normalize. Power repeats
 * Remainder to do square-and-multiply, and DivideMagnitude gives the difference of two values
 * modulo the modulus. The static helpers take object arguments and pass them to BigInt operators
 * or BigIntMath routines; several are named after a different operation than the one they perform.
 */
using System;
using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        internal sealed partial class CallbackHost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Normalize(BigInt value)
            {
                // With k the modulus word count, limit is k+1 and shift is k-1; a 4-word modulus
                // gives limit 5 and shift 3.
                BigInt mod = (BigInt)modulus;
                uint modLength = mod.DataLength;
                uint limit = modLength + 1u;
                uint shift = modLength - 1u;
                // A value with fewer words than the modulus is taken to be below it already, so it
                // is left unchanged.
                if (value.DataLength < modLength)
                {
                    return;
                }
                if (value.Data.Length < value.DataLength)
                {
                    throw new IndexOutOfRangeException(ResourceLoader.ModuleLoader.DecryptConfigString(33132));
                }
                BigInt mu = (BigInt)divisor;
                BigInt quotient = new BigInt(Direction.Positive, value.DataLength - shift + mu.DataLength);
                // This multiplies, not copies: value's words from shift upward times divisor's
                // words go into quotient. For an 8-word value and k=4, that is the 5 high words
                // times divisor.
                CopyRange(value.Data, shift, value.DataLength - shift, mu.Data, 0u, mu.DataLength, quotient.Data, 0u);
                // Cutting value to limit words keeps it modulo 2^(32*limit), which is the only
                // part the next subtraction needs. Trimming then removes leading zero words.
                value.DataLength = value.DataLength > limit ? limit : value.DataLength;
                ReleaseObject(value);
                BigInt product = new BigInt(Direction.Positive, limit);
                // Multiplies quotient's words above index limit, which is the estimate divided by
                // 2^(32*limit), by the modulus. Only the low limit words of the product are kept.
                CopyRangeInt(quotient.Data, (int)limit, (int)(quotient.DataLength - limit), mod.Data, 0, (int)mod.DataLength, product.Data, 0, (int)limit);
                ReleaseObject(product);
                // If the truncated product exceeds the truncated value, a direct subtraction would
                // go below zero.
                if (IsLessOrEqual(product, value))
                {
                    DivideInPlace(value, product);
                }
                else
                {
                    // wrap is 2^(32*limit), a single 1 in word limit. Subtracting product from it
                    // and adding the result to value equals adding that power and then subtracting
                    // product.
                    BigInt wrap = new BigInt(Direction.Positive, limit + 1u);
                    wrap.Data[limit] = 1u;
                    DivideInPlace(wrap, product);
                    PowerInPlace(value, wrap);
                }
                // Repeated subtraction of the modulus brings the value below it.
                while (IsGreaterOrEqual(value, mod))
                {
                    DivideInPlace(value, mod);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt Remainder(BigInt left, BigInt right)
            {
                // A zero operand short-circuits to zero without multiplying.
                if (IsEqualTo(left, 0u))
                {
                    return (BigInt)ToObject(0);
                }
                if (IsEqualTo(right, 0u))
                {
                    return (BigInt)ToObject(0);
                }
                // Only operands strictly greater than the modulus are reduced first; an operand
                // equal to it is multiplied as is.
                if (IsGreater(left, modulus))
                {
                    left = (BigInt)Modulo(left, modulus);
                }
                if (IsGreater(right, modulus))
                {
                    right = (BigInt)Modulo(right, modulus);
                }
                BigInt result = (BigInt)Multiply(left, right);
                // Normalize reduces the new product in place, and that same object is returned.
                Normalize(result);
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt DivideMagnitude(BigInt left, BigInt right)
            {
                // Computes (left - right) mod modulus from the magnitude of the difference. For
                // modulus 7, left 3 and right 5, the difference is 2, the order is Negative, and
                // the result is 7 - 2 = 5.
                Direction order = Compare(left, right);
                BigInt difference;
                switch (order)
                {
                    case Direction.Negative:
                        difference = (BigInt)Subtract(right, left);
                        break;
                    case Direction.Zero:
                        return (BigInt)ToObject(0);
                    case Direction.Positive:
                        difference = (BigInt)Subtract(left, right);
                        break;
                    default:
                        // Compare is expected to return only the three handled directions.
                        throw new Exception();
                }
                if (IsGreaterOrEqual(difference, modulus))
                {
                    // The cheaper Normalize is used only when the difference has fewer than twice
                    // the modulus word count. Otherwise the general % operator is used.
                    if (difference.DataLength < ((BigInt)modulus).DataLength << 1)
                    {
                        Normalize(difference);
                    }
                    else
                    {
                        difference = (BigInt)Modulo(difference, modulus);
                    }
                }
                if (order == Direction.Negative)
                {
                    difference = (BigInt)Subtract(modulus, difference);
                }
                return difference;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt Power(BigInt value, BigInt exponent)
            {
                // An exponent of zero gives 1 without reading value.
                BigInt result = new BigInt(1u);
                if (IsEqualTo(exponent, 0u))
                {
                    return result;
                }
                BigInt square = value;
                if (TestBit(exponent, 0))
                {
                    result = value;
                }
                // Scans the exponent from bit 1 up, squaring each time. For exponent 5 (binary
                // 101), bit 0 sets result to value, bit 1 only squares, and bit 2 squares again
                // and multiplies, giving value^5.
                for (int bit = 1; bit < BitCount(exponent); bit++)
                {
                    square = Remainder(square, square);
                    if (TestBit(exponent, bit))
                    {
                        result = Remainder(square, result);
                    }
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigInt PowerOfUInt(uint value, BigInt exponent)
            {
                // Wraps the uint in a BigInt and defers to Power.
                return Power(new BigInt(value), exponent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Divide(object left, object right)
            {
                return (BigInt)left / (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyRange(object source, uint sourceOffset, uint sourceLength, object other, uint otherOffset, uint otherLength, object target, uint targetOffset)
            {
                // Despite its name, this forwards to a range multiplication.
                BigIntMath.MultiplyRange(source, sourceOffset, sourceLength, other, otherOffset, otherLength, target, targetOffset);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReleaseObject(object value)
            {
                ((BigInt)value).Trim();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyRangeInt(object source, int sourceOffset, int sourceLength, object other, int otherOffset, int otherLength, object target, int targetOffset, int targetLength)
            {
                // A low-part multiply whose output is capped at targetLength words.
                BigIntMath.MultiplyLow(source, sourceOffset, sourceLength, other, otherOffset, otherLength, target, targetOffset, targetLength);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsLessOrEqual(object left, object right)
            {
                return (BigInt)left <= (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DivideInPlace(object target, object value)
            {
                // Subtracts value from target in place.
                BigIntMath.SubtractInPlace(target, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void PowerInPlace(object target, object value)
            {
                // Adds value to target in place.
                BigIntMath.AddInPlace(target, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsGreaterOrEqual(object left, object right)
            {
                return (BigInt)left >= (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsEqualTo(object left, uint right)
            {
                return (BigInt)left == right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToObject(int value)
            {
                return (BigInt)value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsGreater(object left, object right)
            {
                return (BigInt)left > (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Modulo(object left, object right)
            {
                return (BigInt)left % (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Multiply(object left, object right)
            {
                return (BigInt)left * (BigInt)right;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Direction Compare(object left, object right)
            {
                // Returns the sign of left relative to right as a Direction.
                return BigIntMath.CompareValues(left, right);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Subtract(object left, object right)
            {
                return (BigInt)left - (BigInt)right;
            }
        }
    }
}
