using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Rotor.Crypto;
using Rotor.Definitions;
using Rotor.ProductData.Ini;

namespace Rotor.Basics
{
    public static class RotorUtils
    {
        /// <summary>
        /// Reads the init data.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="commandLine">The command line.</param>
        /// <param name="iniFileName">Name of the ini file.</param>
        public static string ReadInitData(string content, string commandLine, out String iniFileName)
        {
            // A missing ID tag comes back as "*", which makes GetIniData search the executable's
            // directory for the data file.
            return GetIniData(GetStringFromContent("ID='", content, "'"), commandLine,
                out iniFileName);
        }

        /// <summary>
        /// Gets the name of the ini file.
        /// </summary>
        public static string GetIniFileName()
        {   String iniFileName;
            // "*" forces the directory search, so this returns the name of whichever data file
            // that search finds.
            GetIniData("*","*",out iniFileName);
            return iniFileName;
        }

        /// <summary>
        /// Gets the ini data.
        /// </summary>
        /// <param name="ID">The id.</param>
        /// <param name="commandLine">The command line.</param>
        /// <param name="iniFileName">Name of the ini file.</param>
        /// <exception cref="System.Exception">validity expiered</exception>
        public static string GetIniData(string ID, string commandLine, out String iniFileName)
        {
            // Reading the content also resolves the file name, so this throws before any date
            // check if no file is found.
            string tempGetInitr = GetIniContent(ID, out iniFileName);
            string tempCdat = GetStringFromContent("CDat='", tempGetInitr, "'");

            string month = tempCdat.Substring(0, 2);
            if (string.CompareOrdinal(month, "12") < 0)
                month = "15";

            string day = tempCdat.Substring(3, 2);
            string year = tempCdat.Substring(tempCdat.Length - 4);

            string cdat = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", day, month, year);
            DateTime validity = new DateTime(int.Parse(year), int.Parse(day), int.Parse(month));
            // Stops when today is later than the date built from the CDat value; the exception
            // message carries that value in day/month/year order.
            if (DateTime.Today > validity)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "validity expiered({0})", cdat));
            }
            return tempGetInitr;
        }

        private static string GetIniContent(string ID, out String iniFileName)
        {
            var executingDirectoryPath = GetExecutingAssemblyDiretoryPath();
            // An explicit name is used as given, relative to the executable's directory; only
            // null, empty or "*" starts a search.
            ID = FindINIFile(ID, executingDirectoryPath);

            if (ID == null)
                throw new Exception("Could not find ini/ide file!");

            // Results are fetched through a cache keyed by the full path.
            var result = IniDataCacheStatic.Get(Path.Combine(executingDirectoryPath, ID));

            iniFileName = result.IniFileName;

            return result.IniFileContent;
        }

        public static String FindINIFile(string fileName, string path)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.Equals("*"))
            {
                // .ini files are preferred, and .ide files are tried only when no .ini file
                // matches.
                String result = GetValidIniIdeFile(Directory.GetFiles(path, "*.ini"));

                if (result == null)
                    result = GetValidIniIdeFile(Directory.GetFiles(path, "*.ide"));

                return result;
            }
            
            return fileName;
        }

        public static string GetValidIniIdeFile(string[] filePaths)
        {
            if (filePaths.Length == 0)
                return null;

            foreach (var filePath in filePaths)
            {
                // Only names like "aes rev 3.ini" match: no leading zero in the number, and the
                // name must end in .ini or .ide. The first match in GetFiles order wins.
                if (Regex.IsMatch(Path.GetFileName(filePath), @"aes rev [1-9][0-9]*\.((ini)|(ide))$"))
                    return filePath;
            }

            return null;
        }

        /// <summary>
        /// Gets the executing assembly diretory path.
        /// </summary>
        public static String GetExecutingAssemblyDiretoryPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Rounds the double to string.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string RoundDoubleToString(double value)
        {
            // Rounds halves away from zero, so 2.5 gives "3" and -2.5 gives "-3". Values outside
            // the Int32 range throw OverflowException.
            return Convert.ToInt32(Math.Round(value, MidpointRounding.AwayFromZero), CultureInfo.InvariantCulture)
                    .ToString();
        }

        /// <summary>
        /// Formats doubles the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="format">The format.</param>
        public static string RoundDoubleFormat(double? value, string format)
        {
            // Format "0" goes through the away-from-zero integer rounding instead of the format
            // string.
            if (value.HasValue && format.Equals("0"))
            {
                return RoundDoubleToString(value.Value);
            }
            if (value.HasValue)
            {
                // Builds a composite format string; "0.00" becomes "{0:0.00}", so 1.5 gives
                // "1.50". A null value gives an empty string.
                return string.Format(CultureInfo.InvariantCulture,
                    string.Format(CultureInfo.InvariantCulture, "{{0:{0}}}", format), value);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the ini content.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Content of ini</returns>
        /// <exception cref="System.IO.FileNotFoundException">file not found</exception>
        public static string ReadIniContent(string fileName)
        {
            // Read with the platform's default encoding.
            string fileContent = File.ReadAllText(fileName, Encoding.Default);
            byte[] key = new byte[]
                         {
                             0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00
                         };

            string decryptedString;

            // Only files ending in IDE, in any case, are decrypted; all others are read as plain
            // text.
            if (fileName.EndsWith("IDE", StringComparison.InvariantCultureIgnoreCase))
            {
                SimpleAES t = new SimpleAES(key);
                // The appended quotes make sure a closing quote follows the last value.
                decryptedString = t.Decrypt(fileContent) + "'''";
            }
            else
            {
                decryptedString = fileContent + "'''";
            }

            // Line breaks are removed so tags and values are searched in one continuous string.
            return decryptedString.Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// Appends the hyphenate.
        /// </summary>
        /// <param name="content">The content.</param>
        public static string AppendHyphenate(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            if (content.Length > 0)
            {
                return "-" + content;
            }
            return content;
        }

        /// <summary>
        /// Gets the string from content N.
        /// </summary>
        /// <param name="searchTag">The search tag.</param>
        /// <param name="content">The content.</param>
        /// <param name="endTag">The end tag.</param>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        public static string GetStringFromContentN(string searchTag, string content, string endTag, out bool isValid)
        {
            string trimmedString = string.Empty;
            isValid = true;
            int searchTagPosition = content.IndexOf(searchTag);

            if (searchTagPosition >= 0)
            {
                int firstCharPosition = searchTagPosition + searchTag.Length;//position nach dem Suchstring, ist Anfang des zu suchenden Wertes
                // Appending the end tag means a value with no end tag runs to the end of the
                // content; "ID='abc" with tag "ID='" and end "'" gives "abc".
                int lastCharPosition = (content + endTag).IndexOf(endTag, firstCharPosition);//ab dem Anfangswert den ersten EndTag suchen bzw Ende des ZeilenString
                // A value that is empty because the end tag follows the search tag directly is
                // marked invalid.
                if (lastCharPosition <= firstCharPosition)
                {
                    isValid = false;
                }
                else
                {
                    // An empty char array trims white space from both ends.
                    trimmedString = content.Substring(firstCharPosition, lastCharPosition - firstCharPosition).TrimEnd(new char[] { }).TrimStart(new char[] { });
                }
            }
            else
            {
                // A missing tag gives "*" while isValid stays true.
                trimmedString = "*";
            }

            return trimmedString;
        }

        /// <summary>
        /// Gets the string from content.
        /// </summary>
        /// <param name="searchTag">The search tag.</param>
        /// <param name="content">The content.</param>
        /// <param name="endTag">The end tag.</param>
        public static string GetStringFromContent(string searchTag, string content, string endTag)
        {
            const string notFound = "*";
            bool isValid;
            string tempTrimmedString = GetStringFromContentN(searchTag, content, endTag, out isValid);
            // Callers get "*" for both a missing tag and an empty value, and cannot tell them
            // apart.
            return isValid ? tempTrimmedString : notFound;
        }

        public static bool GetBoolFromContent(string searchTag, string content, string endTag, bool defaultValue = false)
        {
            bool result;

            // "*", or any text that is not "true" or "false" in any case, gives defaultValue.
            if (!bool.TryParse(GetStringFromContent(searchTag, content, endTag), out result))
                return defaultValue;

            return result;
        }

        public static double? GetNullableFromContentN(string searchTag, string content, string endTag)
        {
            double? result;

            result = null;

            // Commas become dots, so "1,5" is read as 1.5.
            String trimmedString = GetStringFromContent(searchTag, content, endTag).Trim().Replace(",", ".");

            // Any "*" in the text, including the not-found marker, leaves the result null.
            if (!trimmedString.Contains("*"))
            {
                result = GetValueVBNETStyle(result, trimmedString);
            }
            return result;
        }

        public static double? GetValueVBNETStyle(double? result, string value)
        {
            // Takes the first number in the text, so "12.5 mm" gives 12.5. An exponent is not
            // matched, and with no match the passed-in result is returned unchanged.
            Match match = Regex.Match(value, @"[-]?\d+((\.|\,)\d+)?");
            if (match.Success)
            {
                result = double.Parse(match.Value.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            return result;
        }

        public static double? GetNullableDoubleFromContent(string searchTag, string content, string endTag)
        {
            double? result;

            result = null;

            String trimmedString = GetStringFromContent(searchTag, content, endTag);

            if (!trimmedString.Contains("*"))
            {
                result = GetValueVBNETStyle(result, trimmedString);
            }

            return result;
        }

        /// <summary>
        /// Gets the number from content N.
        /// </summary>
        /// <param name="searchTag">The search tag.</param>
        /// <param name="content">The content.</param>
        /// <param name="endTag">The end tag.</param>
        public static double GetNumberFromContentN(string searchTag, string content, string endTag)
        {
            // A missing or unparsable value gives 0.
            return GetNullableFromContentN(searchTag, content, endTag).GetValueOrDefault();
        }

        /// <summary>
        /// Gets the number from content.
        /// </summary>
        public static double GetNumberFromContent(string searchTag, string content, string endTag)
        {
            // A missing or unparsable value gives 0.
            return GetNullableDoubleFromContent(searchTag, content, endTag).GetValueOrDefault();
        }

        /// <summary>
        /// Gets the number from content after separator.
        /// </summary>
        /// <param name="searchTag">The search tag.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="content">The content.</param>
        /// <param name="endTag">The end tag.</param>
        public static double GetNumberFromContentAfterSeparator(string searchTag, string separator, string content, string endTag)
        {
            double? result;

            result = null;

            // The end tag is appended so that a value after the separator at the very end still
            // has a terminator. The result is 0 when nothing is found.
            String trimmedStringWithEndTag = GetStringFromContent(searchTag, content, endTag) + endTag;

            if (trimmedStringWithEndTag != "*")
                result = GetNullableDoubleFromContent(separator, trimmedStringWithEndTag, endTag);

            return result.GetValueOrDefault();
        }
    }
}
