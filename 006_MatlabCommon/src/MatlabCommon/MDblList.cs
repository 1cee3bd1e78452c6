/*
 * Emulates one-based MATLAB vectors and matrices on .NET arrays. Each container allocates one
 * extra slot per dimension, so indices 1..N address the data directly. The indexers do no
 * translation, so callers pass MATLAB indices. MDblList converts to and from zero-based double
 * arrays through SetValues and GetValues. MDblArray and MIntArray offer element-wise arithmetic
 * that returns new objects of the same size, plus reductions over the 1-based data range. The
 * Zeros and Ones subclasses only prefill that data range.
 */
using System;

namespace MatlabCommon
{
    /// <summary>
    /// Stores a double vector of MATLAB length N in an array of N+1 elements, so list[1]..list[N]
    /// are its elements.
    /// </summary>
    public class MDblList
    {
        /// <summary>
        /// Has length matlabLength + 1; SetValues, GetValues, SetValue, Copy and
        /// SetValueOnNextFreePosition touch only indices 1..N.
        /// </summary>
        private double[] innerList;
        /// <summary>
        /// the length of the array in Matlab
        /// </summary>
        private int matlabLength;

        /// <summary>
        /// A new list starts as zeros because .NET zero-initializes arrays; for example, length 3
        /// allocates 4 slots.
        /// </summary>
        public MDblList(int length)
        {
            this.matlabLength = length;
            this.innerList = new double[this.matlabLength + 1];
        }

        /// <summary>
        /// The length comes from values.Length, and values[0] lands at index 1. A null array throws
        /// NullReferenceException on .Length.
        /// </summary>
        public MDblList(double[] values)
        {
            this.matlabLength = values.Length;
            this.innerList = new double[this.matlabLength + 1];
            this.SetValues(values);
        }

        /// <summary>
        /// Builds MATLAB [values1(lowIdx1:upperIdx1), values2(lowIdx2:upperIdx2)] with inclusive
        /// bounds and MATLAB indices. For example, 2..4 and 1..2 give size1=3 and size2=2, a length
        /// of 5, and values1[2], values1[3], values1[4], values2[1], values2[2] at indices 1..5. A
        /// range with upper = low - 1 contributes nothing.
        /// </summary>
        public MDblList(MDblList values1, int lowIdx1, int upperIdx1, MDblList values2, int lowIdx2, int upperIdx2)
        {
            int size1 = upperIdx1 - lowIdx1 + 1;
            int size2 = upperIdx2 - lowIdx2 + 1;
            this.matlabLength = size1 + size2;
            this.innerList = new double[this.matlabLength + 1];
            for (int i = 0; i < size1; i++)
            {
                this.innerList[1 + i] = values1[lowIdx1 + i];
            }
            for (int i = 0; i < size2; i++)
            {
                this.innerList[1 + size1 + i] = values2[lowIdx2 + i];
            }
        }

        /// <summary>
        /// Builds [first, values(lowIdx:upperIdx)]; for example, first=7 with indices 3..5 gives
        /// length 4, with 7 at index 1 and values[3] at index 2.
        /// </summary>
        public MDblList(double first, MDblList values, int lowIdx, int upperIdx)
        {
            int size = upperIdx - lowIdx + 1;
            this.matlabLength = 1 + size;
            this.innerList = new double[this.matlabLength + 1];
            this.innerList[1] = first;
            for (int i = 0; i < size; i++)
            {
                this.innerList[2 + i] = values[lowIdx + i];
            }
        }

        /// <summary>
        /// This is N, the last valid MATLAB index, not the backing length N+1.
        /// </summary>
        public int MaxIndex
        {
            get { return this.matlabLength; }
        }

        /// <summary>
        /// The index goes straight to the backing array, so the valid range is 0..N, with 0 being
        /// the spare slot; N+1 throws IndexOutOfRangeException.
        /// </summary>
        public double this[int i]
        {
            get { return this.innerList[i]; }
            set
            {
                this.innerList[i] = value;
            }
        }

        /// <summary>
        /// Copies indices 1..N into a new list of the same length; slot 0 of the copy stays 0.
        /// </summary>
        public MDblList Copy()
        {
            MDblList copy = new MDblList(this.matlabLength);
            for (int i = 1; i < this.matlabLength + 1; i++)
            {
                copy[i] = this.innerList[i];
            }
            return copy;
        }

