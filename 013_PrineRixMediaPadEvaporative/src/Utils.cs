/*
 * Static helpers for decrypting a password-protected byte array, deserializing objects from XML
 * bytes or a binary file, and filtering, sorting or de-duplicating DataTables through
 * DataTable.Select with the rows copied into new tables. GetPolynomial ties several of these
 * together: it builds a prefixed table name, selects the row whose Id matches, and reads its five
 * coefficient columns into a Polynomial.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace PrineRix.MediaPadEvaporative
{
	internal class Utils
	{
        internal enum SortType
        {
            Ascending,
            Descending
        }

        internal static byte[] Decrypt(byte[] cipherData, string password)
        {
            // placeholder salt
            var pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C });
            var ms = new MemoryStream();
            var aes = Rijndael.Create();
            // Key and IV come from successive GetBytes calls on one derivation, so they must be
            // taken in this order and with these lengths.
            aes.Key = pdb.GetBytes(32);
            aes.IV = pdb.GetBytes(16);
            var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Closing flushes the final block and removes padding. Reading ms before this would
            // miss the last block.
            cs.Close();
            var decryptedData = ms.ToArray();
            return decryptedData;
        }

		internal static object XmlDeserializeObjectFromBytes(Type objectType, byte[] data)
		{
			var memStr = new MemoryStream(data, false);
			object obj;
			try
			{
				var s = new XmlSerializer(objectType);
				// A DTD makes the reader throw instead of being processed, and with no resolver no
				// external resources are loaded.
				var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				using (var reader = XmlReader.Create(memStr, settings))
				{
					obj = s.Deserialize(reader);
				}
			}
			finally
			{
				memStr.Close();
				memStr.Dispose();
			}
			return obj;
		}

		internal static object BinaryDeserializeObjectFromFile(string fullFilePath)
		{
			// FileMode.Open throws if the file does not exist.
			var s = new FileStream(fullFilePath, FileMode.Open);
			s.Seek(0, SeekOrigin.Begin);

			object obj;
			try
			{
				var b = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
				obj = b.Deserialize(s);
			}
			finally
			{
				s.Close();
				s.Dispose();
			}
			return obj;
		}

		internal static DataTable SelectDistinct(DataTable dt, string columnName)
		{
			// Both null and empty names are rejected.
			if (string.IsNullOrEmpty(columnName)) throw new ArgumentNullException(columnName, "El parámetro no puede ser nulo");
			
			// Holds one row per distinct value of the column.
			DataTable distinctTable = dt.DefaultView.ToTable(true, columnName);
			var result = new DataTable();

			foreach (DataColumn d in dt.Columns)
				result.Columns.Add(new DataColumn(d.Caption, d.DataType));

			foreach (DataRow dr in distinctTable.Rows)
			{
				// Nulls need IS NULL, because = never matches them. Single quotes are doubled so
				// that the literal stays valid, for example a'b becomes 'a''b'.
				var filter = Convert.IsDBNull(dr[0]) ? columnName + " IS NULL" : columnName + " = '" + Convert.ToString(dr[0]).Replace("'", "''") + "'";
				// Keeps the first source row found for each distinct value.
				result.ImportRow(dt.Select(filter)[0]);
			}
			return result;
		}

		internal static DataTable Select(DataTable dt, string filterExpression, string orderExpression)
		{
			// Clone copies the schema without rows.
			var result = dt.Clone();
			DataRow[] selectedDataRows;
			// An empty order expression leaves the rows in DataTable.Select's default order.
			if (orderExpression != String.Empty)
			{
				selectedDataRows = dt.Select(filterExpression, orderExpression);
			}
			else
			{
				selectedDataRows = dt.Select(filterExpression);
			}
			foreach (var row in selectedDataRows)
			{
				result.ImportRow(row);
			}
			return result;
		}

		internal static DataTable Select(DataTable dt, string filterExpression)
		{
			return Select(dt, filterExpression, string.Empty);
		}

		internal static DataTable Sort(DataTable dt, string sortColumnName, SortType sortType)
		{
			var sort = "ASC";
			switch (sortType)
			{
			case SortType.Ascending:
				break;
			case SortType.Descending:
				sort = "DESC";
				break;
			default:
				throw new ArgumentOutOfRangeException("sortType");
			}

			// For example, column "Price" with Descending gives "Price DESC". The empty filter
			// passed to Select keeps every row.
			var orderExpression = string.Format("{0} {1}", sortColumnName, sort);
			var result = Select(dt, string.Empty, orderExpression);
			return result;
		}

		internal static DataTable Sort(DataTable dt, string sortColumnName)
		{
			return Sort(dt, sortColumnName, SortType.Ascending);
		}

		internal static DataTable Sort(DataTable dt, int sortColumnIndex, SortType sortType)
		{
			var sortColumnName = dt.Columns[sortColumnIndex].ColumnName;
			return Sort(dt, sortColumnName, sortType);
		}

		internal static Polynomial GetPoly(DataRow dr)
		{
			// Polynomial.Evaluate treats the first coefficient as the highest power, so a0
			// multiplies x⁴ and a4 is the constant term.
			var a0 = Convert.ToDouble(dr["a0"]);
			var a1 = Convert.ToDouble(dr["a1"]);
			var a2 = Convert.ToDouble(dr["a2"]);
			var a3 = Convert.ToDouble(dr["a3"]);
			var a4 = Convert.ToDouble(dr["a4"]);
			return new Polynomial(a0, a1, a2, a3, a4);
		}

		internal static Polynomial GetPolynomial(string pwd, DataSet ds, string polyId)
		{
			// A null polyId is treated as empty, and quotes are doubled as in SelectDistinct.
			DataTable dt = Select(ds.Tables[GetTableName(pwd, "Polynomials")], string.Format("Id='{0}'", (polyId ?? string.Empty).Replace("'", "''")));
			// If no row matches, indexing Rows[0] throws.
			DataRow dr = dt.Rows[0];
			var result = GetPoly(dr);
			return result;
		}

		internal static string GetTableName(string pwd, string originalTableName)
		{
			// For example, pwd "k" and "Polynomials" give "k_Polynomials".
			var result = string.Format("{0}_{1}", pwd, originalTableName);
			return result;
		}
	}
}
