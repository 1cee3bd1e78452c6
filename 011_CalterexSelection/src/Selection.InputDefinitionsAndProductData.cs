/*
 * Builds the working definitions of the selection from configuration data and checks logic against
 * one product's values. Input-definition table rows, mapping strings and validation ranges are
 * split on the separators ¦, § and ǂ into typed value lists, ranges and description dictionaries,
 * which are attached to the string-input variables of a VariableCollection. Value-expression
 * strings are split into the variables they use, and plain numbers are parsed once in advance. An
 * encrypted, deflate-compressed XML DataSet is unpacked by decrypting it, inflating it into a byte
 * buffer and reading schema plus data. ProductData bundles one product's coil, price,
 * string-input/output and loop values, and the logic validator reads from it by variable category
 * and index.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Selleno.LordeRio;
using Calterex.Price;
using System.Security.Cryptography;
using System.IO.Compression;

namespace Calterex.Selection
{
    public static partial class Selection
    {
        private partial class ConfigurationFile
        {
            private static int PassWordTrials = 0;
            /// <summary>
            /// Static, so every ConfigurationFile instance shares the same 21 slots; each slot is
            /// null until something assigns it.
            /// </summary>
            public static ConfigFileData[] ConfigFileData = new ConfigFileData[21];

            /// <summary>
            /// Turns a mapping string into one VariableAndValueExpression per ¦-separated factor,
            /// each written as variable§expression. Spaces are stripped first, so a blank string
            /// returns null rather than an empty array. A string-typed target keeps its expression
            /// as text with the operators spaced out; any other type gets one converted
            /// ValueExpressionData per ;-separated alternative. Any failure, such as a factor
            /// without §, is rethrown as one exception whose message is a localized prefix plus the
            /// inner message.
            /// </summary>
            private MapLogic.VariableAndValueExpression[] GetMapFactors(string mappingExpression, VariableCollection variableCollection)
            {
                try
                {
                    string expr = mappingExpression.Replace(" ", "");

                    if (expr.Length == 0) return null;

                    List<MapLogic.VariableAndValueExpression> varAndExpr = null;
                    string[] mapFactors = expr.Split('¦');

                    for (int i = 0; i < mapFactors.Length; i++)
                    {
                        // Element 0 names the target variable and element 1 holds its expression;
                        // anything after a second § is ignored. Example: "A§x¦B§y" yields two
                        // factors, A with x and B with y.
                        string[] varFacExpr = mapFactors[i].Split('§');
                        MapLogic.VariableAndValueExpression vae = new MapLogic.VariableAndValueExpression();
                        vae.variable = VariableManager.FindVariableIndexed(varFacExpr[0], variableCollection);
                        List<ValueExpressionData> variableExpr = new List<ValueExpressionData>();
                        if (vae.variable.typeEnumerated == VariableType.String)
                        {
                            ValueExpressionData data = new ValueExpressionData();
                            // Example: "a+b/2" becomes "a + b div 2"; +, - and * are padded with
                            // spaces, / becomes the word div and % the word mod.
                            data.valueStringFormatted = new Regex(@"([\+\-\*])").Replace(varFacExpr[1], @" ${1} ").Replace("/", " div ").Replace("%", " mod ");
                            // No variables are tracked for string targets; the text is only
                            // flagged as a string value.
                            data.usedVariables = null;
                            data.isStringValue = true;
                            variableExpr.Add(data);
                        }
                        else
                        {
                            // Example: "1;2.5" adds two expression entries, one per alternative,
                            // each converted with the same variable collection.
                            foreach (string expression in varFacExpr[1].Split(';'))
                            {
                                variableExpr.Add(ValueExpressionConverter.Convert(expression, variableCollection));
                            }
                        }

                        vae.valueExpressions = variableExpr.ToArray();

                        // The list is created on the first factor. The empty-string check above
                        // guarantees at least one factor, so the return below always has a list to
                        // convert.
                        if (varAndExpr == null) varAndExpr = new List<MapLogic.VariableAndValueExpression>();
                        varAndExpr.Add(vae);
                    }

                    return varAndExpr.ToArray();
                }
                catch (Exception e) { throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigMapStringNotParsed) + e.Message); }
            }

            /// <summary>
            /// Reads the input-definition table and attaches a StringInputDefinition to the
            /// string-input variable named in each group of rows. Consecutive rows that share
            /// VariablePriority form one definition with one ValueWithLogic per row, so the table
            /// must keep such rows adjacent. A repeated priority further down starts a new
            /// definition, which overwrites the earlier one if it names the same variable.
            /// VariableType, Invisible, SingleSelect and Comment come from the first row of a
            /// group; Variable comes from its last row.
            /// </summary>
            private void LoadInputDefinitions(DataTable tblInputDefinition, VariableCollection variableCollection)
            {
                List<StringInputDefinition> inputDefinitions = new List<StringInputDefinition>();

                try
                {
                    for (int row = 0; row < tblInputDefinition.Rows.Count; row++)
                    {
                        StringInputDefinition inputDefinition = new StringInputDefinition();

                        int variablePriority = Convert.ToInt32(tblInputDefinition.Rows[row]["VariablePriority"]);
                        VariableType variableType = (VariableType)Convert.ToInt32(tblInputDefinition.Rows[row]["VariableType"]);
                        // Invisible and SingleSelect are optional columns; when a column is
                        // absent, the flag defaults to false for every row.
                        if ( tblInputDefinition.Columns.Contains("Invisible"))
                             inputDefinition.invisible = Convert.ToBoolean(tblInputDefinition.Rows[row]["Invisible"]);
                        else
                             inputDefinition.invisible = false;
                        if (tblInputDefinition.Columns.Contains("SingleSelect"))
                            inputDefinition.singleSelectVariable = Convert.ToBoolean(tblInputDefinition.Rows[row]["SingleSelect"]);
                        else
                            inputDefinition.singleSelectVariable = false;

                        string comment = tblInputDefinition.Rows[row]["Comment"].ToString();
                        if (comment.Trim() != "")
                        {
                            Dictionary<string, string> commentList = new Dictionary<string, string>();
                            // Example: "aǂFirst§bǂSecond" gives {a: First, b: Second}. Segments
                            // without ǂ are dropped. A repeated key makes Dictionary.Add throw,
                            // which aborts the whole load through the catch below.
                            string[] commentsWithValue = comment.Split('§');
                            foreach (string cwv in commentsWithValue)
                            {
                                if (cwv.Contains("ǂ"))
                                {
                                    string[] commentParts = cwv.Split('ǂ');
                                    // Only the first two parts are used, so text after a second ǂ
                                    // in a segment is lost.
                                    commentList.Add(commentParts[0], commentParts[1]);
                                }
                            }
                            inputDefinition.description = commentList;
                        }
                        else inputDefinition.description = new Dictionary<string, string>();
                           

                        List<StringInputDefinition.ValueWithLogic> expressions = new List<StringInputDefinition.ValueWithLogic>();
                        do
                        {
                            StringInputDefinition.ValueWithLogic expr = new StringInputDefinition.ValueWithLogic();
                            expr.logic = LogicExpressionConverter.Convert(tblInputDefinition.Rows[row]["Logic"].ToString(), variableCollection,true);
                            expr.priority = Convert.ToInt32(tblInputDefinition.Rows[row]["LogicPriority"]);
                            // Fills the allowed values or ranges of this row's expression
                            // according to the group's variable type, read from the group's first
                            // row.
                            ParseInputExpressionValues(expr, tblInputDefinition.Rows[row]["ValidationRange"].ToString(), variableType);
                            expressions.Add(expr);

                            // Looks ahead: if the next row has the same priority, it is consumed
                            // into this definition. The outer loop's row++ then continues after
                            // the group. Example: priorities 1, 1, 2 give one definition with two
                            // expressions, then one with a single expression.
                            if ((row + 1) < tblInputDefinition.Rows.Count && Convert.ToInt32(tblInputDefinition.Rows[row + 1]["VariablePriority"]) == variablePriority)
                            {
                                row++;
                            }
                            else
                            {
                                break;
                            }
                        } while (true);

                        inputDefinition.valuesWithLogic = expressions.ToArray();
                        // The row index now points at the group's last row, so the variable name
                        // is taken from there.
                        string variable = tblInputDefinition.Rows[row]["Variable"].ToString();
                        // Linear search by name; only the first match is updated, and a name with
                        // no matching variable is skipped without error.
                        for (int v = 0; v < variableCollection.SI.Length; v++)
                        {
                            if (variableCollection.SI[v].name == variable)
                            {
                                variableCollection.SI[v].stringInputDefinition = inputDefinition;
                                variableCollection.SI[v].typeEnumerated = variableType;
                                // The runtime type is set together with the enumerated type so
                                // that both stay consistent with the definition.
                                variableCollection.SI[v].type = VariableManager.ConvertVariableTypeToType(variableType);
                                break;
                            }
                        }
                    }
                }
                catch (Exception e) { throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigOnTblInput) + e.Message); }
            }

            /// <summary>
            /// Fills the allowed values of one ValueWithLogic from validation-range text according
            /// to the variable type. Entries are ¦-separated. For Int32 and Double, an entry
            /// containing ".." is a min/max range; any other entry is a value, optionally followed
            /// by §keyǂtext description pairs. Blank text returns at once and leaves every field of
            /// the expression unchanged. Unknown types and all types other than String, Int32 and
            /// Double throw.
            /// </summary>
            private void ParseInputExpressionValues(StringInputDefinition.ValueWithLogic expression, string values, VariableType myType)
            {
                string valueExpressions = values.Trim();
                if (valueExpressions == "") return;

                // Example: "1..5¦8§aǂEight" for Int32 gives the range 1 to 5 and the value 8 with
                // description a → Eight.
                string[] singleValues = valueExpressions.Split('¦');

                switch (myType)
                {
                    case VariableType.Unknown:
                        throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigSInotKnown));
                     // String entries never form ranges, so ".." stays part of the literal value.
                     case VariableType.String:
                        List<StringInputDefinition.ValueWithLogic.Value<string>> stringValues = new List<StringInputDefinition.ValueWithLogic.Value<string>>();
                        for (int i = 0; i < singleValues.Length; i++)
                        {
                            StringInputDefinition.ValueWithLogic.Value<string> stringValue = new StringInputDefinition.ValueWithLogic.Value<string>();
                            string[] commentsAndValue = singleValues[i].Split('§');

                            // Split always returns at least one element, so one of these two
                            // branches runs for every entry.
                            if (commentsAndValue.Length == 1)
                            {
                                stringValue.value = commentsAndValue[0];
                            }
                            else if (commentsAndValue.Length > 1)
                            {
                                stringValue.value = commentsAndValue[0];
                                for (int commentID = 1; commentID < commentsAndValue.Length; commentID++)
                                {
                                    string[] value = commentsAndValue[commentID].Split('ǂ');
                                    // Every extra §-segment must contain ǂ; otherwise value[1] is
                                    // out of range and the exception reaches the caller's catch. A
                                    // repeated key also throws.
                                    stringValue.descriptions.Add(value[0], value[1]);
                                }
                            }
                            stringValues.Add(stringValue);
                        }

                        expression.intValues = null;
                        expression.doubleValues = null;

                        // The plain string array mirrors the described list in the same order.
                        if (stringValues.Count > 0)  expression.stringValues = new string[stringValues.Count];
                        for (int i = 0; i < stringValues.Count; i++)
                        {
                            expression.stringValues[i] = stringValues[i].value;
                        }
                        // The string branch leaves intRanges and doubleRanges as they were.
                        expression.stringValuesWithDescription = stringValues;
                        expression.integerValuesWithDescription = new List<StringInputDefinition.ValueWithLogic.Value<int>>();
                        expression.doubleValuesWithDescription = new List<StringInputDefinition.ValueWithLogic.Value<double>>();

                        break;
                    case VariableType.Int32:
                        List<StringInputDefinition.ValueWithLogic.IntegerRange> tmpIntValueRanges = new List<StringInputDefinition.ValueWithLogic.IntegerRange>();
                        List<StringInputDefinition.ValueWithLogic.Value<int>> tmpIntValues = new List<StringInputDefinition.ValueWithLogic.Value<int>>();
                        for (int i = 0; i < singleValues.Length; i++)
                        {
                            if (singleValues[i].Contains(".."))
                            {
                                StringInputDefinition.ValueWithLogic.IntegerRange range = new StringInputDefinition.ValueWithLogic.IntegerRange();
                                // Example: "10..2" splits into "10" and "2" and is stored as min
                                // 2, max 10, so reversed bounds are accepted. A signed bound such
                                // as "-5..5" also parses.
                                string[] minMax = singleValues[i].Replace("..","|").Split('|');
                                int min = Convert.ToInt32(minMax[0]);
                                int max = Convert.ToInt32(minMax[1]);

                                range.min = Math.Min(min, max);
                                range.max = Math.Max(min, max);
                                tmpIntValueRanges.Add(range);
                            }
                            else
                            {
                                StringInputDefinition.ValueWithLogic.Value<int> intValue = new StringInputDefinition.ValueWithLogic.Value<int>();
                                string[] commentsAndValue = singleValues[i].Split('§');

                                if (commentsAndValue.Length == 1)
                                {
                                    // Convert.ToInt32 throws on non-integer text such as "2.5".
                                    intValue.value = Convert.ToInt32(commentsAndValue[0]);
                                }
                                else if (commentsAndValue.Length > 1)
                                {
                                    intValue.value = Convert.ToInt32(commentsAndValue[0]);
                                    for (int commentID = 1; commentID < commentsAndValue.Length; commentID++)
                                    {
                                        string[] value = commentsAndValue[commentID].Split('ǂ');
                                        intValue.descriptions.Add(value[0], value[1]);
                                    }
                                }
                                tmpIntValues.Add(intValue);
                            }
                        }

                        expression.doubleValues = null;
                        expression.stringValues = null;

                        // intValues is assigned only when at least one plain value exists; with
                        // ranges only, it keeps its previous content.
                        if(tmpIntValues.Count > 0) expression.intValues = new int[tmpIntValues.Count];
                        for (int i = 0; i < tmpIntValues.Count; i++)
                        {
                            expression.intValues[i] = tmpIntValues[i].value;
                        }
                        // doubleRanges is always cleared here, while intRanges is set only when at
                        // least one range was found.
                        expression.doubleRanges = null;
                        if (tmpIntValueRanges.Count > 0) expression.intRanges = tmpIntValueRanges.ToArray();
                        expression.integerValuesWithDescription = tmpIntValues;
                        expression.stringValuesWithDescription = new List<StringInputDefinition.ValueWithLogic.Value<string>>();
                        expression.doubleValuesWithDescription = new List<StringInputDefinition.ValueWithLogic.Value<double>>();

                        break;
                    case VariableType.Double:

                        List<StringInputDefinition.ValueWithLogic.Value<double>> doubleValues = new List<StringInputDefinition.ValueWithLogic.Value<double>>();
                        List<StringInputDefinition.ValueWithLogic.DoubleRange> tmpDoubleValueRanges = new List<StringInputDefinition.ValueWithLogic.DoubleRange>();
                        for (int i = 0; i < singleValues.Length; i++)
                        {
                            if (singleValues[i].Contains(".."))
                            {
                                StringInputDefinition.ValueWithLogic.DoubleRange range = new StringInputDefinition.ValueWithLogic.DoubleRange();
                                // Only the double dot is replaced, so the decimal points inside
                                // "1.5..3.25" survive and the parts are "1.5" and "3.25".
                                string[] minMax = singleValues[i].Replace("..", "|").Split('|');
                                // The invariant culture makes '.' the decimal separator whatever
                                // the machine's locale.
                                double min = Convert.ToDouble(minMax[0], CultureInfo.InvariantCulture);
                                double max = Convert.ToDouble(minMax[1], CultureInfo.InvariantCulture);

                                range.min = Math.Min(min, max);
                                range.max = Math.Max(min, max);
                                tmpDoubleValueRanges.Add(range);
                            }
                            else
                            {
                                StringInputDefinition.ValueWithLogic.Value<double> doubleValue = new StringInputDefinition.ValueWithLogic.Value<double>();
                                string[] commentsAndValue = singleValues[i].Split('§');

                                if (commentsAndValue.Length == 1)
                                {
                                    doubleValue.value = Convert.ToDouble(commentsAndValue[0], CultureInfo.InvariantCulture);
                                }
                                else if (commentsAndValue.Length > 1)
                                {
                                    doubleValue.value = Convert.ToDouble(commentsAndValue[0], CultureInfo.InvariantCulture);
                                    for (int commentID = 1; commentID < commentsAndValue.Length; commentID++)
                                    {
                                        string[] value = commentsAndValue[commentID].Split('ǂ');
                                        doubleValue.descriptions.Add(value[0], value[1]);
                                    }
                                }
                                doubleValues.Add(doubleValue);
                            }
                        }

                        expression.intValues = null;
                        expression.stringValues = null;

                        // As with integers, doubleValues is assigned only when at least one plain
                        // value exists.
                        if (doubleValues.Count > 0) expression.doubleValues = new double[doubleValues.Count];
                        for (int i = 0; i < doubleValues.Count; i++)
                        {
                            expression.doubleValues[i] = doubleValues[i].value;
                        }
                        expression.doubleValuesWithDescription = doubleValues;
                        expression.integerValuesWithDescription = new List<StringInputDefinition.ValueWithLogic.Value<int>>();
                        expression.stringValuesWithDescription = new List<StringInputDefinition.ValueWithLogic.Value<string>>();
                        // intRanges is always cleared for doubles, and doubleRanges is set only
                        // when at least one range was found.
                        if (tmpDoubleValueRanges.Count > 0) expression.doubleRanges = tmpDoubleValueRanges.ToArray();
                        expression.intRanges = null;
                        break;
                    default:
                        throw new Exception(Language.GetMessage(Language.Message.UnexpectedErrLoadingConfigSInotKnown));
                }
            }

            /// <summary>
            /// helper class to decrypt dataset
            /// </summary>
            private static class Decrypt
            {
                /// <summary>
                /// the method to call, to decrypt a dataset
                /// </summary>
                /// <param name="stream">the dataset to decrypt</param>
                /// <returns>the decrypted dataset</returns>
                public static DataSet LoadDatasetFromStream(MemoryStream stream)
                {
                    // Decrypts the whole stream, inflates the result with Deflate, then parses the
                    // inflated XML, schema included, into a new DataSet. The input is read through
                    // ToArray, so its current position does not matter.
                    DataSet ds = new DataSet();
                    using (MemoryStream str = DecryptString(stream, ""))
                    {
                        // leaveOpen is true, so closing the inflater does not dispose str; the
                        // enclosing using disposes it.
                        DeflateStream uncompressorStream = new DeflateStream(str, CompressionMode.Decompress, true);
                        uncompressorStream.Flush();
                        // Starting size only, 100 times the decrypted length; for example, 2,000
                        // decrypted bytes start with a 200,000-byte buffer. ReadAllBytesFromStream
                        // grows it as needed and trims it afterwards.
                        byte[] buffer = new byte[str.Length * 100];
                        // The buffer is replaced through ref with an array of exactly the inflated
                        // length, so the MemoryStream below holds no trailing zero bytes.
                        int resultingLength = ReadAllBytesFromStream(uncompressorStream, ref buffer);
                        uncompressorStream.Close();
                        // A DTD in the content makes the reader throw instead of being processed,
                        // and no external resources are resolved.
                        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader reader = XmlReader.Create(new MemoryStream(buffer), settings))
                        {
                            // ReadSchema reads any inline schema in the XML, creating tables and
                            // columns, and then loads the rows into them.
                            ds.ReadXml(reader, XmlReadMode.ReadSchema);
                        }
                    }
                    return ds;
                }

                /// <summary>
                /// the method to decrypt a memory stream using tripledes algorithm
                /// </summary>
                /// <param name="Message">stream to decrypt</param>
                /// <param name="Passphrase">the passphrase</param>
                /// <returns>the decrypted stream</returns>
                private static MemoryStream DecryptString(MemoryStream Message, string Passphrase)
                {
                    byte[] Results;
                    System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();

                    // Step 1. We hash the passphrase using MD5
                    // We use the MD5 hash generator as the result is a 128 bit byte array
                    // which is a valid length for the TripleDES encoder we use below

                    MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
                    byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

                    // Step 2. Create a new TripleDESCryptoServiceProvider object
                    TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

                    // Step 3. Setup the decoder
                    TDESAlgorithm.Key = TDESKey;
                    // Mode and padding must match how the data was written. With a different key,
                    // the padding check usually fails and TransformFinalBlock throws.
                    TDESAlgorithm.Mode = CipherMode.ECB;
                    TDESAlgorithm.Padding = PaddingMode.PKCS7;

                    // Step 4. Convert the input stream to a byte[]
                    byte[] DataToDecrypt = Message.ToArray();

                    // Step 5. Attempt to decrypt the data
                    try
                    {
                        ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                        // Decrypts the whole input in one call; its length must be a multiple of
                        // the 8-byte TripleDES block.
                        Results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
                    }
                    finally
                    {
                        // Clear the TripleDes and Hashprovider services of any sensitive information
                        TDESAlgorithm.Clear();
                        // Runs even when decryption throws; the exception still propagates to the
                        // caller of LoadDatasetFromStream.
                        HashProvider.Clear();
                    }

                    // Step 6. Return the decrypted data as a stream
                    return new System.IO.MemoryStream(Results);
                }

                /// <summary>
                /// the method to read a compressed byte array from a memory stream
                /// </summary>
                /// <param name="stream">the stream that contains the byte array</param>
                /// <param name="buffer">the buffer to write the decompressed stream to</param>
                /// <returns>number of read bytes</returns>
                private static int ReadAllBytesFromStream(Stream stream, ref byte[] buffer)
                {
                    // Reads in 100-byte requests until Read returns 0. Before each request, the
                    // array is extended by its starting length whenever the read could run past
                    // that starting length. The filled part is then copied into an array of the
                    // exact size, which replaces the caller's buffer.
                    int bufferLength = buffer.Length;
                    int totalBytesInBuffer = 0;
                    int totalBytesRead = 0;

                    while (true)
                    {
                        if ((totalBytesRead + 100) > bufferLength)
                        {
                            byte[] tmpBuffer = new byte[buffer.Length + bufferLength];
                            buffer.CopyTo(tmpBuffer, 0);
                            buffer = tmpBuffer;
                        }

                        // Read may return fewer than 100 bytes; only a return of 0 ends the loop.
                        int bytesRead = stream.Read(buffer, totalBytesInBuffer, 100);

                        if (bytesRead == 0)
                        {
                            break;
                        }

                        totalBytesInBuffer += bytesRead;
                        totalBytesRead += bytesRead;
                    }

                    // The trimmed array goes back to the caller through ref, and the returned
                    // count equals its length.
                    byte[] finalBuffer = new byte[totalBytesRead];
                    System.Array.Copy(buffer, 0, finalBuffer, 0, totalBytesRead);
                    buffer = finalBuffer;
                    return totalBytesRead;
                }
            }
        }

        /// <summary>
        /// a simple class to store string input data
        /// </summary>
        private class StringInputData
        {
            public StringInputVariableData[] variableData;

            public StringInputData(StringInputVariableData[] variableData)
            {
                // The caller's array reference is stored as is, so later changes to that array are
                // visible through this object.
                this.variableData = variableData;
            }
        }

        /// <summary>
        /// helper class to transform string output strings into a string that can be shown in the data grid
        /// </summary>
        private static class StringOutputStringConverter
        {
            /// <summary>
            /// Builds a "name=value;" text and a name-to-value dictionary from every visible
            /// string-output variable except the product code. Values are read from
            /// productData.stringOutputData at the same position as the variable in
            /// variableCollection.SO. Example: visible outputs A = 1.5 and B = "x" give
            /// "A=1.5;B=x;". Only Double and String outputs are accepted; any other type throws.
            /// </summary>
            public static string Convert(ProductData productData, VariableCollection variableCollection, out Dictionary<string, string> customOutputs)
            {
                customOutputs = new Dictionary<string, string>();
                Variable productCodeVariable = VariableManager.FindVariable(@"SO.ProductCode", variableCollection);
                string value = "";
                for (int i = 0; i < variableCollection.SO.Length; i++)
                {
                    Variable var = variableCollection.SO[i];

                    if (var.stringOutputDefinition.visible)
                    {
                        // The product code is excluded by comparing indexes, so it never appears
                        // in either the text or the dictionary.
                        if (var.index == productCodeVariable.index)
                            continue;


                        string outputValue = "";
                        if (var.typeEnumerated == VariableType.Double)
                        {
                            outputValue = System.Convert.ToDouble(productData.stringOutputData[i].doubleValue).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (var.typeEnumerated == VariableType.String)
                        {
                            outputValue = productData.stringOutputData[i].stringValue;
                        }
                        else throw new Exception(@"Illegal Variable Type:" + var.typeEnumerated.ToString() + @" For Custom Output Variable :" + var.name); 

                        // Dictionary.Add throws if two visible outputs share a name.
                        customOutputs.Add(var.name, outputValue);

                        // Every entry, including the last, ends with ';'. With no visible outputs,
                        // the result is an empty string.
                        value += var.name + "=" + outputValue + @";";
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// a simple helper class, to store string input values
        /// </summary>
        private class StringInputVariableData
        {
            public Variable variable;
            public int[] valueArrayInt;
            public double[] valueArrayDouble;
            public string[] valueArrayString;

            public StringInputVariableData()
            {
            }
        }

        /// <summary>
        /// a simple class to combine ccdata and pcdata of a single product
        /// </summary>
        private class ProductData
        {
            public CoilInputNEW coilInput;
            public CoilOutputNEW coilOutput;
            public PriceInput priceInput;
            public PriceOutput priceOutput;
            /// <summary>
            /// Indexed by Variable.index, as the logic validator reads it; individual slots may be
            /// null.
            /// </summary>
            public StringInputOutputData[] stringInputData;
            /// <summary>
            /// Indexed by the position of each variable in variableCollection.SO; slots may be
            /// null.
            /// </summary>
            public StringInputOutputData[] stringOutputData;
            public LoopVariables loopVariableData;
            public LoopVariables loopVariableStringInputData;

            /// <summary>
            /// the method to copy a product data object
            /// </summary>
            /// <returns>the new copied product data object</returns>
            public ProductData Copy()
            {
                // Each non-null part is copied through its own Copy. Both arrays are reallocated
                // with the same length and null slots stay null, so replacing an element in the
                // copy does not touch the original's arrays. Parts that were null stay null in the
                // copy.
                ProductData data = new ProductData();

                if (coilInput != null) data.coilInput = coilInput.Copy();
                if (coilOutput != null) data.coilOutput = coilOutput.Copy();
                if (priceInput != null) data.priceInput = priceInput.Copy();
                if (priceOutput != null) data.priceOutput = priceOutput.Copy();
                if (stringInputData != null)
                {
                    data.stringInputData = new StringInputOutputData[stringInputData.Length];
                    for (int x = 0; x < stringInputData.Length; x++)
                    {
                        if (stringInputData[x] != null) data.stringInputData[x] = stringInputData[x].Copy();
                    }
                }

                if (stringOutputData != null)
                {
                    data.stringOutputData = new StringInputOutputData[stringOutputData.Length];
                    for (int x = 0; x < stringOutputData.Length; x++)
                    {
                        if (stringOutputData[x] != null) data.stringOutputData[x] = stringOutputData[x].Copy();
                    }
                }

                if (loopVariableData != null) data.loopVariableData = loopVariableData.Copy();
                if (loopVariableStringInputData != null) data.loopVariableStringInputData = loopVariableStringInputData.Copy();

                return data;
            }

            /// <summary>
            /// the class to store string input/output variable values
            /// </summary>
            public class StringInputOutputData
            {
                /// <summary>
                /// the method to copy a string input / output object
                /// </summary>
                /// <returns>the new copied object</returns>
                public StringInputOutputData Copy()
                {
                    // Strings are immutable, so sharing the reference has the same effect as
                    // copying it.
                    return new StringInputOutputData { intValue = intValue, doubleValue = doubleValue, stringValue = stringValue };
                }
                
                /// <summary>
                /// Null marks an unset value. The output converter and the string-output logic
                /// check both read a null double as 0.
                /// </summary>
                public int? intValue = null;
                public double? doubleValue = null;
                public string stringValue = null;
            }

            /// <summary>
            /// the class to store loop variable values
            /// </summary>
            public class LoopVariables
            {
                public List<double> circuitCount;
                public List<double> passCount;
                public List<double> rowCount;
                public List<double> finPitch;

                /// <summary>
                /// the method to copy a loop variable object
                /// </summary>
                /// <returns>the new copied object</returns>
                public LoopVariables Copy()
                {
                    // Each non-null list is copied into a new List, so adding to or removing from
                    // the copy leaves the original unchanged; null lists stay null.
                    LoopVariables loopVariables = new LoopVariables();

                    if (rowCount != null) loopVariables.rowCount = new List<double>(rowCount);
                    if (finPitch != null) loopVariables.finPitch = new List<double>(finPitch);
                    if (circuitCount != null) loopVariables.circuitCount = new List<double>(circuitCount);
                    if (passCount != null) loopVariables.passCount = new List<double>(passCount);

                    return loopVariables;
                }
            }
        }

        /// <summary>
        /// helper class to transform a value expression string into an expression object
        /// </summary>
        private static class ValueExpressionConverter
        {
            /// <summary>
            /// Registers one unnamed Variable for each of six categories; MutualInput is not among
            /// them. Convert matches tokens against the ToString text of these entries. The
            /// ShortNames initializer runs before this body, so the list exists when the entries
            /// are added.
            /// </summary>
            static ValueExpressionConverter()
            {
                ShortNames.Add(new Variable("", VariableCategory.CoilInput));
                ShortNames.Add(new Variable("", VariableCategory.CoilOutput));
                ShortNames.Add(new Variable("", VariableCategory.PriceInput));
                ShortNames.Add(new Variable("", VariableCategory.PriceOutput));
                ShortNames.Add(new Variable("", VariableCategory.StringInput));
                ShortNames.Add(new Variable("", VariableCategory.StringOutput));
            }

            private static List<Variable> ShortNames = new List<Variable>();
            /// <summary>
            /// '.' is not a separator, so a dotted variable reference stays a single token.
            /// </summary>
            private static char[] separators = { '(', ')', '+', '-', '*', '/' };

            /// <summary>
            /// convert a value expression string to a value expression object
            /// </summary>
            /// <param name="valueExpression">the string to convert</param>
            /// <param name="variableCollection">the variable collection to parse the variables</param>
            /// <returns>the computed value expression object</returns>
            public static ValueExpressionData Convert(string valueExpression, VariableCollection variableCollection)
            {
                // Finds the variable references in the expression and records each one once. It
                // marks the expression as a string if any referenced variable is a string, allows
                // at most one loop variable, and checks the variable types. When no variable is
                // referenced, a plain number is parsed once in advance. valueStringFormatted keeps
                // the original text, spaces included; only the splitting works on a space-free
                // copy.
                ValueExpressionData valueExpressionData = new ValueExpressionData();
                valueExpressionData.valueStringFormatted = valueExpression;

                // Example: "XX.Name * 2" becomes "XX.Name*2" and splits into "XX.Name" and "2".
                // Adjacent separators, as in "(a)+b", produce empty tokens, which the length check
                // below skips.
                string[] singleValueExpressions = valueExpression.Replace(" ", "").Split(separators);

                Variable loopVariable = null;
                for (int i = 0; i < singleValueExpressions.Length; i++)
                {
                    // Only tokens longer than four characters with '.' as the third character are
                    // candidates. "12.5" is skipped by length; "10.25" becomes a candidate but is
                    // used only if it starts with a category's text.
                    if (singleValueExpressions[i].Length <= 4 || singleValueExpressions[i][2] != '.')
                    {
                        continue;
                    }

                    for (int s = 0; s < ShortNames.Count; s++)
                    {
                        // A category matches only when its text starts the token. The first
                        // matching category wins, because of the break below.
                        int index = singleValueExpressions[i].IndexOf(ShortNames[s].ToString());
                        if (index == 0)
                        {
                            if (valueExpressionData.usedVariables == null) valueExpressionData.usedVariables = new List<Variable>();
                            // The whole token is passed to the lookup, not just the part after the
                            // category text.
                            Variable usedVariable = VariableManager.FindVariableIndexed(singleValueExpressions[i], variableCollection);
                            // A single string-typed variable marks the whole expression as a
                            // string value.
                            if (usedVariable.typeEnumerated == VariableType.String) valueExpressionData.isStringValue = true;
                            bool isDouble = false;
                            for (int d = 0; d < valueExpressionData.usedVariables.Count; d++)
                            {
                                // Repeats are detected by name and category together, so each
                                // variable appears once in usedVariables.
                                if (valueExpressionData.usedVariables[d].name == usedVariable.name && valueExpressionData.usedVariables[d].category == usedVariable.category)
                                {
                                    isDouble = true;
                                    break;
                                }
                            }
                            if (isDouble == false)
                            {
                                valueExpressionData.usedVariables.Add(usedVariable);
                            }

                            // This check runs for repeats as well, so using the same loop variable
                            // twice also throws.
                            if (usedVariable.loopVariableType != LoopVariableType.NotApplicable)
                            {
                                if (loopVariable != null)
                                {
                                    throw new Exception("A value expression with multiple loop variables exists, which is not allowed. Value expression: \"" + valueExpression + "\"");
                                }
                                else loopVariable = usedVariable;
                            }
                            break;
                        }
                    }
                }

                valueExpressionData.usedVariablesLoopVariable = loopVariable;
                // Direct copying is allowed only when the original text is exactly the loop
                // variable's indexed name. "XX.Name*1", or the name with surrounding spaces, does
                // not qualify.
                if (valueExpressionData.usedVariablesLoopVariable != null && valueExpressionData.valueStringFormatted == valueExpressionData.usedVariablesLoopVariable.nameIndexed)
                {
                    valueExpressionData.usedVariablesLoopVariableCanBeDirectlyCopied = true;
                }

                if (valueExpressionData.usedVariables != null)
                {
                    //check here if the variables are not an array or a struct
                    for (int i = 0; i < valueExpressionData.usedVariables.Count; i++)
                    {
                        VariableType type = valueExpressionData.usedVariables[i].typeEnumerated;

                        // Int32, Double and String are accepted in any category. DoubleArray is
                        // accepted only for StringInput variables, and any other combination
                        // throws; for example, a DoubleArray coil-input variable is rejected.
                        if (type != VariableType.Int32 && type != VariableType.Double && type != VariableType.String &&
                          ( valueExpressionData.usedVariables[i].category != VariableCategory.StringInput ||
                            (valueExpressionData.usedVariables[i].category == VariableCategory.StringInput && type != VariableType.DoubleArray))
                           )
                        {
                            throw new Exception("The variable " + valueExpressionData.usedVariables[i].ToString() + " cannot be used in a value expression because it has the following type: " + valueExpressionData.usedVariables[i].typeEnumerated.ToString());
                        }
                    }
                }
                else
                {
                    double value;
                    //parse value once for the whole loop, to avoid unnecessary parse operations
                    if (Double.TryParse(valueExpressionData.valueStringFormatted, NumberStyles.Float, CultureInfo.InvariantCulture , out value))
                    {
                        valueExpressionData.isPreParsedDoubleValue = true;
                        // Example: 0.12345678901234 is stored as 0.123456789.
                        valueExpressionData.preParsedDoubleValue = Math.Round(value, 10); //use double value
                    }
                }
                return valueExpressionData;
            }
        }

        /// <summary>
        /// helper class to perform validation of a logic
        /// </summary>
        private static partial class LogicExpressionValidator
        {
            /// <summary>
            /// the method to check, whether a logic expression is validated by the data object
            /// </summary>
            /// <param name="logicExpression">required logic expression</param>
            /// <param name="data">the data to validate</param>
            /// <returns>whether the data is valid or not</returns>
            public static bool Validate(LogicExpressionData logicExpression, ProductData data)
            {
                // Evaluates a logic tree recursively. A null expression counts as satisfied, and a
                // leaf is checked against the data. A node combines its sub-expressions left to
                // right, each joined to the next by the operand stored on the earlier one, with no
                // AND-before-OR precedence. Example: A(AND) B(OR) C with A true, B false and C
                // true: the running result goes true, false, then true. With A false, false is
                // returned at once and B and C are never evaluated.
                if(logicExpression == null) return true;
                else if (logicExpression.subLogicData == null)
                {
                    return ValidateCurrentLogicExpression(logicExpression, data);
                }
                else
                {
                    bool expressionValid = false;

                    for (int i = 0; i < logicExpression.subLogicData.Count; i++)
                    {
                        bool tmpExpressionValid = Validate(logicExpression.subLogicData[i], data);

                        if (i == 0)
                            expressionValid = tmpExpressionValid;
                        else if (logicExpression.subLogicData[i - 1].operand == Operand.AND)
                            expressionValid = (expressionValid == false || tmpExpressionValid == false) ? false : tmpExpressionValid;
                        else if (logicExpression.subLogicData[i - 1].operand == Operand.OR)
                            expressionValid = (expressionValid == true || tmpExpressionValid == true) ? true : tmpExpressionValid;
                        // Early exit: a false result followed by AND cannot recover, and a true
                        // result followed by OR cannot be lost. The stored operand of the current
                        // sub-expression is checked, including on the last one.
                        if (expressionValid == false && logicExpression.subLogicData[i].operand == Operand.AND)
                        {
                            return false;
                        }
                        else if (expressionValid == true && logicExpression.subLogicData[i].operand == Operand.OR)
                        {
                            return true;
                        }
                    }
                    return expressionValid;
                }
            }

            /// <summary>
            /// helper method to validate a single logic expression object
            /// </summary>
            /// <param name="logicExpression">the logic expression to validate</param>
            /// <param name="data">the data to validate</param>
            /// <returns>whether the data is valid or not</returns>
            private static bool ValidateCurrentLogicExpression(LogicExpressionData logicExpression, ProductData data)
            {
                // Fetches the current value of the expression's variable from the matching part of
                // ProductData and passes it to ValidateCurrentLogicExpressionValue. Categories not
                // listed below leave the value null.
                object value = null;
                switch (logicExpression.variable.category)
                {
                    case VariableCategory.CoilInput:
                        // The variable's PropertyInfo is read by reflection from the coil input
                        // object; the price and output cases work the same way on their own
                        // objects.
                        value = logicExpression.variable.propertyInfo.GetValue(data.coilInput);
                        break;
                    case VariableCategory.PriceInput:
                        value = logicExpression.variable.propertyInfo.GetValue(data.priceInput);
                        break;
                    case VariableCategory.MutualInput:
                        value = logicExpression.variable.propertyInfo.GetValue(data.coilInput);
                        object value2 = logicExpression.variable.propertyInfoSecondShared.GetValue(data.priceInput);
                        // Both shared properties must agree within 0.0001, otherwise the check
                        // fails at once: 2.00005 against 2.0 passes, 2.001 against 2.0 fails. When
                        // they agree, the coil value is the one tested further.
                        if (Math.Abs(Convert.ToDouble(value, CultureInfo.InvariantCulture) - Convert.ToDouble(value2, CultureInfo.InvariantCulture)) > 0.0001)
                            return false;
                        break;
                    case VariableCategory.StringInput:
                        // A missing array or slot makes the check fail instead of throwing.
                        if (data.stringInputData == null || data.stringInputData[logicExpression.variable.index] == null) return false;
                        // The nullable slot is boxed, so an unset intValue passes on as null.
                        if (logicExpression.variable.typeEnumerated == VariableType.Int32) value = data.stringInputData[logicExpression.variable.index].intValue;
                        else if (logicExpression.variable.typeEnumerated == VariableType.Double) value = data.stringInputData[logicExpression.variable.index].doubleValue;
                        else if (logicExpression.variable.typeEnumerated == VariableType.String) value = data.stringInputData[logicExpression.variable.index].stringValue;
                        else throw new CalterexException(Language.Message.UnexpectedInvalidVariableType_X,  new List<string>{VariableManager.GetVariable(logicExpression.variable)},1000);
                        break;
                    case VariableCategory.PriceOutput:
                        value = logicExpression.variable.propertyInfo.GetValue(data.priceOutput);
                        break;
                    case VariableCategory.CoilOutput:
                        value = logicExpression.variable.propertyInfo.GetValue(data.coilOutput);
                        break;
                    case VariableCategory.StringOutput:
                        if (data.stringOutputData == null || data.stringOutputData[logicExpression.variable.index] == null) return false;
                        int index = logicExpression.variable.index;
                        if (logicExpression.variable.typeEnumerated == VariableType.Double)
                        {
                            // A null double counts as 0. Rounding to the output's decimalCount
                            // makes the comparison use the displayed precision; with 2 decimals,
                            // 3.14159 becomes 3.14.
                            double myValue = data.stringOutputData[index].doubleValue == null ? 0.0d : (double)data.stringOutputData[index].doubleValue;
                            value = Math.Round(myValue, logicExpression.variable.stringOutputDefinition.decimalCount);
                        }
                        else if (logicExpression.variable.typeEnumerated == VariableType.String) value = data.stringOutputData[index].stringValue;
                        else throw new CalterexException(Language.Message.UnexpectedInvalidVariableType_X, new List<string> { VariableManager.GetVariable(logicExpression.variable) }, 1000);
                        break;
                }
                return ValidateCurrentLogicExpressionValue(value, logicExpression);
            }

        }        
    }
}
