/*
 * Divides multiword unsigned integers and shifts them left by bits. BuildTables does schoolbook
 * long division, producing one 32-bit quotient word per step from the top down and returning the
 * quotient and remainder as a two-element array. Before the loop, both operands are passed through
 * ShiftLeft by the divisor's leading-zero count, and afterwards the remainder is passed through
 * ShiftRight by the same amount. CreateTable builds a new value moved left by whole words and
 * bits, with one spare top word.
 */
using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        private sealed partial class BigIntMath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BigInt[] BuildTables(object dividend, object divisor)
            {
                // A Negative result here yields quotient 0 and a copy of the dividend as the
                // remainder, the answer when the dividend is smaller than the divisor.
                if (InvokeDispatch(dividend, divisor) == Direction.Negative)
                {
                    BigInt[] trivial = new BigInt[2];
                    trivial[0] = (BigInt)BoxAsHandle(0);
                    trivial[1] = new BigInt((BigInt)dividend);
                    return trivial;
                }

                Normalize(dividend);
                Normalize(divisor);

                BigInt dividendValue = (BigInt)dividend;
                BigInt divisorValue = (BigInt)divisor;
                if (divisorValue.Length == 1u)
                {
                    // Single-word divisors skip the estimation loop below, which reads the
                    // divisor's second-highest word.
                    return (BigInt[])ApplyUnsigned(dividend, ((uint[])divisorValue.Data)[0]);
                }

                uint remainderLength = dividendValue.Length + 1u;
                int divisorLength = (int)divisorValue.Length + 1;
                uint mask = 2147483648u;
                uint topWord = ((uint[])divisorValue.Data)[divisorValue.Length - 1u];
                int shift = 0;
                int resultPosition = (int)(dividendValue.Length - divisorValue.Length);

                // Counts leading zero bits of the divisor's top word; for 0x00F00000 the loop
                // stops with shift 8.
                while (mask != 0u && (topWord & mask) == 0u)
                {
                    shift++;
                    mask >>= 1;
                }

                BigInt quotient = new BigInt(Direction.Positive, dividendValue.Length - divisorValue.Length + 1u);
                BigInt remainder = (BigInt)ShiftLeft(dividend, shift);
                uint[] remainderData = (uint[])remainder.Data;

                divisor = ShiftLeft(divisor, shift);
                divisorValue = (BigInt)divisor;
                uint[] divisorData = (uint[])divisorValue.Data;

                // One quotient word per step: a 5-word dividend over a 2-word divisor gives 4
                // steps, filling quotient indices 3 down to 0.
                int steps = (int)(remainderLength - divisorValue.Length);
                int position = (int)remainderLength - 1;
                uint firstDivisorWord = divisorData[divisorValue.Length - 1u];
                ulong secondDivisorWord = divisorData[divisorValue.Length - 2u];

                while (steps > 0)
                {
                    // The top two remainder words divided by the top divisor word give a first
                    // guess at the quotient word.
                    ulong current = ((ulong)remainderData[position] << 32) + remainderData[position - 1];
                    ulong estimate = current / firstDivisorWord;
                    ulong estimateRemainder = current % firstDivisorWord;

                    // The guess is lowered while it equals 2^32, which does not fit a word, or
                    // while the third remainder word and second divisor word show it too large.
                    // The loop stops once the running remainder reaches 2^32, because the guess
                    // can no longer be too large.
                    while (estimate == 4294967296ul || estimate * secondDivisorWord > (estimateRemainder << 32) + remainderData[position - 2])
                    {
                        estimate--;
                        estimateRemainder += firstDivisorWord;
                        if (estimateRemainder >= 4294967296ul)
                        {
                            break;
                        }
                    }

                    uint divisorIndex = 0u;
                    int remainderIndex = position - divisorLength + 1;
                    ulong carry = 0ul;
                    uint digit = (uint)estimate;
                    // Subtracts digit times the divisor from the remainder window, with borrow
                    // folded into carry. A wrapped word comes out larger than before, which
                    // signals a borrow.
                    do
                    {
                        carry += (ulong)divisorData[divisorIndex] * (ulong)digit;
                        uint previous = remainderData[remainderIndex];
                        remainderData[remainderIndex] -= (uint)carry;
                        carry >>= 32;
                        if (remainderData[remainderIndex] > previous)
                        {
                            carry++;
                        }
                        divisorIndex++;
                        remainderIndex++;
                    }
                    while ((long)divisorIndex < divisorLength);

                    remainderIndex = position - divisorLength + 1;
                    divisorIndex = 0u;

                    // A leftover carry means the guess was one too large and the window went
                    // negative, so the digit is lowered and the divisor is added back once.
                    if (carry != 0ul)
                    {
                        digit--;
                        ulong sum = 0ul;
                        do
                        {
                            sum = (ulong)remainderData[remainderIndex] + (ulong)divisorData[divisorIndex] + sum;
                            remainderData[remainderIndex] = (uint)sum;
                            sum >>= 32;
                            divisorIndex++;
                            remainderIndex++;
                        }
                        while ((long)divisorIndex < divisorLength);
                    }

                    ((uint[])quotient.Data)[resultPosition--] = digit;
                    position--;
                    steps--;
                }

                Normalize(quotient);
                Normalize(remainder);

                BigInt[] result = new BigInt[2];
                result[0] = quotient;
                result[1] = remainder;

                // The remainder is still scaled by the normalizing shift, so ShiftRight by shift
                // is applied to it.
                if (shift != 0)
                {
                    result[1] = (BigInt)ShiftRight(result[1], shift);
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BigInt CreateTable(object value, int shift)
            {
                BigInt source = (BigInt)value;
                // With shift 0 this is a copy with room for one more word.
                if (shift == 0)
                {
                    return new BigInt(source, source.Length + 1u);
                }

                // Splits the shift into whole words and bits; 37 gives wordShift 1 and shift 5.
                int wordShift = shift >> 5;
                shift &= 31;

                BigInt result = new BigInt(Direction.Positive, source.Length + 1u + (uint)wordShift);
                uint[] sourceData = (uint[])source.Data;
                uint[] resultData = (uint[])result.Data;
                uint index = 0u;
                uint length = source.Length;

                if (shift != 0)
                {
                    uint carry = 0u;
                    for (; index < length; index++)
                    {
                        uint word = sourceData[index];
                        resultData[index + wordShift] = word << shift | carry;
                        // The bits pushed out of each word are carried into the low bits of the
                        // next result word. The last carry fills the spare top word.
                        carry = word >> 32 - shift;
                    }
                    resultData[index + wordShift] = carry;
                }
                else
                {
                    for (; index < length; index++)
                    {
                        resultData[index + wordShift] = sourceData[index];
                    }
                }

                Normalize(result);
                return result;
            }
        }
    }
}
