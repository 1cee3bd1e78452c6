/*
 * Turns text back into numbers and strings in two ways: by reading character codes directly as
 * little-endian bytes, or by reading characters of the standard Base64 alphabet, six bits each.
 * Helpers with the "2" suffix use the alphabet; they return -1 or "-1" on any character outside it
 * rather than throwing. Decode does the general text decoding, and Decode2 puts a six-character
 * length header in front of the same format. The file helpers read a whole file through the Visual
 * Basic file-number API with number 1 and pass the text to Decode or Decode2, turning every error
 * into "-1".
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace Torvotor.Blackbox
{
    internal sealed partial class modDecode
    {
        /// <summary>
        /// A character's position in this string, counted from 0, is its six-bit value; InStr
        /// returns 1-based positions and 0 when not found, so subtracting 1 gives -1 for a
        /// character not in the set.
        /// </summary>
        const string charset = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz+/";
        const string pad = "=";

        /// <summary>
        /// Reads the codes of the first four characters as little-endian bytes; for example, codes
        /// 1, 2, 0, 0 give 1 + 2 × 256 = 513. The checked cast throws OverflowException once the
        /// fourth code is 128 or more.
        /// </summary>
        public static int StringToLong(string s)
        {
            return checked((int)Math.Round((Math.Pow(2, 24) * Strings.Asc(Strings.Mid(s, 4, 1))) +
                        (Math.Pow(2, 16) * Strings.Asc(Strings.Mid(s, 3, 1))) +
                        (Math.Pow(2, 8) * Strings.Asc(Strings.Mid(s, 2, 1))) +
                        (Math.Pow(2, 0) * Strings.Asc(Strings.Mid(s, 1, 1)))));
        }

        /// <summary>
        /// Decodes six alphabet characters into four little-endian bytes and returns them as an
        /// int; for example, "AQAAAA" gives 1. The last byte must not exceed 0x7f, so a valid
        /// result is never negative and -1 is unambiguous.
        /// </summary>
        public static int StringToLong2(string s)
        {
            int buffer = checked(Strings.InStr(charset, Strings.Mid(s, 1, 1), CompareMethod.Binary) - 1);
            if (buffer == -1)
                return -1;

            int rest;
            int next = checked(Strings.InStr(charset, Strings.Mid(s, 2, 1), CompareMethod.Binary) - 1);
            if (next == -1)
                return -1;

            // Byte 0 is the six bits of the first character followed by the top two bits of the
            // second.
            int output = checked(buffer * 4 + (next / 16));
            rest = next % 16;

            buffer = checked(Strings.InStr(charset, Strings.Mid(s, 3, 1), CompareMethod.Binary) - 1);
            if (buffer == -1)
                return -1;

            // Byte 1 is the low four bits of the second character and the top four bits of the
            // third, shifted into bits 8 to 15.
            output = checked((int)Math.Round(output + ((rest * 16) + (buffer / 4)) * 256d));
            rest = buffer % 4;

            buffer = checked(Strings.InStr(charset, Strings.Mid(s, 4, 1), CompareMethod.Binary) - 1);
            if (buffer == -1)
                return -1;

            // Byte 2 is the low two bits of the third character followed by all six bits of the
            // fourth.
            output = checked((int)Math.Round(output + ((rest * 64) + buffer) * 65536d));
            buffer = checked(Strings.InStr(charset, Strings.Mid(s, 5, 1), CompareMethod.Binary) - 1);
            if (buffer == -1)
                return -1;

            next = checked(Strings.InStr(charset, Strings.Mid(s, 6, 1), CompareMethod.Binary) - 1);
            // Rejects any top byte above 0x7f, so the value always fits a positive int.
            if ((next == -1) || (checked(buffer * 4 + (next / 16)) > 0x7f))
                return -1;

            output = checked((int)Math.Round(output + ((buffer * 4 + (next / 16)) * 16777216d)));
            return output;
        }

        /// <summary>
        /// Two-character version of StringToLong; codes 0x34 and 0x12 give 0x1234 = 4660. The
        /// checked cast throws OverflowException when the second code is 128 or more.
        /// </summary>
        public static short StringToInteger(string s)
        {
            return checked((short)(int)Math.Round((Math.Pow(2, 8) * Strings.Asc(Strings.Mid(s, 2, 1))) +
                        (Math.Pow(2, 0) * Strings.Asc(Strings.Mid(s, 1, 1)))));
        }

        /// <summary>
        /// Decodes three alphabet characters into two little-endian bytes, the same way as the
        /// start of StringToLong2; for example, "AQA" gives 1.
        /// </summary>
        public static short StringToInteger2(string s)
        {

            int buffer = checked(Strings.InStr(charset, Strings.Mid(s, 1, 1), CompareMethod.Binary) - 1);
            if (buffer == -1)
                return -1;

            int rest;
            int next = checked(Strings.InStr(charset, Strings.Mid(s, 2, 1), CompareMethod.Binary) - 1);
            if (next == -1)
                return -1;

            int output = checked(buffer * 4 + (next / 16));
            rest = next % 16;

            buffer = checked(Strings.InStr(charset, Strings.Mid(s, 3, 1), CompareMethod.Binary) - 1);
            if (buffer == -1)
                return -1;

            // The result can reach 65535. The checked short cast below throws OverflowException
            // when the high byte is 0x80 or more.
            output = checked((int)Math.Round(output + ((rest * 16) + (buffer / 4)) * 256d));

            return checked((short)output);
        }

        /// <summary>
        /// Reads the value in thousandths, so "AQAAAA" gives 0.001; invalid input gives -1 / 1000 =
        /// -0.001.
        /// </summary>
        public static double StringToFloat2(string s)
        {
            return StringToLong2(s) / 1000d;
        }

        /// <summary>
        /// Decodes text written in the 64-symbol charset, four characters to three bytes with the
        /// same bit order as StringToLong2 (e.g. "QUJD" gives "ABC"). Line breaks, spaces and tabs
        /// are skipped and the pad "=" ends the data; any other character outside the charset
        /// gives "-1".
        /// </summary>
        public static string Decode(string s)
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();
            int[] group = new int[4];
            int count = 0;
            int idx;
            for (idx = 1; idx <= Strings.Len(s); idx++)
            {
                string c = Strings.Mid(s, idx, 1);
                if (c == pad)
                    break;
                if (c == "\r" || c == "\n" || c == " " || c == "\t")
                    continue;
                int buffer = checked(Strings.InStr(charset, c, CompareMethod.Binary) - 1);
                if (buffer == -1)
                    return "-1";
                // Group slots are reused for every four characters, and count tracks how many
                // slots hold data.
                group[count] = buffer;
                count++;
                if (count == 4)
                {
                    // Each byte becomes one character with a code from 0 to 255.
                    output.Append(Strings.ChrW(group[0] * 4 + (group[1] / 16)));
                    output.Append(Strings.ChrW((group[1] % 16) * 16 + (group[2] / 4)));
                    output.Append(Strings.ChrW((group[2] % 4) * 64 + group[3]));
                    count = 0;
                }
            }
            // A last group of two or three characters carries one or two more bytes.
            if (count == 1)
                return "-1";
            if (count >= 2)
                output.Append(Strings.ChrW(group[0] * 4 + (group[1] / 16)));
            if (count == 3)
                output.Append(Strings.ChrW((group[1] % 16) * 16 + (group[2] / 4)));
            return output.ToString();
        }

        /// <summary>
        /// The second format starts with six charset characters holding the decoded length (read
        /// by StringToLong2), followed by the data as Decode reads it. Gives "-1" when the length
        /// cannot be read or the data is shorter than it says.
        /// </summary>
        public static string Decode2(string s)
        {
            // Fewer than six characters cannot hold the length header.
            if (Strings.Len(s) < 6)
                return "-1";
            int length = StringToLong2(Strings.Left(s, 6));
            if (length == -1)
                return "-1";
            string data = Decode(Strings.Mid(s, 7));
            // Extra decoded characters are dropped. For example, "AwAAAA" followed by "QUJD"
            // declares length 3 and returns all three decoded characters.
            if (data == "-1" || Strings.Len(data) < length)
                return "-1";
            return Strings.Left(data, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static string DecodeFromFile(string Filnamn)
        {
            string result;

            ProjectData.ClearProjectError();
            try
            {
                // FileLen throws for a missing file, which the catch turns into "-1"; an empty
                // file also gives "-1".
                if (FileSystem.FileLen(Filnamn) > 0)
                {
                    // Uses the fixed file number 1, opens the file in binary mode and reads LOF(1)
                    // characters, which is the whole file.
                    FileSystem.FileOpen(1, Filnamn, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
                    string filecontent = FileSystem.InputString(1, checked((int)FileSystem.LOF(1)));
                    FileSystem.FileClose(new int[]{1});
                    result = Decode(filecontent);
                }
                else
                {
                    result = "-1";
                    // FileClose with no numbers closes every file opened through FileOpen in this
                    // assembly, not just number 1.
                    FileSystem.FileClose(new int[0]);
                }
            }
            catch (Exception exception) {
                // The error is recorded in the Visual Basic Err state and then cleared, so callers
                // see only the "-1" result.
                ProjectData.SetProjectError(exception);
                result = "-1";
                FileSystem.FileClose(new int[0]);
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Same flow as DecodeFromFile, except that the content goes through Decode2, so the file
        /// must begin with the six-character length header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static string DecodeFromFile2(string Filnamn)
        {
            string result;
            ProjectData.ClearProjectError();
            try
            {
                if (FileSystem.FileLen(Filnamn) > 0)
                {
                    FileSystem.FileOpen(1, Filnamn, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
                    string filecontent = FileSystem.InputString(1, checked((int)FileSystem.LOF(1)));
                    FileSystem.FileClose(new int[]{1});
                    result = Decode2(filecontent);
                }
                else
                {
                    result = "-1";
                    FileSystem.FileClose(new int[0]);
                }
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                result = "-1";
                FileSystem.FileClose(new int[0]);
                ProjectData.ClearProjectError();
            }
            return result;
        }
    }
}
