/*
 * Reads five settings, runs a humidifier sizing calculation from the referenced libraries and
 * writes the result as XML. The settings are a password, a data file, an input XML path, an output
 * XML path and an option keyword, taken from the command line or, for debugging, from
 * TextData.txt. The standard mode dispatches only the CALCULATEHEF2E option, which deserializes
 * DataIn, runs Calculator and writes a DataOut-rooted file. The Diphusair routines check the
 * password, convert the input, validate it and filter the feasible candidates. They pick the
 * cheapest result within the absorption distance, apply options and reprice it, then serialize one
 * output object that also carries any error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using PrineRix.MediaPadEvaporative;
using PrineRix.Steam;
using System.Threading;

namespace DalviLio 
{
    class Program 
    {       
        /// <summary>
        /// Set to true only when the settings come from TextData.txt. ShowLog checks it, so message
        /// boxes appear only in that mode and a normal command-line run shows none.
        /// </summary>
        static bool _showLogs = false;
        
        /// <summary>
        /// Delegates straight to RunStandardMode; the entry point reaches no other mode.
        /// </summary>
        static void Main(string[] args)
        {            
            RunStandardMode(args);                      
        }

        /// <summary>
        /// Collects the five settings in a fixed order: password, data file path, input XML path,
        /// output XML path and option keyword. With five or more arguments the first five are used.
        /// With fewer, TextData.txt in the working directory supplies them one per line; without
        /// that file the method returns having done nothing.
        /// </summary>
        private static void RunStandardMode(string[] args) 
        {
            // Logging is reset to off and only the text-file branch below turns it back on.
            _showLogs = false;
            string pathPassword = "";
            string pathPrice = "";
            string pathXmlData = "";
            string pathXmlDataOut = "";
            string options = "";

            //If missing arguments then use textData file
            //First check for the text file for data, then for the default parameters. Its used only for debuging
            
            if (args.Length < 5)
            {
                //If exist the TextData.txt then we read from there, and we show debug
                if (File.Exists("TextData.txt"))
                {
                    try
                    {
                        // Logging is switched on before the file is read, so the debug run shows
                        // each message box, this first one included.
                        _showLogs = true;
                        ShowLog("Leyendo parámetros de archivo");
                        // If the file has fewer than five lines, the index access throws and the
                        // catch below returns quietly, so no output file is written.
                        string[] data = File.ReadAllLines("TextData.txt");
                        pathPassword = data[0];
                        pathPrice = data[1];
                        pathXmlData = data[2];
                        pathXmlDataOut = data[3];
                        // The file value is trimmed before uppercasing, so a trailing space in
                        // TextData.txt still matches. Command-line values are only uppercased,
                        // e.g. "calculatehef2e" becomes "CALCULATEHEF2E".
                        options = data[4].Trim().ToUpper();
                    }
                    catch
                    {
                        // A failure while reading the settings file ends the program silently,
                        // with no message and no output XML.
                        return; //Nothing to do, because application can't run in debug mode
                    }
                }
                else
                {
                    //Nothing to do, because application can't run in debug mode                    
                    return;
                }
            }
            else 
            {
                // Any arguments after the fifth are ignored.
                pathPassword = args[0];
                pathPrice = args[1];
                pathXmlData = args[2];
                pathXmlDataOut = args[3];
                options = args[4].ToUpper();
            }

            // Only CALCULATEHEF2E is handled; any other keyword falls through the switch and the
            // program exits without writing output.
            switch (options)
            {
                case "CALCULATEHEF2E":
                    // The second setting, held in pathPrice here, is passed on as the calculator's
                    // data file.
                    RunCalculateHef2Ev2(pathPassword, pathPrice, pathXmlData, pathXmlDataOut);
                    break;
            }           
        }

        /// <summary>
        /// Shows msg in a modal message box when _showLogs is set, which blocks the run until the
        /// user closes it; otherwise it does nothing.
        /// </summary>
        private static void ShowLog(string msg)
        {
            if (!_showLogs)
                return;

            System.Windows.Forms.MessageBox.Show(msg);
        }

        /// <summary>
        /// Writes a default HEF2E input object to a fixed XML file name in the working directory,
        /// giving a template that can be edited and fed back as the input file.
        /// </summary>
        private static void RunDeveloperModeForHef2(string[] args)
        {
            //First try with no parameter, first create the DataIn.xml file to modifify

            DataIn defaultOne = CreateDefaultDataInObjectForHef2();
            //Create the dataIn file            
            XmlSerializeObjectToFile(defaultOne, @"TorvanixDataIn.xml");

        }

        /// <summary>
        /// Runs the HEF2E calculation end to end. It deserializes DataIn, patches MustBeVDI from
        /// the raw text, calculates, wraps the result in DataOutV2, serializes it and renames the
        /// root element to DataOut. Any exception is caught and written to the output path as a
        /// DataOut whose ErrorDescription names the last stage reached.
        /// </summary>
        private static void RunCalculateHef2Ev2(string pwd, string dataFile, string xmlDataIn, string xmlDataOut)
        {
            // Stage counter for error reports; e.g. a missing input file throws during stage 1 and
            // the output reads "Error Step = 1; Description = ...".
            int step = 0;
            ShowLog("Intentando leer archivo de entrada.");
            try
            {
                step = 1;
                DataIn dataIn = XmlDeserializeObjectFromFile(typeof(DataIn), xmlDataIn) as DataIn;

                // A null result ends the method without writing an output file, unlike an
                // exception, which does get reported.
                if (dataIn == null)
                    return;

                step = 2;
                //I need to read record by rewcord the file text
                string[] allLines = File.ReadAllLines(xmlDataIn);
                // The same input file is read a second time as plain text to pull out the
                // MustBeVDI value and pass it through SetMusBeVdi. Only lines holding the opening
                // tag are used, so the tag and its value must sit on one line.
                foreach (string line in allLines)
                {
                    if (!line.Contains("<MustBeVDI>"))
                        continue;

                    //Then remove the tag MustBeVDI
                    string sMustBeVDI = line.Replace("<MustBeVDI>", "");
                    // Both tags are stripped and whitespace trimmed, so "
                    // <MustBeVDI>1</MustBeVDI>" yields "1".
                    sMustBeVDI = sMustBeVDI.Replace("</MustBeVDI>", "").Trim();
                    try
                    {
                        // The first line whose value converts to an integer ends the scan.
                        dataIn.SetMusBeVdi(Convert.ToInt32(sMustBeVDI));
                        break;
                    }
                    catch 
                    {
                        // A value that does not convert sets 0 and the scan continues, so a later
                        // MustBeVDI line can still overwrite it.
                        dataIn.SetMusBeVdi(0);
                    }
                }

                step = 3;
                // Construction sits inside the try, so a failure from a wrong password or data
                // file is reported as stage 3.
                Calculator calc = new Calculator(pwd, dataFile);

                step = 4;
                DataOut dataOut = calc.CalculateHef2(dataIn);

                step = 5;
                // The DataOut result is wrapped in DataOutV2 before writing; the rest of the
                // method makes the file look as if a DataOut had been serialized.
                DataOutV2 dataOutV2 = new DataOutV2(dataOut);

                step = 6;
                // XmlSerializer names the root element after the object's type, so the file starts
                // out rooted at DataOutV2.
                XmlSerializeObjectToFile(dataOutV2, xmlDataOut);

                //The root element must be DataOut, because DataOutV2 is inheriting
                step = 7;
                // Waits until the just-written file can be opened exclusively before it is read
                // back; see WaitForFile for the timing.
                WaitForFile(xmlDataOut, 2);

                step = 8;
                // XmlSerializer writes the XML declaration on the first line, so the opening root
                // tag is expected on the second and the closing one on the last. Only those two
                // lines are edited.
                allLines = System.IO.File.ReadAllLines(xmlDataOut);
                //Replace the first instance
                allLines[1] = allLines[1].Replace("<DataOutV2", "<DataOut");
                //Replace the last one
                int idx = allLines.Length - 1;
                // Replace keeps the attributes on the opening tag, e.g. "<DataOutV2
                // xmlns:xsi=...>" becomes "<DataOut xmlns:xsi=...>".
                allLines[idx] = allLines[idx].Replace("</DataOutV2>", "</DataOut>");

                step = 9;
                // The file is checked again before it is overwritten with the edited lines.
                WaitForFile(xmlDataOut, 2);

                step = 10;
                //Rewrite file
                System.IO.File.WriteAllLines(xmlDataOut, allLines);

                step = 11;
                // WriteAllLines replaces the whole file; this last wait checks it can be opened
                // again before success is logged.
                WaitForFile(xmlDataOut, 2);

                step = 12;
                ShowLog("Proceso finalizado con éxito.");
            }
            catch (Exception ex) 
            {
                // The error output is a plain DataOut, so its root element is already DataOut and
                // needs no renaming. If this serialization throws too, that exception leaves the
                // method uncaught.
                DataOut outputAux = new DataOut();
                outputAux.ErrorDescription = string.Format("Error Step = {0}; Description = {1}", step, ex.Message);

                XmlSerializeObjectToFile(outputAux, xmlDataOut);
            }  
        }

        /// <summary>
        /// Builds a sample HEF2E input with fixed pad thickness, available size, airflow and air
        /// conditions, leaving the other properties at their defaults.
        /// </summary>
        private static DataIn CreateDefaultDataInObjectForHef2()
        {
            DataIn defaultOne = new DataIn() 
            {
                Model = "HEF2E",
                PadThickness = 75,
                UseAlwaysDropletEliminator = 0,
                AvailableWidth = 700,
                AvailableHeight = 700,
                ExternalWidth = 0,
                ExternalHeight = 0,
                Altitude = 0,
                AirFlow = 2500,
                DryBulbTemperature = 22,
                RelativeHumidity = 50
            };

            return defaultOne;
        }

        //Diphusair
        private static void RunDeveloperModeForDiphusair() 
        {
            // Runs the electric calculation with a fixed password, data file and input and output
            // file names, all resolved against the working directory.
            string pwd = "DATA_FILE_PASSWORD_PLACEHOLDER";            

            string dataFile = "calnozava.fsd";

            string xmlIn = "TorvanixDiphDataInElectric.xml";

            string xmlOut = "TorvanixDiphDataOutElectric.xml"; 

            //Then try with data for Electric
            RunCalculateDiphusairElectric(pwd, dataFile, xmlIn, xmlOut);
        }





        /// <summary>
        /// Serializes a DiphusairDataInBoiler with its default property values, producing an
        /// editable input template for the boiler calculation.
        /// </summary>
        private static void CreateDefaultDataInObjectForDiphusairBoiler() 
        {
            DiphusairDataInBoiler defaultOne = new DiphusairDataInBoiler();

            //Create the dataIn file            
            XmlSerializeObjectToFile(defaultOne, "TorvanixDiphDataInBoiler.xml");            
        }

        //Boiler
        private static void RunCalculateDiphusairBoiler(string pwd, string dataFilePath, string xmlDataInPath, string xmlDataOutPath)
        {
            // Boiler flow: every outcome except a null input is written to xmlDataOutPath as a
            // DiphusairDataOutBoiler. A failed password check writes code -1. Errors from
            // conversion, validation, individual candidates and the absorption-distance check all
            // go onto this same object before it is serialized.
            DiphusairDataOutBoiler dOut = new DiphusairDataOutBoiler();

            SteamCalculator calc = new SteamCalculator(pwd, dataFilePath);

            // The password check comes first, so a wrong password or data file never causes the
            // input XML to be read.
            if (!calc.IsPwdCorrect())
            {
                dOut.SetError(-1, "Wrong password-dataFile.");
                XmlSerializeObjectToFile(dOut, xmlDataOutPath);
            }
            else
            {  
                // A null input returns without writing output. A missing or malformed file throws
                // from the helper, and nothing in this method catches it.
                DiphusairDataInBoiler dataIn = XmlDeserializeObjectFromFile(typeof(DiphusairDataInBoiler), xmlDataInPath) as DiphusairDataInBoiler;  

                if (dataIn == null)
                    return;

                // Conversion reports problems through dOut and may return null. The HasError check
                // below is what keeps a null dataInForCalc from reaching ValidateDataIn.
                SteamCalcDataIn dataInForCalc = CreateSteamCalcDataInObjectForBoiler(dataIn, calc, dOut);

                if (dOut.HasError())
                {
                    XmlSerializeObjectToFile(dOut, xmlDataOutPath); //We stored the error, we are finished here
                }
                else
                {
                    //Once I have the dataInForCalc, I call for the list of data in for calculator ordered by price
                    //And also the suggested dataIn                                    

                    //Validate dataIn                    
                    SteamCalcDataInValidateResult validateResult = calc.ValidateDataIn(dataInForCalc);

                    if (validateResult.HasErrors())
                    {
                        dOut.SetError(validateResult.ErrorCode, validateResult.ErrorDescription);
                        XmlSerializeObjectToFile(dOut, xmlDataOutPath); //We stored the error, we are finished here
                    }
                    else
                    {
                        // Candidates come from GetFeasibleDataIn. The filter keeps their order and
                        // narrows them to the requested model and tube spacing.
                        List<SteamCalcDataIn> list = calc.GetFeasibleDataIn(dataInForCalc);

                        //Filter by model and tube spacing
                        IEnumerable<SteamCalcDataIn> iEnumerator = FilterSteamCalcDataInListByModelAndTubeSpacing(list, dataIn.HumidifierModel, dataIn.TubeSpacing);
                        
                        //Look for the best price
                        SteamCalcDataOut selectedBest = null;
                        // Keeps the cheapest successful result. The first success is taken without
                        // checking absorption distance; a later one within the limit replaces it if
                        // cheaper or if the kept one exceeds the limit, so the kept result exceeds
                        // the limit only when none is within it; the check after the loop then
                        // reports error 300.
                        foreach (SteamCalcDataIn iter in iEnumerator) 
                        {                           
                            //For each, we should calculate and determine which is the best
                            SteamCalcDataOut osCalcOut = calc.Calculate(iter);

                            //In output we must have the adecuate information for updated price change

                            if (osCalcOut.HasErrors())
                            {
                                // A candidate whose calculation fails records its error on dOut
                                // and the loop goes on, so a later candidate can still be
                                // selected.
                                dOut.SetError(osCalcOut.ErrorCode, osCalcOut.ErrorDescription);
                            }                            
                            else if (selectedBest == null) 
                            {
                                selectedBest = osCalcOut;
                            }
                            else
                            {
                                if (osCalcOut.AbsorptionDistance <= dataIn.MaxAbsorptionDistance && (osCalcOut.TotalPrice < selectedBest.TotalPrice || selectedBest.AbsorptionDistance > dataIn.MaxAbsorptionDistance))
                                {
                                    selectedBest = osCalcOut;
                                }
                            }
                        }

                        // With no successful candidate, dOut holds only the last error the loop
                        // set, if any, and is written without result fields.
                        if (selectedBest != null)
                        {
                            // Error 300 is set, but the over-limit result is still copied into the
                            // output, so the file carries both the sizing and the error.
                            if (selectedBest.AbsorptionDistance > dataIn.MaxAbsorptionDistance)
                            {
                                dOut.SetError(300, "No results for the required absorption distance. Try with other inlet parameters.");
                            }

                            // The requested option flags are copied onto the selected result
                            // before the updated price is asked for.
                            SetOptionals(dataIn, selectedBest);

                            //Once we have the price
                            double updatedPrice = calc.GetUpdatedPriceWithNewOptions(selectedBest); //Since ver 3.18

                            // SaveCommonDiphusairDataOut keeps code 300 if set and otherwise
                            // overwrites dOut's error with the selected result's own, dropping any
                            // error left by a failed candidate.
                            SaveCommonDiphusairDataOut(dOut, selectedBest, updatedPrice);
                            // Boiler-specific fields are added after the common ones.
                            SaveBoilerDiphusairDataOut(dOut, selectedBest);                        
                            
                        }

                        //Save to xml output file, common for all Diphusair types
                        XmlSerializeObjectToFile(dOut, xmlDataOutPath);                        
                    }                  
                }               
            }            
        }

        /// <summary>
        /// Electric flow, with the same sequence as the boiler one but a different selection rule
        /// and a SaveChanges call on the converted input.
        /// </summary>
        private static void RunCalculateDiphusairElectric(string pwd, string dataFilePath, string xmlDataInPath, string xmlDataOutPath)
        {
            DiphusairDataOutElectric dOut = new DiphusairDataOutElectric();

            SteamCalculator calc = new SteamCalculator(pwd, dataFilePath);

            if (!calc.IsPwdCorrect())
            {
                dOut.SetError(-1, "Wrong password-dataFile.");
                XmlSerializeObjectToFile(dOut, xmlDataOutPath);
            }
            else
            {  
                DiphusairDataInElectric dataIn = XmlDeserializeObjectFromFile(typeof(DiphusairDataInElectric), xmlDataInPath) as DiphusairDataInElectric;

                if (dataIn == null)
                    return;

                SteamCalcDataIn dataInForCalc = CreateSteamCalcDataInObjectForElectric(dataIn, calc, dOut);

                // SaveChanges is called whenever conversion returned an object, even if it also
                // set error 51 or 52 on dOut.
                if (dataInForCalc != null)
                    dataInForCalc.SaveChanges();

                // Errors 51 and 52 from conversion do not return null, so this check is what ends
                // a run with an unknown generator or dispersion type.
                if (dOut.HasError())
                {
                    XmlSerializeObjectToFile(dOut, xmlDataOutPath); //We stored the error, we are finished here
                }
                else
                {
                    //Once I have the dataInForCalc, I call for the list of data in for calculator ordered by price
                    //And also the suggested dataIn

                    //Validate dataIn                    
                    SteamCalcDataInValidateResult validateResult = calc.ValidateDataIn(dataInForCalc);


                    if (validateResult.HasErrors())
                    {
                        dOut.SetError(validateResult.ErrorCode, validateResult.ErrorDescription);
                        XmlSerializeObjectToFile(dOut, xmlDataOutPath); //We stored the error, we are finished here
                    }
                    else
                    {
                        List<SteamCalcDataIn> list = calc.GetFeasibleDataIn(dataInForCalc);

                        //Filter by model and tube spacing
                        IEnumerable<SteamCalcDataIn> iEnumerator = FilterSteamCalcDataInListByModelAndTubeSpacing(list, dataIn.HumidifierModel, dataIn.TubeSpacing);
                        
                        //Look for the best price
                        SteamCalcDataOut selectedBest = null;
                        foreach (SteamCalcDataIn iter in iEnumerator) 
                        {                           
                            //For each, we should calculate and determine which is the best
                            SteamCalcDataOut osCalcOut = calc.Calculate(iter);                                            

                            if (osCalcOut.HasErrors())
                            {
                                dOut.SetError(osCalcOut.ErrorCode, osCalcOut.ErrorDescription);
                            }                            
                            else if (selectedBest == null) 
                            {
                                // Unlike the boiler and heat exchanger loops, the first successful
                                // result is kept only if it is within the candidate's own
                                // MaxAbsorptionDistance. Otherwise selectedBest stays null and the
                                // next success is tried.
                                if (osCalcOut.AbsorptionDistance <= iter.MaxAbsorptionDistance)
                                {
                                    selectedBest = osCalcOut;
                                }
                            }
                            else
                            {
                                // A later result replaces the kept one only if it is strictly
                                // cheaper and within the input's limit. On a price tie the earlier
                                // candidate stays.
                                if (osCalcOut.TotalPrice < selectedBest.TotalPrice && osCalcOut.AbsorptionDistance <= dataIn.MaxAbsorptionDistance)
                                {
                                    selectedBest = osCalcOut;
                                }
                            }
                        }

                        if (selectedBest != null)
                        {
                            // The limit compared here is the input's, while the first pick above
                            // was checked against the candidate's MaxAbsorptionDistance.
                            if (selectedBest.AbsorptionDistance > dataIn.MaxAbsorptionDistance)
                            {
                                dOut.SetError(300, "No results for the required absorption distance. Try with other inlet parameters.");
                            }

                            // As in the boiler flow, the option flags are set before the repricing
                            // call that follows.
                            SetOptionals(dataIn, selectedBest);

                            //Once we have the price
                            double updatedPrice = calc.GetUpdatedPriceWithNewOptions(selectedBest); //Since ver 3.18

                            SaveCommonDiphusairDataOut(dOut, selectedBest, updatedPrice);
                            SaveElectricDiphusairDataOut(dOut, selectedBest);

                        }

                        //Save to xml output file, common for all Diphusair types
                        XmlSerializeObjectToFile(dOut, xmlDataOutPath);                        
                    }                  
                }               
            }            
        }

        /// <summary>
        /// Heat exchanger flow, with the same sequence and selection rule as the boiler one, ending
        /// in SaveHeatExchangerDiphusairDataOut.
        /// </summary>
        private static void RunCalculateDiphusairHeatExchanger(string pwd, string dataFilePath, string xmlDataInPath, string xmlDataOutPath)
        {
            DiphusairDataOutHeatExchanger dOut = new DiphusairDataOutHeatExchanger();

            SteamCalculator calc = new SteamCalculator(pwd, dataFilePath);

            if (!calc.IsPwdCorrect())
            {
                dOut.SetError(-1, "Wrong password-dataFile.");
                XmlSerializeObjectToFile(dOut, xmlDataOutPath);
            }
            else
            {  
                DiphusairDataInHeatExchanger dataIn = XmlDeserializeObjectFromFile(typeof(DiphusairDataInHeatExchanger), xmlDataInPath) as DiphusairDataInHeatExchanger;

                if (dataIn == null)
                    return;

                SteamCalcDataIn dataInForCalc = CreateSteamCalcDataInObjectForHeatExchanger(dataIn, calc, dOut);

                // Errors 70 and 74 from conversion do not return null, so this check is what ends
                // a run with an unknown exchanger or water type.
                if (dOut.HasError())
                {
                    XmlSerializeObjectToFile(dOut, xmlDataOutPath); //We stored the error, we are finished here
                }
                else
                {
                    //Once I have the dataInForCalc, I call for the list of data in for calculator ordered by price
                    //And also the suggested dataIn

                    //Validate dataIn                    
                    SteamCalcDataInValidateResult validateResult = calc.ValidateDataIn(dataInForCalc);


                    if (validateResult.HasErrors())
                    {
                        dOut.SetError(validateResult.ErrorCode, validateResult.ErrorDescription);
                        XmlSerializeObjectToFile(dOut, xmlDataOutPath); //We stored the error, we are finished here
                    }
                    else
                    {
                        List<SteamCalcDataIn> list = calc.GetFeasibleDataIn(dataInForCalc);                       

                        //Filter by model and tube spacing
                        IEnumerable<SteamCalcDataIn> iEnumerator = FilterSteamCalcDataInListByModelAndTubeSpacing(list, dataIn.HumidifierModel, dataIn.TubeSpacing);
                        
                        //Look for the best price
                        SteamCalcDataOut selectedBest = null;
                        foreach (SteamCalcDataIn iter in iEnumerator) 
                        {                           
                            //For each, we should calculate and determine which is the best
                            SteamCalcDataOut osCalcOut = calc.Calculate(iter);                                            

                            if (osCalcOut.HasErrors())
                            {
                                dOut.SetError(osCalcOut.ErrorCode, osCalcOut.ErrorDescription);
                            }                            
                            else if (selectedBest == null) 
                            {
                                selectedBest = osCalcOut;
                            }
                            else
                            {
                                // Example with a limit of 1.0. A (price 100, distance 1.2) is kept
                                // first. B (150, 0.8) replaces it because A is over the limit. C
                                // (120, 0.9) replaces B as cheaper. D (90, 1.1) is refused as over
                                // the limit, so C is the result.
                                if (osCalcOut.AbsorptionDistance <= dataIn.MaxAbsorptionDistance && (osCalcOut.TotalPrice < selectedBest.TotalPrice || selectedBest.AbsorptionDistance > dataIn.MaxAbsorptionDistance))
                                {
                                    selectedBest = osCalcOut;
                                }
                            }
                        }

                        if (selectedBest != null)
                        {
                            if (selectedBest.AbsorptionDistance > dataIn.MaxAbsorptionDistance)
                            {
                                dOut.SetError(300, "No results for the required absorption distance. Try with other inlet parameters.");
                            }

                            SetOptionals(dataIn, selectedBest);

                            //Once we have the price
                            double updatedPrice = calc.GetUpdatedPriceWithNewOptions(selectedBest); //Since ver 3.18

                            SaveCommonDiphusairDataOut(dOut, selectedBest, updatedPrice);
                            // Exchanger-specific fields are written last; they depend on which
                            // exchanger object the result carries.
                            SaveHeatExchangerDiphusairDataOut(dOut, selectedBest);                        
                            
                        }

                        //Save to xml output file, common for all Diphusair types
                        XmlSerializeObjectToFile(dOut, xmlDataOutPath);                        
                    }                  
                }               
            }            
        }

        




        //Auxiliars
        private static IEnumerable<SteamCalcDataIn> FilterSteamCalcDataInListByModelAndTubeSpacing(IEnumerable<SteamCalcDataIn> fullList, string desiredModel, int desiredTubeSpacing)
        {            
            // Builds a new list in input order. desiredModel is uppercased and compared with
            // iter.Model exactly as stored, and "ANY" in any case skips the model test. A
            // desiredTubeSpacing of -1 accepts every spacing. Example: model "any" with spacing
            // 150 keeps only candidates whose TubeSpacing is 150. A null desiredModel throws at
            // ToUpper.
            List<SteamCalcDataIn> filteredList = new List<SteamCalcDataIn>();

            string sDesiredModel = desiredModel.ToUpper();

            foreach (SteamCalcDataIn iter in fullList) 
            {
                if (sDesiredModel != "ANY")
                {
                    //Then I must compare for valid
                    if (sDesiredModel != iter.Model) 
                    {
                        // A named model that differs ends the test for this candidate before tube
                        // spacing is looked at.
                        continue;
                    }
                    else 
                    {
                        //Compare now again for tube spacing
                        if (desiredTubeSpacing == -1)
                        {
                            filteredList.Add(iter);
                        }
                        else
                        {
                            // Tube spacing must match exactly when it is not -1.
                            if (desiredTubeSpacing == iter.TubeSpacing) 
                            {
                                filteredList.Add(iter);
                            }                            
                        }                        
                    }                                        
                }
                else 
                {
                    //Filter only by tube spacing
                    if (desiredTubeSpacing == -1)
                    {
                        filteredList.Add(iter);
                    }
                    else
                    {
                        if (desiredTubeSpacing == iter.TubeSpacing)
                        {
                            filteredList.Add(iter);
                        }
                    }      
                }
            }

            return filteredList;
        }

        



        /// <summary>
        /// Builds the part of the calculator input shared by all three Diphusair types and sets its
        /// load calculation mode. Problems go to dOut as error 201 or 202 and the method returns
        /// null. Each type-specific builder starts from this object.
        /// </summary>
        private static SteamCalcDataIn CreateSteamCalcDataInObjectCommon(DiphusairDataInBase myDataIn, SteamCalculator c, DiphusairDataOutBase dOut)
        {
            #region InletHumidity Version 3.16

            //Since version 3.16 i can calculate the RH from AH in 
            if (myDataIn.UseInletAbsoluteHumidity)
            {
                try
                {
                    double rhValue = c.GetRelativeHumidity(myDataIn.InletDryBulbTemp, myDataIn.InletAbsoluteHumidity, myDataIn.Altitude);
                    // When UseInletAbsoluteHumidity is set, the supplied inlet RH is overwritten
                    // by one computed from dry-bulb, absolute humidity and altitude, rounded to
                    // one decimal, e.g. 43.27 becomes 43.3. dataInForCalc is created below, with
                    // this value.
                    myDataIn.InletRelativeHumidity = Math.Round(rhValue, 1);
                }
                catch (Exception)
                {
                    // A failed RH calculation leaves the supplied InletRelativeHumidity in place.
                    // The object is still built below, then dropped by the HasError check.
                    dOut.SetError(201, "Impossible to calculate Inlet Relative Humidity. Please check Inlet Absolute Humidity value, Altitude, and Inlet Dry Bulb Temperature.");
                }
            }

            #endregion

            // Both inlet and target relative humidity go into the factory along with the fixed
            // value 75; the mode switch below sets which target the calculation uses.
            SteamCalcDataIn dataInForCalc = SteamCalculator.CreateSteamCalcDataInByRhInAndRhOut(
                myDataIn.HumidifierModel, 75, myDataIn.Altitude, myDataIn.Airflow, myDataIn.AvailableWidth, myDataIn.AvailableHeight,
                myDataIn.InletDryBulbTemp, myDataIn.InletRelativeHumidity, myDataIn.TargetRelativeHumidity, myDataIn.MaxAbsorptionDistance);

            // This also returns null when dOut already held an error before the method was called.
            if (dOut.HasError())
                return null;

            //Determine the loadCalculationMode
            switch (myDataIn.LoadCalculationMode.ToUpper())
            {
                // Mode names are matched ignoring case, and each mode takes a different target
                // field, e.g. LOADVALUE uses TargetLoadValue. A null LoadCalculationMode throws at
                // ToUpper.
                case "OUTPUTRELATIVEHUMIDITY":
                    dataInForCalc.SetLoadCalculationMode(LoadCalculationMode.OutputRelativeHumidity, myDataIn.TargetRelativeHumidity);
                    break;
                case "LOADVALUE":
                    dataInForCalc.SetLoadCalculationMode(LoadCalculationMode.LoadValue, myDataIn.TargetLoadValue);
                    break;
                case "OUTPUTABSOLUTEHUMIDITY":
                    dataInForCalc.SetLoadCalculationMode(LoadCalculationMode.OutputAbsoluteHumidity, myDataIn.TargetAbsoluteHumidity);
                    break;
                default:
                    // Any other text, an empty string included, sets error 202 and returns null.
                    dOut.SetError(202, "Wrong value for calculation mode not supported.");
                    return null;
            }

            return dataInForCalc;
        }

        //For Steam
        private static SteamCalcDataIn CreateSteamCalcDataInObjectForBoiler(DiphusairDataInBoiler myDataIn, SteamCalculator c, DiphusairDataOutBoiler dOut)
        {
            // Adds the boiler fields. Unlike the electric and heat exchanger builders, each parse
            // failure here returns null at once, so the steam type is not checked after a bad
            // valve connection type.
            SteamCalcDataIn dataInForCalc = CreateSteamCalcDataInObjectCommon(myDataIn, c, dOut);

            if (dataInForCalc == null)
                return null;

            dataInForCalc.DiphusairType = DiphusairType.Boiler;

            //Valve Connection type            
            SteamConnectionType valveConnectionType;
            // Parsing ignores case, and as with any Enum.TryParse a numeric string also parses.
            bool success = Enum.TryParse<SteamConnectionType>(myDataIn.ValveConnectionType, true, out valveConnectionType);
            if (success)
            {
                dataInForCalc.ValveConnectionType = valveConnectionType;
            }
            else 
            {
                dOut.SetError(20, "ValveKit not found");
                return null;
            }

            //Valve actuator type
            dataInForCalc.ValveActuatorSignal = myDataIn.ValveActuatorSignal;

            SteamType steamType;
            success = Enum.TryParse<SteamType>(myDataIn.SteamType, true, out steamType);
            if (success)
            {
                dataInForCalc.SteamType = steamType;
            }
            else 
            {
                dOut.SetError(203, "Wrong value for Steam Type.");
                return null;
            }

            dataInForCalc.SteamPressure = myDataIn.SteamPressure;
            
            return dataInForCalc;
        }

        //For electric
        private static SteamCalcDataIn CreateSteamCalcDataInObjectForElectric(DiphusairDataInElectric myDataIn, SteamCalculator c, DiphusairDataOutElectric dOut)
        {
            // Adds the electric fields. Both enum checks run even when the first fails, and the
            // object is returned with error 51 or 52 on dOut for the caller's HasError check.
            SteamCalcDataIn dataInForCalc = CreateSteamCalcDataInObjectCommon(myDataIn, c, dOut);

            if (dataInForCalc == null)
                return null;

            dataInForCalc.DiphusairType = DiphusairType.Electric;

            SteamGeneratorType steamGeneratorType;
            bool success = Enum.TryParse<SteamGeneratorType>(myDataIn.SteamGeneratorType, true, out steamGeneratorType);
            if (success)
            {
                dataInForCalc.SteamGeneratorType = steamGeneratorType;
            }
            else
            {
                dOut.SetError(51, "Steam Generator Type not supported.");
            }

            //Hose length
            dataInForCalc.SteamHoseLength = myDataIn.SteamHoseLength;

            DispersionType dispersionType;
            success = Enum.TryParse<DispersionType>(myDataIn.DispersionType, true, out dispersionType);
            if (success)
            {
                dataInForCalc.DispersionType = dispersionType;
            }
            else
            {
                dOut.SetError(52, "Dispersion type not supported");
            }

            //New version 3.24
            dataInForCalc.AutoSteamInletsSelection = myDataIn.AutoSteamInletsSelection;
            // Inlet diameter and number are copied only for manual selection; with auto selection
            // those properties are left as the calculator input already holds them.
            if (!dataInForCalc.AutoSteamInletsSelection)
            {
                dataInForCalc.RequiredSteamInletsDiameter = myDataIn.RequiredSteamInletsDiameter;
                dataInForCalc.RequiredSteamInletsNumber = myDataIn.RequiredSteamInletsNumber;
            }
            //End new version


            return dataInForCalc;
        }

        //For Heat Exchanger
        private static SteamCalcDataIn CreateSteamCalcDataInObjectForHeatExchanger(DiphusairDataInHeatExchanger myDataIn, SteamCalculator c, DiphusairDataOutHeatExchanger dOut)
        {            
            // Adds the heat exchanger fields. The ASC working temperature and the VxV working
            // pressure are both copied whichever exchanger type was chosen. Errors 70 and 74 are
            // recorded on dOut without returning null.
            SteamCalcDataIn dataInForCalc = CreateSteamCalcDataInObjectCommon(myDataIn, c, dOut);

            if (dataInForCalc == null)
                return null;

            dataInForCalc.DiphusairType = DiphusairType.HeatExchanger;                                    

            //Heat Exchanger Type            
            HeatExchangerType heType;
            bool success = Enum.TryParse<HeatExchangerType>(myDataIn.HeatExchangerType, true, out heType);
            if (success)
            {
                dataInForCalc.HeatExchangerType = heType;
            }
            else
            {
                dOut.SetError(70, "Heat Exchanger type not supported.");
            }

            //Values for ASC-8/1/2-2M1
            dataInForCalc.AscWorkingTemp = myDataIn.AscWorkingTemp;

            //Values for VXV-1"VON"
            dataInForCalc.VxVworkingPressure = myDataIn.VxVworkingPressure;

            //Heat Exchanger Water Type            
            HeatExchangerWaterType hewType;
            success = Enum.TryParse<HeatExchangerWaterType>(myDataIn.HeatExchangerWaterType, true, out hewType);
            if (success)
            {
                dataInForCalc.HeatExchangerWaterType = hewType;
            }
            else
            {
                dOut.SetError(74, "Heat Exchanger Water Type not supported.");
            }           
            
            return dataInForCalc;
        }

        //Common
        private static void SetOptionals(DiphusairDataInBase myDataIn, SteamCalcDataOut r)
        {
            // Copies the 19 option flags from the input onto the selected result's Options, one
            // per option. SaveCommonDiphusairDataOut later reads the same flags back into the
            // output.
            r.Options.Ts.Included = myDataIn.OptionTs; 
            r.Options.Fdt.Included = myDataIn.OptionFdt;
            r.Options.Hs.Included = myDataIn.OptionHs;
            r.Options.Rs.Included = myDataIn.OptionRs;
            r.Options.Hh.Included = myDataIn.OptionHh;
            r.Options.As.Included = myDataIn.OptionAs;
            r.Options.Fc.Included = myDataIn.OptionFc;
            r.Options.Fcg.Included = myDataIn.OptionFcg;
            r.Options.Dhs.Included = myDataIn.OptionDhs;
            r.Options.Rhs.Included = myDataIn.OptionRhs;
            r.Options.Rhh.Included = myDataIn.OptionRhh;
            r.Options.Oceg.Included = myDataIn.OptionOceg;
            r.Options.Oche.Included = myDataIn.OptionOche;
            r.Options.Rpcb.Included = myDataIn.OptionRpcb;
            r.Options.Ovr.Included = myDataIn.OptionOvr;
            r.Options.Tc.Included = myDataIn.OptionTc;
            r.Options.Tcg.Included = myDataIn.OptionTcg;
            r.Options.Huw.Included = myDataIn.OptionHuw;
            r.Options.Fsw.Included = myDataIn.OptionFsw;
        }

        /// <summary>
        /// Copies the selected result into the output. Code 300, set by the caller for an
        /// over-limit pick, is kept; any other code is overwritten by the result's own. totalPrice
        /// is the updated price passed in, not r.TotalPrice.
        /// </summary>
        private static void SaveCommonDiphusairDataOut(DiphusairDataOutBase dOut, SteamCalcDataOut r, double totalPrice)
        {
            if (dOut.ErrorCode != 300)
            {
                dOut.ErrorCode = r.ErrorCode;

                dOut.ErrorDescription = r.ErrorDescription;
            }
            // An empty or null description is written as "-".
            if (string.IsNullOrEmpty(dOut.ErrorDescription)) dOut.ErrorDescription = "-";

            dOut.AbsorptionDistance = r.AbsorptionDistance;
            dOut.Airflow = r.Airflow;
            dOut.AirPressureDrop = r.AirPressureDrop;
            dOut.AirVelocity = r.AirVelocity;

            dOut.LoadValueKgph = r.LoadValueKgph;
            dOut.LoadValueWithCondensatesKgph = r.LoadValueWithCondensatesKgph;
            
            // Enum values are written as their names through ToString.
            dOut.DiphusairType = r.DiphusairType.ToString();
            
            dOut.AvailableWidth = r.AvailableWidth;
            dOut.AvailableHeight = r.AvailableHeight;

            dOut.TemperatureIncrease = r.TemperatureIncrease;
            dOut.Altitude = r.Altitude;
            dOut.InletDryBulbTemp = r.InletDryBulbTemp;
            dOut.InletWetBulbTemp = r.InletWetBulbTemp;
            dOut.InletRelativeHumidity = r.InletRelativeHumidity;
            dOut.InletAbsoluteHumidity = r.InletAbsoluteHumidity;
            dOut.OutletRelativeHumidity = r.OutletRelativeHumidity;
            dOut.OutletAbsoluteHumidity = r.OutletAbsoluteHumidity;
            dOut.OutletDryBulbTemp = r.OutletDryBulbTemp;
            dOut.OutletWetBulbTemp = r.OutletWetBulbTemp;
            dOut.CompensateForDispersionLosses = r.CompensateForDispersionLosses;
            dOut.FilterCode = r.FilterCode;

            dOut.DimA1 = r.DimA1;
            dOut.DimA2 = r.DimA2;
            dOut.DimB1 = r.DimB1;
            dOut.DimB2 = r.DimB2;
            dOut.DimB3 = r.DimB3;
            dOut.DimB4 = r.DimB4;            

            dOut.ProductCode = r.ProductCode;

            // The option flags written out are the ones SetOptionals put on the result.
            dOut.OptionTs = r.Options.Ts.Included;
            dOut.OptionFdt = r.Options.Fdt.Included;
            dOut.OptionHs = r.Options.Hs.Included;
            dOut.OptionRs = r.Options.Rs.Included;
            dOut.OptionHh = r.Options.Hh.Included;
            dOut.OptionAs = r.Options.As.Included;
            dOut.OptionFc = r.Options.Fc.Included;
            dOut.OptionFcg = r.Options.Fcg.Included;
            dOut.OptionDhs = r.Options.Dhs.Included;
            dOut.OptionRhs = r.Options.Rhs.Included;
            dOut.OptionRhh = r.Options.Rhh.Included;
            dOut.OptionOceg = r.Options.Oceg.Included;
            dOut.OptionOche = r.Options.Oche.Included;
            dOut.OptionRpcb = r.Options.Rpcb.Included;
            dOut.OptionOvr = r.Options.Ovr.Included;
            dOut.OptionTc = r.Options.Tc.Included;
            dOut.OptionTcg = r.Options.Tcg.Included;
            dOut.OptionHuw = r.Options.Huw.Included;
            dOut.OptionFsw = r.Options.Fsw.Included;

            //Comes with the updated price
            dOut.TotalPrice = totalPrice;
        }

        //For Steam
        private static void SaveBoilerDiphusairDataOut(DiphusairDataOutBoiler dOut, SteamCalcDataOut r)
        {
            // SteamPressure comes from the result, and ValveKitCode falls back to "-" when there
            // is no kit.
            dOut.SteamPressure = r.SteamPressure;

            if (r.ValveKit != null)
            {
                dOut.ValveKitCode = r.ValveKit.GetValveKitCode();
            }
            else
            {
                dOut.ValveKitCode = "-";
            }

            dOut.SteamType = r.SteamType.ToString();
        }

        //For Electric
        private static void SaveElectricDiphusairDataOut(DiphusairDataOutElectric dOut, SteamCalcDataOut r)
        {
            // When there is no generator, the text fields are set to "-" while the numeric
            // generator fields keep whatever values dOut already had.
            dOut.SteamGeneratorType = r.SteamGeneratorType.ToString();
            dOut.SteamGeneratorQuantity = r.SteamGeneratorQuantity;
            dOut.SteamInletsNumber = r.SteamInletsNumber;
            dOut.SteamInletsDiameter = r.SteamInletsDiameter;
            dOut.SteamHoseLength = r.SteamHoseLength;

            dOut.SteamHoseCondensateKgph = r.SteamHoseCondensateKgph;

            //Generator            
            if (r.SteamGenerator != null)
            {
                dOut.SteamGeneratorModel = r.SteamGenerator.TorvanixModel;
                dOut.SteamGeneratorSteamOutput = r.SteamGenerator.SteamOutput;
                dOut.SteamGeneratorVoltage = r.SteamGenerator.Voltage;
                dOut.SteamGeneratorElectricalPower = r.SteamGenerator.ElectricalPower;
                dOut.SteamGeneratorCurrentConsumption = r.SteamGenerator.CurrentConsumption;
                dOut.SteamGeneratorFuse = r.SteamGenerator.Fuse;

                dOut.SteamGeneratorFamily = r.SteamGenerator.SteamGeneratorFamily;
                dOut.SteamGeneratorControlVoltage = r.SteamGenerator.ControlVoltage;
                dOut.SteamGeneratorNumberOfSteamCylinders = r.SteamGenerator.NumberOfSteamCylinders;
                dOut.SteamGeneratorNumberOfHeaters = r.SteamGenerator.NumberOfHeaters;
                dOut.SteamGeneratorSteamHoseConnection = r.SteamGenerator.SteamHoseConnection;

                dOut.SteamGeneratorCondensateHoseConnection = r.SteamGenerator.CondensateHoseConnection;
                dOut.SteamGeneratorEmptyWeight = r.SteamGenerator.EmptyWeight;
                dOut.SteamGeneratorOperationalWeight = r.SteamGenerator.OperationalWeight;
                dOut.SteamGeneratorHeight = r.SteamGenerator.Height;
                dOut.SteamGeneratorWidth = r.SteamGenerator.Width;
                dOut.SteamGeneratorDepth = r.SteamGenerator.Depth;
                dOut.SteamGeneratorWaterSupply = r.SteamGenerator.WaterSupply;
                
                //new 3.26    
                dOut.SteamGeneratorFanUnitWallMounted = r.SteamGenerator.FanUnitWallMounted;
            }
            else
            {
                dOut.SteamGeneratorModel = "-";
                dOut.SteamGeneratorFuse = "-";
                dOut.SteamGeneratorVoltage = "-";

                dOut.SteamGeneratorFamily = "-";
                dOut.SteamGeneratorControlVoltage = "-";
                dOut.SteamGeneratorSteamHoseConnection = "-";

                dOut.SteamGeneratorCondensateHoseConnection = "-";
                dOut.SteamGeneratorWaterSupply = "-";
                dOut.SteamGeneratorFanUnitWallMounted = "-";
            }
        }

        //Heat Exchanger        
        private static void SaveHeatExchangerDiphusairDataOut(DiphusairDataOutHeatExchanger dOut, SteamCalcDataOut r)
        {
            // GetProductCode is called on GetHeatExchanger's result before the checks below. If
            // the ASC exchanger is present it fills its fields and zeroes the VxV ones; otherwise
            // the VxV exchanger does the reverse. With neither present, those fields stay
            // unchanged.
            dOut.HeatExchangerType = r.HeatExchangerType.ToString();
                      
            HeatExchangerBase he = r.GetHeatExchanger();
            dOut.HeatExchangerProductCode = he.GetProductCode();            

            if (r.AscHeatExchanger != null)
            {
                dOut.VxVsteamKgPerH = 0;
                dOut.VxVworkingPressureKpaG = 0;

                dOut.AscWorkingTemp = r.AscHeatExchanger.WorkingTemp;
                dOut.AscQintLperMin = r.AscHeatExchanger.QintLperMin;
                dOut.AscMextKgPerH = r.AscHeatExchanger.MextKgPerH;
                dOut.AscDpKpa = r.AscHeatExchanger.DpKpa;
                dOut.AscDt = r.AscHeatExchanger.Dt;
            }
            else if (r.VxVheatExchanger != null) 
            {
                dOut.VxVsteamKgPerH = r.VxVheatExchanger.SteamKgPerH;
                dOut.VxVworkingPressureKpaG = r.VxVheatExchanger.WorkingPressureKpaG;

                dOut.AscWorkingTemp = 0;
                dOut.AscQintLperMin = 0;
                dOut.AscMextKgPerH = 0;
                dOut.AscDpKpa = 0;
                dOut.AscDt = 0; 
            }
        }

        /// <summary>
        /// FileMode.Create replaces any existing file, so a failing Serialize can leave it empty or
        /// partly written. The finally block closes the stream in either case.
        /// </summary>
        private static void XmlSerializeObjectToFile(object obj, string fullFilePath)
        {
            System.IO.FileStream myFile = new System.IO.FileStream(fullFilePath, System.IO.FileMode.Create);

            try
            {
                //Serialize the object.
                System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                mySerializer.Serialize(myFile, obj);
            }
            finally
            {
                //Close the file stream.
                myFile.Close();
                myFile.Dispose();
            }
        }

        /// <summary>
        /// Opening fails if the file does not exist. DTD processing is set to Ignore and the
        /// resolver to null, so a DOCTYPE is skipped rather than processed and nothing external is
        /// fetched. A root element that does not match objectType makes Deserialize throw.
        /// </summary>
        private static object XmlDeserializeObjectFromFile(Type objectType, string fullFilePath) 
        {
            System.IO.FileStream myFile = new System.IO.FileStream(fullFilePath, System.IO.FileMode.Open);

            Object myObject;
            try
            {
                //Deserialize the object.
                System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(objectType);
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(myFile, settings))
                {
                    myObject = mySerializer.Deserialize(reader);
                }

                return myObject;
            }
            finally
            {
                //Close the file stream.
                myFile.Close();
                myFile.Dispose();
            } 
        }

        /// <summary>
        /// Retries an exclusive open every 500 ms, up to maxWaitInSec * 2 tries. With 2 seconds
        /// that is four tries and three sleeps, about 1.5 s, before it gives up.
        /// </summary>
        private static bool WaitForFile(string fullPath, int maxWaitInSec)
        {
            int nbTry = 0;
            while (true)
            {
                ++nbTry;
                try
                {
                    //Attempt to open the file exclusively.
                    using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 100))
                    {
                        // Reading one byte proves the handle works, and FileShare.None makes the
                        // open fail while any other handle holds the file.
                        fs.ReadByte();

                        //If we got this far the file is ready
                        break;
                    }
                }
                catch (Exception)
                {
                    //Max wait time
                    if (nbTry >= maxWaitInSec * 2)
                    {
                        //Manage the error                        
                        string msgError = "Max wait time reached for file : " + fullPath + ". Waited for " + maxWaitInSec.ToString() + " seconds but lock not released";

                        ShowLog(msgError);
                        break;
                    }
                    // The pause comes only after a failed try, so an immediately free file costs
                    // no wait.
                    Thread.Sleep(500);
                }
            }

            // Returns true whether the file opened or the tries ran out; a timeout shows up only
            // through ShowLog.
            return true;
        }
       
    }
}
