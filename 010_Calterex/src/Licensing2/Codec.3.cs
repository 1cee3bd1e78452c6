using ResourceLoader;

namespace Licensing2
{
    sealed internal partial class Codec
    {
        /// <summary>
        /// Builds up to four parts in the fixed order CreateBuffer, CreateKey, CreateIv, CreateMac.
        /// Each separator is fetched only when text already precedes it, so the result never starts
        /// with one. With all switches false the result is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static internal string BuildHeaderText(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            // Starting empty means the GetLength checks below stay false until some part has been
            // appended. A later part then opens the text with no leading separator.
            string result = "";
            if (includeFirst)
            {
                result = (string)CreateBuffer();
            }
            if (includeSecond)
            {
                // The check looks at the accumulated text, not the switch. So if the first part is
                // enabled but comes back empty, the second part is still appended without a
                // separator.
                if (GetLength(result) > 0)
                {
                    // Each position reads its own config entry for its separator. Changing one
                    // entry id alters only that gap between parts.
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28886));
                }
                result = (string)ConcatStrings(result, CreateKey());
            }
            if (includeThird)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28892));
                }
                result = (string)ConcatStrings(result, CreateIv());
            }
            if (includeFourth)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28898));
                }
                result = (string)ConcatStrings(result, CreateMac());
            }
            return result;
        }

        /// <summary>
        /// Same scheme as BuildHeaderText, but the first part comes from CreateCipher and the
        /// separators come from their own config entries. Header and footer can therefore differ in
        /// both the opening part and the joiners.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static internal string BuildFooterText(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = (string)CreateCipher();
            }
            if (includeSecond)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28904));
                }
                result = (string)ConcatStrings(result, CreateKey());
            }
            if (includeThird)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28910));
                }
                result = (string)ConcatStrings(result, CreateIv());
            }
            if (includeFourth)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28916));
                }
                result = (string)ConcatStrings(result, CreateMac());
            }
            return result;
        }

        /// <summary>
        /// The order here is CreateBuffer, CreateDigest, CreateSigner, CreateCipher. A separator
        /// goes in only between parts that are both present, so two enabled parts yield exactly one
        /// separator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static internal string BuildMessageText(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = (string)CreateBuffer();
            }
            if (includeSecond)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28922));
                }
                result = (string)ConcatStrings(result, CreateDigest());
            }
            if (includeThird)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28928));
                }
                result = (string)ConcatStrings(result, CreateSigner());
            }
            if (includeFourth)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28934));
                }
                result = (string)ConcatStrings(result, CreateCipher());
            }
            return result;
        }

        /// <summary>
        /// Matches BuildMessageText except that the last part comes from CreateReader and the
        /// separators have their own entries. Keep the order of the steps, because callers get the
        /// parts in this sequence.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static internal string BuildLabelText(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = (string)CreateBuffer();
            }
            if (includeSecond)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28940));
                }
                result = (string)ConcatStrings(result, CreateDigest());
            }
            if (includeThird)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28946));
                }
                result = (string)ConcatStrings(result, CreateSigner());
            }
            if (includeFourth)
            {
                if (GetLength(result) > 0)
                {
                    result = (string)ConcatStrings(result, ModuleLoader.DecryptConfigString(28952));
                }
                result = (string)ConcatStrings(result, CreateReader());
            }
            return result;
        }
    }
}
