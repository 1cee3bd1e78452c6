/*
 * Carries the result of one selection run: the chosen products, how many were found, the
 * configuration file version, and an error number with its description. Each value is a plain
 * property over its own field, with no checks or logic.
 */
using System.Windows.Forms;
using System.Reflection;

namespace Calterex.Selection
{
	[Obfuscation(Exclude = true)]
	public class SelectionOutput
	{
		SelectionProduct[]					selectedProducts;
		public SelectionProduct[] SelectedProducts
		{
			get { return selectedProducts; }
			set { selectedProducts = value; }
		}

		int									numberOfProductsFound;
		public int NumberOfProductsFound
		{
			get { return numberOfProductsFound; }
			set { numberOfProductsFound = value; }
		}

		int									configurationFileVersion;
		public int ConfigurationFileVersion
		{
			get { return configurationFileVersion; }
			set { configurationFileVersion = value; }
		}

		string								errorDescription;
		public string ErrorDescription
		{
			get { return errorDescription; }
			set { errorDescription = value; }
		}

		int									errorNumber;
		public int ErrorNumber
		{
			get { return errorNumber; }
			set { errorNumber = value; }
		}
	}
}
