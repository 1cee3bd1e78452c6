using System;

namespace BrameVan
{
	/// <summary>
	/// Executable demo module for Torvanix.Calculator
	/// </summary>
	class Program
	{
		/// <summary>
		/// Executable module entry point
		/// </summary>
		/// <param name="args">Command line arguments</param>
		static void Main(string[] args)
		{
			// Only standard mode runs. With a wrong argument count the process exits silently and
			// writes neither an output file nor a log.
			RunStandardMode(args);
		}

		/// <summary>
		/// Runs equipment calculation in standard mode
		/// </summary>
		/// <param name="args">Command line arguments</param>
		static void RunStandardMode(string[] args)
		{
			// REQUIRED ARGUMENTS
			// 0  Password string
			// 1  Full XML input file path
			// 2  Full XML output file path

			// Check if we have exactly three arguments
			if (args.Length != 3) { return; }

			// Get password
			string password = args[0];
			// Get input XML file path
			string fullXmlInFilePath = args[1];
			// Get output XML file path
			string fullXmlOutFilePath = args[2];

			// Run CalnoZa
			RunCalnoZa(password, fullXmlInFilePath, fullXmlOutFilePath);
		}

		/// <summary>
		/// Runs equipment calculation in developer mode
		/// </summary>
		static void RunDeveloperMode()
		{
			// REQUIRED ARGUMENTS
			// 0  Password string
			// 1  Full XML input file path
			// 2  Full XML output file path

			// Get input XML file path
			string fullXmlInFilePath ="C:\\Temp\\TorvanixIn.xml";
			// Get output XML file path
			string fullXmlOutFilePath = "C:\\Temp\\TorvanixOut.xml";
			// Get password
			string password = "YOUR_PASSWORD";

			// Run standard mode
			RunStandardMode(new string[] {password, fullXmlInFilePath, fullXmlOutFilePath});
		}

		/// <summary>
		/// Creates and saves default humidifier data input value
		/// </summary>
		/// <param name="fullFilePath">Full file path</param>
		static void CreateDefaultXmlHumDataIn(string fullFilePath)
		{
			// The written file has the same shape that ReadXmlDataIn reads back, so it can serve
			// as a template for input files.
			DataIn humDataIn = CreateDefaultHumDataIn();
			Utils.XmlSerializeObjectToFile(humDataIn, fullFilePath);
		}

		/// <summary>
		/// Runs CalnoZa calculator
		/// </summary>
		/// <param name="pwd">Calculator password</param>
		/// <param name="fullXmlInFilePath">Full file path of XML input data file</param>
		/// <param name="fullXmlOutFilePath">Full file path of XML output data file</param>
		static void RunCalnoZa(string pwd, string fullXmlInFilePath, string fullXmlOutFilePath)
		{
			// Error log file path
			string logFilePath = fullXmlOutFilePath.Replace(".xml", ".log");

			// 1) Prepare CalnoZa
			// ---------------------------------------------
			// Read input XML file data
			CalnoZa.HumDataIn humDataIn;
			// Each stage has its own try block so the log names the stage that failed. Processing
			// stops at the first failure, and because the log is overwritten it holds only that
			// one message.
			try
			{
				humDataIn = ReadXmlDataIn(fullXmlInFilePath);
			}
			catch (Exception)
			{
				Utils.WriteFileErrorMsg("Error: Can't read XmlDataIn", logFilePath);
				return;
			}
			// Create humidifier calculator object
			CalnoZa.HumCalculator humCalc;
			try
			{
				// The password goes to the engine here; a rejected password shows up as an
				// exception and is logged with the generic message below.
				humCalc = new CalnoZa.HumCalculator(pwd);
			}
			catch (Exception)
			{
				Utils.WriteFileErrorMsg("Error: Can't create HumCalculator object.", logFilePath);
				return;
			}

			// 2) Calculate
			// ---------------------------------------------			
			CalnoZa.HumDataOut humDataOut;
			try
			{
				// Only an exception counts as a failure here. A result with a nonzero ErrorCode is
				// still saved to the output file.
				humDataOut = humCalc.Calculate(humDataIn);
			}
			catch (Exception)
			{
				Utils.WriteFileErrorMsg("Error: Can't calculate", logFilePath);
				return;
			}

			// 3) Save Result
			// -----------------------------------------                       
			// Create XML serializable data object
			DataOut dataOut = new DataOut(humDataOut);
			// Save data to XML file
			try
			{
				// FileMode.Create empties an existing output file before writing, so a failure
				// here can leave a partial file behind.
				Utils.XmlSerializeObjectToFile(dataOut, fullXmlOutFilePath);
			}
			catch (Exception)
			{
				Utils.WriteFileErrorMsg("Error: Can't write XmlDataOut", logFilePath);
			}
		}

		/// <summary>
		/// Reads XML input data from file.
		/// </summary>
		/// <param name="fullFilePath">Full path of XML DataIn file.</param>
		/// <returns>Returns data in instance of HumDataIn class</returns>
		/// <remarks>This method read data from xml file 
		/// and creates instance of HumDataIn class.
		/// </remarks>
		static CalnoZa.HumDataIn ReadXmlDataIn(string fullFilePath)
		{
			// A missing file or malformed XML throws out of here, and RunCalnoZa logs it as a
			// read error.
			DataIn dataIn = (DataIn)Utils.XmlDeserializeObjectFromFile
			(
				typeof(DataIn),
				fullFilePath
			);
			return dataIn.CreateHumDataIn();
		}

		/// <summary>
		/// Crates default humidifier calculation data as XML serializable 
		/// </summary>
		/// <returns></returns>
		private static DataIn CreateDefaultHumDataIn()
		{
			DataIn dataIn = new DataIn();

			// String inputs are passed to the engine as they are, so they must match values it
			// accepts. DataIn lists the panel types.
			dataIn.PanelType = "GlasPad 790";
			dataIn.PanelThickness = "100";
			dataIn.AirFlow = 2000;
			dataIn.DryBulbTemperature = 32.5;
			// With this flag false, RelativeHumidity is used and WetBulbTemperature is not passed
			// on.
			dataIn.UseWetBulbTemperature = false;
			dataIn.RelativeHumidity = 55.4;
			dataIn.UnitSize = "10";
			dataIn.IncludeDropletEliminator = false;

			return dataIn;
		}
	}
}