        /// <summary>
        /// values must be at least as long as this list
        /// </summary>
        /// <param name="values"></param>
        public void SetValues(double[] values)
        {
            // Copies values[0..N-1] into indices 1..N. A shorter array throws partway through,
            // after the earlier entries have already been overwritten.
            int valueLength = values.Length;
            int listLength = this.matlabLength;
            for (int i = 0; i < listLength; i++)
            {
                this.innerList[i + 1] = values[i];
            }
        }

        /// <summary>
        /// Returns a new zero-based array of length N with result[i] = this[i+1], so callers can
        /// change it without affecting the list.
        /// </summary>
        public double[] GetValues()
        {
            double[] values = new double[this.matlabLength];
            for (int i = 0; i < this.matlabLength; i++)
            {
                values[i] = this.innerList[i + 1];
            }
            return values;
        }

        /// <summary>
        /// Sets the same value on all values
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(double value)
        {
            // Only indices 1..N are set; slot 0 keeps its value.
            for (int i = 0; i < this.matlabLength; i++)
            {
                this.innerList[i + 1] = value;
            }
        }

        /// <summary>
        /// Set the same value once - on the next free (unset, value =0) position
        /// </summary>
        /// <param name="value"></param>
        public void SetValueOnNextFreePosition(double value)
        {
            // Writes into the first entry exactly equal to 0 and stops; if no entry is 0, nothing
            // changes. Writing 0 leaves the slot still free. For example, [3,0,5,0] with 9 becomes
            // [3,9,5,0].
            for (int i = 0; i < this.matlabLength; i++)
            {
                if (this.innerList[i + 1] == 0)
                {
                    this.innerList[i + 1] = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Averages innerList[lower..upper] inclusive with raw indices, so lower=0 includes the
        /// spare slot. For example, Mean(2,4) of [1,2,3,4] is (2+3+4)/3 = 3. If upper &lt; lower,
        /// count is 0 and the result is NaN.
        /// </summary>
        public double Mean(int lower, int upper)
        {
            double sum = 0;
            double count = 0;
            for (int i = lower; i <= upper; i++)
            {
                sum += this.innerList[i];
                count++;
            }
            return sum / count;
        }
    }

    /// <summary>
    /// Fills 1..N with 0, giving the same contents as a new MDblList of that length.
    /// </summary>
    public class MDblZerosList : MDblList
    {
        public MDblZerosList(int length)
            : base(length)
        {
            this.SetValue(0);
        }
    }

    /// <summary>
    /// Stores an X by Y double matrix in an (X+1) by (Y+1) array, addressed with indices 1..X and
    /// 1..Y.
    /// </summary>
    public class MDblArray
    {
        private double[,] innerArray;

        private int matlabSizeX;
        private int matlabSizeY;

        public MDblArray(int sizeX, int sizeY)
        {
            this.matlabSizeX = sizeX;
            this.matlabSizeY = sizeY;
            this.innerArray = new double[this.matlabSizeX + 1, this.matlabSizeY + 1];
        }

        public int MaxIndexX
        {
            get { return this.matlabSizeX; }
        }

        public int MaxIndexY
        {
            get { return this.matlabSizeY; }
        }

        public double this[int i, int j]
        {
            get { return this.innerArray[i, j]; }
            set
            {
                this.innerArray[i, j] = value;
            }
        }

        /// <summary>
        /// Buffer.BlockCopy copies the whole backing array, including row and column 0, as raw
        /// bytes: (X+1)*(Y+1) elements times 8 bytes. Both arrays have the same dimensions, so
        /// their layouts match.
        /// </summary>
        public MDblArray Copy()
        {
            MDblArray copy = new MDblArray(this.matlabSizeX, this.matlabSizeY);
            Buffer.BlockCopy(this.innerArray, 0, copy.innerArray, 0, this.innerArray.Length * sizeof(Double));
            return copy;
        }

        /// <summary>
        /// Sets the same value on all values
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(double value)
        {
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    this.innerArray[i, j] = value;
                }
            }
        }

        /// <summary>
        /// Returns a new array and leaves this one unchanged. The element-wise methods below write
        /// only 1..X by 1..Y, so row and column 0 of each result stay 0.
        /// </summary>
        public MDblArray Multiply(double value)
        {
            MDblArray retVal = new MDblArray(this.matlabSizeX, this.matlabSizeY);
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] * value;
                }
            }
            return retVal;
        }
        /// <summary>
        /// This is an element-wise product, not a matrix product. The loop bounds come from this
        /// array, so a smaller operand makes its indexer throw.
        /// </summary>
        public MDblArray Multiply(MDblArray multiplicator)
        {
            MDblArray retVal = new MDblArray(this.matlabSizeX, this.matlabSizeY);
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] * multiplicator[i, j];
                }
            }
            return retVal;
        }
        /// <summary>
        /// Computes this[i,j] / dividend[i,j] element by element; a zero element gives Infinity or
        /// NaN under double arithmetic, not an exception.
        /// </summary>
        public MDblArray Divide(MDblArray dividend)
        {
            MDblArray retVal = new MDblArray(this.matlabSizeX, this.matlabSizeY);
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] / dividend[i, j];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Element-wise sum, with the same size requirement on the operand as Multiply.
        /// </summary>
        public MDblArray Add(MDblArray summand)
        {
            MDblArray retVal = new MDblArray(this.matlabSizeX, this.matlabSizeY);
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] + summand[i, j];
                }
            }
            return retVal;
        }

        public MDblArray Minus(MDblArray subtract)
        {
            MDblArray retVal = new MDblArray(this.matlabSizeX, this.matlabSizeY);
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] - subtract[i, j];
                }
            }
            return retVal;
        }



        /// <summary>
        /// Averages the inclusive block exactly as given, so row or column 0 is included if
        /// requested. For example, X 1..2 with Y 1..1 averages two elements, and an empty block
        /// gives 0/0 = NaN.
        /// </summary>
        public double Mean(int lowerX, int upperX, int lowerY, int upperY)
        {
            double sum = 0;
            double count = 0;
            for (int i = lowerX; i <= upperX; i++)
            {
                for (int j = lowerY; j <= upperY; j++)
                {
                    sum += this.innerArray[i, j];
                    count++;
                }
            }
            return sum / count;
        }



        /// <summary>
        /// Sums only the data range 1..X by 1..Y.
        /// </summary>
        public double Sum()
        {
            double sum = 0;
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    sum += this.innerArray[i, j];
                }
            }
            return sum;
        }

        /// <summary>
        /// Starts from Double.MinValue, so an array with no data elements returns it. Math.Max
        /// propagates NaN, so any NaN element makes the result NaN.
        /// </summary>
        public double Max()
        {
            double max = Double.MinValue;
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    max = Math.Max(this.innerArray[i, j], max);
                }
            }
            return max;
        }

        /// <summary>
        /// Mirrors Max, starting from Double.MaxValue, with the same NaN behaviour.
        /// </summary>
        public double Min()
        {
            double min = Double.MaxValue;
            for (int i = 1; i < this.matlabSizeX + 1; i++)
            {
                for (int j = 1; j < this.matlabSizeY + 1; j++)
                {
                    min = Math.Min(this.innerArray[i, j], min);
                }
            }
            return min;
        }
    }

    public class MDblZeros : MDblArray
    {
        /// <summary>
        /// zero array
        /// </summary>
        /// <param name="sizeX">first dimension</param>
        /// <param name="sizeY">second dimension</param>
        public MDblZeros(int sizeX, int sizeY)
            : base(sizeX, sizeY)
        {
            this.SetValue(0);
        }
    }

    /// <summary>
    /// Only 1..X by 1..Y are set to 1, so a 2 by 3 MDblOnes has Sum() = 6 even though its backing
    /// array is 3 by 4.
    /// </summary>
    public class MDblOnes : MDblArray
    {
        /// <summary>
        /// 1-array
        /// </summary>
        /// <param name="sizeX">first dimension</param>
        /// <param name="sizeY">second dimension</param>
        public MDblOnes(int sizeX, int sizeY)
            : base(sizeX, sizeY)
        {
            this.SetValue(1);
        }
    }


    /// <summary>
    /// Mirrors MDblArray for int elements, but has no Divide. Its arithmetic and Sum wrap silently
    /// on overflow in the default unchecked context.
    /// </summary>
    public class MIntArray
    {
        private int[,] innerArray;

        private int innerSizeX;
        private int innerSizeY;

        public MIntArray(int sizeX, int sizeY)
        {
            this.innerSizeX = sizeX;
            this.innerSizeY = sizeY;
            this.innerArray = new int[this.innerSizeX + 1, this.innerSizeY + 1];
        }

        public int MaxIndexX
        {
            get { return this.innerSizeX; }
        }

        public int MaxIndexY
        {
            get { return this.innerSizeY; }
        }

        public int this[int i, int j]
        {
            get { return this.innerArray[i, j]; }
            set
            {
                this.innerArray[i, j] = value;
            }
        }

        public MIntArray Copy()
        {
            MIntArray copy = new MIntArray(this.innerSizeX, this.innerSizeY);
            // The byte count is the element count times sizeof(int), which is 4.
            Buffer.BlockCopy(this.innerArray, 0, copy.innerArray, 0, this.innerArray.Length * sizeof(int));
            return copy;
        }

        /// <summary>
        /// Sets the same value on all values
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(int value)
        {
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    this.innerArray[i, j] = value;
                }
            }
        }

        public MIntArray Multiply(int value)
        {
            MIntArray retVal = new MIntArray(this.innerSizeX, this.innerSizeY);
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] * value;
                }
            }
            return retVal;
        }
        public MIntArray Multiply(MIntArray multiplicator)
        {
            MIntArray retVal = new MIntArray(this.innerSizeX, this.innerSizeY);
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] * multiplicator[i, j];
                }
            }
            return retVal;
        }

        public MIntArray Add(MIntArray summand)
        {
            MIntArray retVal = new MIntArray(this.innerSizeX, this.innerSizeY);
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] + summand[i, j];
                }
            }
            return retVal;
        }

        public MIntArray Minus(MIntArray subtract)
        {
            MIntArray retVal = new MIntArray(this.innerSizeX, this.innerSizeY);
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    retVal[i, j] = this.innerArray[i, j] - subtract[i, j];
                }
            }
            return retVal;
        }



        /// <summary>
        /// Accumulates in a double and returns a double average, so it does not wrap like Sum; an
        /// empty block gives NaN.
        /// </summary>
        public double Mean(int lowerX, int upperX, int lowerY, int upperY)
        {
            double sum = 0;
            double count = 0;
            for (int i = lowerX; i <= upperX; i++)
            {
                for (int j = lowerY; j <= upperY; j++)
                {
                    sum += this.innerArray[i, j];
                    count++;
                }
            }
            return sum / count;
        }



        public int Sum()
        {
            int sum = 0;
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    sum += this.innerArray[i, j];
                }
            }
            return sum;
        }

        /// <summary>
        /// Returns int.MinValue when there are no data elements; Min likewise returns int.MaxValue.
        /// </summary>
        public int Max()
        {
            int max = int.MinValue;
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    max = Math.Max(this.innerArray[i, j], max);
                }
            }
            return max;
        }

        public int Min()
        {
            int min = int.MaxValue;
            for (int i = 1; i < this.innerSizeX + 1; i++)
            {
                for (int j = 1; j < this.innerSizeY + 1; j++)
                {
                    min = Math.Min(this.innerArray[i, j], min);
                }
            }
            return min;
        }
    }

    /// <summary>
    /// MIntZeros and MIntOnes prefill only the data range with 0 or 1; row and column 0 stay 0.
    /// </summary>
    public class MIntZeros : MIntArray
    {
        /// <summary>
        /// zero array
        /// </summary>
        /// <param name="sizeX">first dimension</param>
        /// <param name="sizeY">second dimension</param>
        public MIntZeros(int sizeX, int sizeY)
            : base(sizeX, sizeY)
        {
            this.SetValue(0);
        }
    }

    public class MIntOnes : MIntArray
    {
        /// <summary>
        /// 1-array
        /// </summary>
        /// <param name="sizeX">first dimension</param>
        /// <param name="sizeY">second dimension</param>
        public MIntOnes(int sizeX, int sizeY)
            : base(sizeX, sizeY)
        {
            this.SetValue(1);
        }
    }
}
