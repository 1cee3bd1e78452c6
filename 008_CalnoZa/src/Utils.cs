using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace CalnoZa
{
    /// <summary>
    /// Provides helpers for decryption, deserialization, DataTable filtering and sorting, and
    /// loading polynomials from rows.
    /// </summary>
    internal class Utils
    {
        /// <summary>
        /// Método de desencriptación de flujo de bytes
        /// </summary>
        /// <param name="cipherData">Flujo de entrada de datos encriptados</param>
        /// <returns>Array de bytes desencriptado</returns>
        internal static byte[] Decrypt(byte[] cipherData, string password)
        {
            //Sal utilizada en la función de desencriptación.
            byte[] saltBytes = { 0x53, 0x41, 0x4C, 0x54, 0x5F, 0x50, 0x4C, 0x41, 0x43, 0x45, 0x48, 0x4F, 0x4C };

            // The salt must match the one used at encryption; changing any byte makes existing
            // data undecryptable.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, saltBytes);

            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            // The key is taken before the IV from the same derivation stream, and swapping the two
            // calls changes both values. 32 bytes gives a 256-bit key, and 16 bytes matches the
            // default 128-bit block.
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);

            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);

            // Closing flushes the final block and strips the padding, so reading ms earlier would
            // miss the tail. A wrong password or corrupt data usually throws here.
            cs.Close();

            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        /// <summary>
        /// Deserializa un objeto de tipo xml a partir de su tipo y un flujo de datos
        /// </summary>
        /// <param name="objectType">Tipo del objeto a obtener</param>
        /// <param name="data">Flujo de datos de entrada</param>
        /// <returns>Objeto de salida</returns>
        internal static object XmlDeserializeObjectFromBytes(Type objectType, byte[] data)
        {
            // This is a read-only stream over data, and the finally block closes it even when
            // deserialization throws.
            MemoryStream ms = new MemoryStream(data, false);
            object retVal;
            try
            {
                XmlSerializer xs = new XmlSerializer(objectType);
                XmlReaderSettings settings = new XmlReaderSettings();
                // A document carrying a DTD makes the reader throw instead of processing it. With
                // no resolver, no external resources are fetched.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(ms, settings))
                {
                    retVal = xs.Deserialize(reader);
                }
            }
            finally
            {
                ms.Close();
                ms.Dispose();
            }
            return retVal;
        }
        /// <summary>
        /// Deserializa un objeto utilizando el formato de serializado binario
        /// </summary>
        /// <param name="fullFilePath">Path al fichero</param>
        /// <returns>Flujo de datos del objeto</returns>		
        internal static object BinaryDeserializeObjectFromFile(string fullFilePath)
        {
            // FileMode.Open throws if the file does not exist, and the finally block releases the
            // handle on any later exception.
            FileStream fs = new FileStream(fullFilePath, FileMode.Open);
            fs.Seek(0, SeekOrigin.Begin);
            object retVal;
            try
            {
                // The Clone state is handed to any serialization callbacks of the types being
                // read.
                BinaryFormatter binF = new BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
                retVal = binF.Deserialize(fs);
            }
            finally
            {
                fs.Close();
                fs.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Devuelve una DataTable que contiene las DataRows distintas que hay en la columna especificada del DataTable pasado por parámetro
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        internal static System.Data.DataTable SelectDistinct(System.Data.DataTable dt, string columnName)
        {
            System.Data.DataTable result;
            try
            {
                if (string.IsNullOrEmpty(columnName))
                {
                    throw new ArgumentNullException(columnName, "El parámetro no puede ser nulo");
                }

                // Produces one row per distinct value of the column, with nulls counted as one
                // value.
                DataTable dtWithOneColumn = dt.DefaultView.ToTable(true, columnName);
                DataTable dtResult = new DataTable();
                foreach (DataColumn dc in dt.Columns)
                {
                    // Only the caption, used as the column name, and the data type are copied;
                    // constraints and keys are not carried over.
                    dtResult.Columns.Add(new DataColumn(dc.Caption, dc.DataType));
                }
                foreach (DataRow dr in dtWithOneColumn.Rows)
                {
                    // Null needs IS NULL because = never matches null. Other values are compared
                    // as quoted text with single quotes doubled. The first matching row of dt is
                    // kept for each value.
                    dtResult.ImportRow((dt.Select(dr.IsNull(0) ? " " + columnName + " IS NULL" : " " + columnName + " = '" + Convert.ToString(dr[0]).Replace("'", "''") + "'"))[0]);
                }
                result = dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Clones the structure of the DataTable, including all DataTable schemas and constraints.
        /// Copy the rows that match the filter in the order of the sort to the new DataTable.
        /// If the filter expression is null or empty, returns all rows.
        /// If the sort expression is null or empty, the rows are returned in ascending order.
        /// </summary>
        /// <param name="dt">Datatable</param>
        /// <param name="filterExpression">filter expression for selection rows</param>
        /// <param name="orderExpression">sort expression for sorting selected rows</param>
        /// <returns></returns>
        public static DataTable Select(DataTable dt, string filterExpression, string orderExpression)
        {
            // Clone copies schema and constraints but not rows; ImportRow keeps each row's values
            // and state.
            DataTable newDataTable = dt.Clone();
            DataRow[] rows;
            // Only the empty string selects the one-argument overload; a null order goes to the
            // two-argument one.
            if (orderExpression != string.Empty)
            {
                rows = dt.Select(filterExpression, orderExpression);
            }
            else
            {
                rows = dt.Select(filterExpression);
            }
            foreach (DataRow row in rows)
            {
                newDataTable.ImportRow(row);
            }
            return newDataTable;
        }

        /// <summary>
        /// Clones the structure of the DataTable, including all DataTable schemas and constraints.
        /// Copy the rows that match the filter in the order of the sort to the new DataTable.
        /// If the filter expression is null or empty, returns all rows.
        /// </summary>
        /// <param name="filterExpression">filter expression for selection rows</param>
        /// <returns></returns>
        public static DataTable Select(DataTable dt, string filterExpression)
        {
            return Select(dt, filterExpression, string.Empty);
        }

        public enum SortType
        {
            Ascending, Descending
        }

        /// <summary>
        /// Sort datatable by column and type.
        /// </summary>
        /// <param name="sortColumnName">column name to sort</param>
        /// <param name="sortType">Asc or Desc</param>
        public static DataTable Sort(DataTable dt, string sortColumnName, SortType sortType)
        {
            string sortExpression = "ASC";
            switch (sortType)
            {
                case SortType.Ascending:
                    break;
                case SortType.Descending:
                    sortExpression = "DESC";
                    break;
                default:
                    // Reached only by values cast to SortType that lie outside the two names.
                    throw new ArgumentOutOfRangeException("sortType");
            }
            string orderExpression = string.Format("{0} {1}", sortColumnName, sortExpression);
            return Select(dt, string.Empty, orderExpression);
        }

        /// <summary>
        /// Sort datatable by column and type.
        /// </summary>
        /// <param name="sortColumnName">column name to sort</param>
        public static DataTable Sort(DataTable dt, string sortColumnName)
        {
            return Sort(dt, sortColumnName, SortType.Ascending);
        }
        /// <summary>
        /// Sort datatable by column and type.
        /// </summary>
        /// <param name="sortColumnIndex">column index to sort</param>
        /// <param name="sortType">Asc or Desc</param>
        public static System.Data.DataTable Sort(DataTable dt, int sortColumnIndex, SortType sortType)
        {
            // An index outside the column collection throws here.
            string sortColumnName = dt.Columns[sortColumnIndex].ColumnName;
            return Sort(dt, sortColumnName, sortType);
        }

        /// <summary>
        /// Crea un polinomio a partir de un polinomio almacenado en el DataRow.
        /// </summary>
        /// <param name="dr">Registro de datos que contiene los polinomios.</param>
        /// <returns></returns>
        internal static Polynomial GetPoly(DataRow dr)
        {
            // Columns a0 to a4 must exist, and a DBNull value throws on conversion.
            double a0 = Convert.ToDouble(dr["a0"]);
            double a1 = Convert.ToDouble(dr["a1"]);
            double a2 = Convert.ToDouble(dr["a2"]);
            double a3 = Convert.ToDouble(dr["a3"]);
            double a4 = Convert.ToDouble(dr["a4"]);
            Polynomial pol = new Polynomial(a0, a1, a2, a3, a4);
            return pol;
        }
    }
}
