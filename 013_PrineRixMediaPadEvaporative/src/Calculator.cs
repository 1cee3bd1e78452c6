/*
 * Sizes evaporative media-pad humidifier units and works out their performance, water use, product
 * code and list price from tables held in a DataSet. The first constructor decrypts and
 * deserializes that DataSet from a file, and the second takes one as given. Query methods narrow
 * each model's "_Normalization" table by pad media, thickness, width, height and
 * droplet-eliminator flag. CalculateHef2 chains these lookups: it validates the input, picks or
 * checks a size, finds the matching table row, derives face velocity, evaluates efficiency and
 * pressure-drop curves, computes inlet and outlet air states, then fills the irrigation, accessory
 * and price fields of a DataOut. Validation problems are written into the DataOut as a code and a
 * description, while unexpected row counts, unknown pad media or missing curves throw. Most
 * private helpers overwrite the shared _dt field with their latest filtered table, so one instance
 * should not serve overlapping calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace PrineRix.MediaPadEvaporative
{
    /// <summary>
    /// Holds the DataSet, the _pwd string handed to Utils, and a scratch table. Once construction
    /// has loaded _ds, the query and calculation methods can be called in any order.
    /// </summary>
    public class Calculator
    {
        #region Constructor
        /// <summary>
        /// _pwd must be assigned before ReadDataSet runs, because that method decrypts the file
        /// with it. The whole file is read during construction, so a missing file fails here rather
        /// than on first use.
        /// </summary>
        public Calculator(string password, string dataFilePath)
        {
            _pwd = password;
            ReadDataSet(dataFilePath);
        }

        /// <summary>
        /// The supplied DataSet is used as is. With this constructor _pwd stays null, and that null
        /// is what every later Utils.GetTableName and Utils.GetPolynomial call receives.
        /// </summary>
        public Calculator(DataSet dataset)
        {
            _ds = dataset;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns the distinct PadMediaType values of the model's normalization table, in table
        /// order and unsorted.
        /// </summary>
        public List<string> GetSupportedPadMediaTypes(string model)
        {
            return GetPanelMediaTypesPrivate(model);
        }

        /// <summary>
        /// Lists the distinct models of the ModelConfigurator table; ValidateModel tests the
        /// upper-cased input model against this same list.
        /// </summary>
        public List<string> GetSupportedHumidifierModels()
        {
            return GetSupportedHumidifierModelsPrivate();
        }
        
        /// <summary>
        /// Get max. supported pad width according to the parameters.
        /// </summary>
        /// <param name="availableWidth">The physical space available</param>
        /// <returns>-1 if no pad size fits the constraint</returns>
        public int GetMaxSupportedPadWidth(string model, string padMedia, int padThickness, double availableWidth)
        {
            // Walks up the ascending widths for the model, media and thickness, keeping the last
            // one not above availableWidth and stopping at the first larger one. For widths 570,
            // 770, 970 and availableWidth 900 the result is 770; for 500 it is -1. widths[0] is
            // read before any count check, so at least one matching row is required.
            List<int> widths = GetSupportedPadWidths(model, padMedia, padThickness);
            if (availableWidth < widths[0]) return -1;

            int max = widths[0];
            for (int i = 1; i < widths.Count; i++)
            {
                if (widths[i] <= availableWidth)
                {
                    max = widths[i];
                }
                else
                {
                    break;
                }
            }
            return max;
        }

        /// <summary>
        /// Get max. supported pad height according to the parameters.
        /// </summary>
        /// <param name="availableHeight">The physical space available</param>
        /// <param name="padWidth">Pad width</param>
        /// <returns>-1 if no pad size fits the constraint</returns>
        public int GetMaxSupportedPadHeight(string model, string padMedia, int padThickness, double availableHeight, int padWidth)
        {
            // Same walk as the width search, over the heights that exist for exactly padWidth. An
            // empty list, which occurs when padWidth is not a table width, returns -1 instead of
            // reading heights[0].
            List<int> heights = GetSupportedPadHeights(model, padMedia, padThickness, padWidth);
            if (heights.Count == 0) return -1;
            if (availableHeight < heights[0]) return -1;

            int max = heights[0];
            for (int i = 1; i < heights.Count; i++ )
            {
                if (heights[i] <= availableHeight)
                {
                    max = heights[i];
                }
                else
                {
                    break;
                }
            }
            return max;
        }

        /// <summary>
        /// Get all supported pad media for some model
        /// </summary>
        public List<string> GetSupportedPadMedia(string model)
        {
            // Returns the distinct PadMedia values across every media type of the model.
            return GetSupportedPanelMediaPrivate(model);
        }

        /// <summary>
        /// Get all supported pad media for some model and padMediaType
        /// </summary>
        public List<string> GetSupportedPadMedia(string model, string padMediaType)
        {
            // padMediaType is placed inside single quotes in the row filter, so it is compared
            // with the PadMediaType column as text.
            return GetSupportedPanelMediaPrivate(model, padMediaType);
        }

        /// <summary>
        /// Wet bulb temp calculation
        /// </summary>
        public static double GetWetBulbTemp(double dryBulbTemp, double relativeHumidity, double altitude)
        {
            // Static and independent of the DataSet: MoistAirProperties builds the air state from
            // dry-bulb temperature, relative humidity and altitude, and only its wet-bulb value is
            // returned.
            MoistAirProperties mafValues = MoistAirProperties.CreateByRelativeHumidity(dryBulbTemp, relativeHumidity, altitude);
            return mafValues.WetBulbTemp;
        }

        /// <summary>
        ///  Gets supported pad thickness for a HEF2 model. The method do not filter by pad media,
        ///  because basically the models have the same supported padThickess in all type of medias.
        /// </summary>
        public List<int> GetSupportedPadThickness(string model)
        {
            // Returns the model's distinct thicknesses sorted ascending; ValidatePadThickness
            // checks the requested thickness against this list.
            return GetSupportedPadThicknessPrivate(model);
        }
        
        /// <summary>
        /// Calculation of some HEF2 model.
        /// </summary>
        public DataOut CalculateHef2(DataIn dataIn)
        {
            // Validation failures return a partly filled DataOut, so callers should check its
            // error fields before using the results. The call also writes back into dataIn: the
            // chosen external width and height, and accessory flags defaulted during validation or
            // added during pricing.
            return CalculatePrivateHef2(dataIn);
        }

        /// <summary>
        /// With includeAllAvailableSizes false, the result holds only rows of one width-height
        /// pair, the largest that fits. With true, it holds every table size not exceeding the
        /// floored available dimensions, in the filtered table's row order.
        /// </summary>
        public List<BasicMediaPadGeometry> GetFeasibleHef2Geometries(
        string model, int padThickness, double availableWidth, double availableHeight, 
        bool withDropletEliminator, bool includeAllAvailableSizes)
        {
            return
                GetFeasibleHef2GeometriesPrivate(
                model, padThickness, availableWidth, availableHeight,
                withDropletEliminator, includeAllAvailableSizes);
        }
        #endregion

        #region Private methods
        private List<int> GetSupportedPadHeights(string model, string padMedia, int padThickness, int padWidth)
        {
            // Sorts again a list the Private helper already sorted; the callers' max-search loops
            // depend on this ascending order.
            var heights = GetSupportedPadHeightsPrivate(model, padMedia, padThickness, padWidth);
            heights.Sort();
            return heights;
        }

        private List<int> GetSupportedPadWidths(string model, string padMedia, int padThickness)
        {
            var widths = GetSupportedPadWidthsPrivate(model, padMedia, padThickness);
            widths.Sort();
            return widths;
        }

        private List<int> GetSupportedPadWidthsPrivate(string model, string padMedia, int padThickness)
        {
            // A negative padThickness drops the thickness filter and keeps all thicknesses of that
            // pad media; zero or a positive value is filtered on exactly.
            if (padThickness < 0) //is dropletEliminator row
                _dt = GetNormalizationDataTable(model, padMedia);
            else
                _dt = GetNormalizationDataTable(model, padMedia, padThickness);
            // Distinct values are taken first, so each width appears once even when several rows
            // (thicknesses, heights, droplet variants) share it.
            _dt = Utils.SelectDistinct(_dt, WidthField);
            List<int> widths = GetColumnInt32Values(_dt, WidthField);
            widths.Sort();
            return widths;
        }

        private List<int> GetSupportedHumidifierWidthsPrivate(string model, int padThickness)
        {
            // Ignores pad media and narrows only by thickness; CalculateHef2 uses it to tell
            // whether the available width is below the model's narrowest size.
            if (padThickness < 0) //is dropletEliminator row
                _dt = GetNormalizationDataTable(model);
            else
                _dt = GetNormalizationDataTable(model, padThickness);

            _dt = Utils.SelectDistinct(_dt, WidthField);
            List<int> widths = GetColumnInt32Values(_dt, WidthField);
            widths.Sort();
            return widths;
        }

        private List<int> GetSupportedPadHeightsPrivate(string model, string padMedia, int padThickness, int padWidth)
        {
            if (padThickness < 0) //is dropletEliminator row
                _dt = GetNormalizationDataTable(model, padMedia);
            else
                _dt = GetNormalizationDataTable(model, padMedia, padThickness);

            // The width is formatted straight into the filter, so it must equal a stored width for
            // any height to come back.
            _dt = Utils.Select(_dt, string.Format("{0}={1}", WidthField, padWidth));
            _dt = Utils.SelectDistinct(_dt, HeightField);
            List<int> heights = GetColumnInt32Values(_dt, HeightField);
            heights.Sort();
            return heights;
        }

        private DataOut CalculatePrivateHef2(DataIn dataIn)
        {
            DataOut dataOut = new DataOut();
            // Every later lookup keyed on dataInModel sees the upper-case form, while dataIn.Model
            // keeps the caller's case.
            string dataInModel = dataIn.Model.ToUpper();
            // An unknown model returns at once with 205 before its thickness list is queried; an
            // unsupported thickness then returns with 101.
            if (!ValidateModel(dataInModel, dataOut)) return dataOut;
            if (!ValidatePadThickness(dataInModel, dataIn.PadThickness, dataOut)) return dataOut;


            //Select a feasible (width, height) of the available dimensions.

            if (dataIn.ExternalHeight <= 0 || dataIn.ExternalWidth <= 0)
            {
                // External dimensions of zero or less ask for a size to be chosen. The search uses
                // the droplet flag from UseAlwaysDroplet and requests only the single largest
                // fitting pair.
                var feasibleHef2Geometries = GetFeasibleHef2GeometriesPrivate(dataInModel, dataIn.PadThickness, dataIn.AvailableWidth, dataIn.AvailableHeight, dataIn.UseAlwaysDroplet(), false);
                if (feasibleHef2Geometries.Count == 0)
                {
                    // With no feasible size, the error separates a width below the model's
                    // narrowest size (201) from every other misfit (202).
                    List<int> lstWidths = GetSupportedHumidifierWidthsPrivate(dataInModel, dataIn.PadThickness);
                    if (dataIn.AvailableWidth < lstWidths[0])
                    {
                        SaveError(201, dataOut);
                        return dataOut;
                    }
                    SaveError(202, dataOut);
                    return dataOut;
                }

                //Select the first item in case of multiple options
                BasicMediaPadGeometry geom = feasibleHef2Geometries[0];
                // The first geometry is written into dataIn so the row lookup below uses it, which
                // changes the caller's input object.
                dataIn.ExternalWidth = geom.ExternalWidth;
                dataIn.ExternalHeight = geom.ExternalHeight;

            }
            else
            {
                // When the caller supplies external dimensions, only this upper bound on
                // AvailableWidth is checked, and the message is set directly rather than through
                // SaveError.
                if (dataIn.AvailableWidth > 2975)
                {
                    dataOut.ErrorCode = 203;
                    dataOut.ErrorDescription = "Available width too big (max. value allowed = 2975 mm)";
                    return dataOut;
                }
            }
            // Across the three validators, the last SaveError call wins, because each call
            // overwrites ErrorCode and ErrorDescription. ValidateAccesories also sets default
            // accessory flags in dataIn that pricing reads later.
            ValidatedWorkingConditions(dataIn, dataOut);
            // Copied before the check, so both codes are present in dataOut even when validation
            // then fails.
            dataOut.InletWaterConnectionSideCode = dataIn.InletWaterConnectionSideCode;
            dataOut.OutletWaterConnectionSideCode = dataIn.OutletWaterConnectionSideCode;
            ValidateWaterConnectionSide(dataIn, dataOut);
            ValidateAccesories(dataIn, dataOut);
            if (dataOut.HasErrors()) return dataOut;

            //Identify Pad properties from dimensions and pad thickness in the H-E pad file
            _dt = GetNormalizationDataTable(dataInModel, dataIn.PadThickness, 
                dataIn.ExternalWidth, dataIn.ExternalHeight, true);
            // The lookup always asks for the droplet-eliminator variant of the size, with pad
            // media taken from the model name. Anything other than exactly one row throws, so the
            // table needs one such row per media, thickness, width and height.
            if (_dt.Rows.Count != 1)
            {
                throw new Exception("Imposible identificar equipo en CalculatePrivate");
            }

            // Afo of this droplet-variant row is the surface used for face velocity, and it stays
            // the reported EffectiveSurface even if the plain variant is chosen below.
            NormalizationDataRow selectedData = DataRowToHef2EnormalizationData(_dt.Rows[0], dataInModel);
            double effectiveSurface = selectedData.Afo; // en mm2:el mismo valor que en H2OS

            // Face velocity is the hourly airflow divided by 3600 and by Afo, rounded to two
            // decimals. AirFlow 18000 and Afo 2.5 give 18000 / 3600 / 2.5 = 2.0. This rounded
            // value feeds every later check and curve.
            double mps = System.Math.Round(dataIn.AirFlow / 3600.0 / effectiveSurface, 2);// en H2OS no redondea
            // Outside 1 to 5 the method returns here with 107 or 108, before any droplet or
            // efficiency work.
            ValidateAirVelocity(mps, dataOut);
            if (dataOut.HasErrors()) return dataOut;

            // The media threshold decides first, and the VDI rule can only switch the requirement
            // on. That rule uses velocity rounded to one decimal, so 2.97 counts as 3.0 there,
            // while IsDropSeparatorRequired sees 2.97 and answers no for GP media.
            bool dropSeparatorRequired = IsDropSeparatorRequired(selectedData, mps);
            if (dataIn.IsVdiRequired())
            {
                //Si está funcionando el 24VDI tiene que funcionar el separador de gotas.
                //En H2OS en el calculo, el separador se considera cuando el airFlow supera los 3m/s 
                if (System.Math.Round(mps,1) >= 3.0) dropSeparatorRequired = true;
            }

            // The row is swapped for the variant without an eliminator only when the eliminator is
            // neither forced nor needed. That variant is looked up with the same model, media,
            // thickness and size, and must also exist exactly once.
            if (!dataIn.UseAlwaysDroplet() && !dropSeparatorRequired)
            {
                _dt = GetNormalizationDataTable(selectedData.Model, selectedData.PadMedia, selectedData.PadThickness, selectedData.Width, selectedData.Height, false);
                if (_dt.Rows.Count != 1) throw new Exception("Imposible identificar equipo en CalculatePrivate");
                selectedData = DataRowToHef2EnormalizationData(_dt.Rows[0],dataInModel );
            }
            // All three curves use the same rounded velocity. The eliminator drop is 0 when the
            // chosen row has no separator, so TotalPressureDrop then equals the panel drop.
            double efficiency = GetEfficiency(selectedData, mps);
            double panelPressureDrop = GetPanelPressureDrop(selectedData, mps);
            double dropEliminatorPressureDrop = GetDropletEliminatorPressureDrop(selectedData, mps);

            dataOut.Altitude = dataIn.Altitude;
            dataOut.DropletEliminatorPressureDrop = dropEliminatorPressureDrop;
            dataOut.PanelPressureDrop = panelPressureDrop;
            dataOut.IsDropletEliminatorRequired = dropSeparatorRequired;
            // IsDropletEliminatorRequired reports the velocity rule, while
            // IncludeDropletEliminator reports the row actually chosen. They differ when
            // UseAlwaysDroplet forces the eliminator at low velocity.
            dataOut.IncludeDropletEliminator = selectedData.WithDropletSeparator;
            dataOut.TotalPressureDrop = panelPressureDrop + dropEliminatorPressureDrop;
            
            dataOut.AirFlow = dataIn.AirFlow;
            dataOut.EfficiencySat = efficiency;
            dataOut.EffectiveSurface = effectiveSurface;
            dataOut.FaceVelocity = mps;

            dataOut.InDryBulbTemp = dataIn.DryBulbTemperature;
            MoistAirProperties moistAir1;
            // Whichever of wet-bulb temperature and relative humidity the caller gave, the other
            // is derived from the same MoistAirProperties state, and density and absolute humidity
            // come from it too.
            if (dataIn.UseWetBulbTemperature)
            {
                dataOut.InWetBulbTemp = dataIn.WetBulbTemperature;
                //Calcular Rfh de Twb
                moistAir1 = MoistAirProperties.CreateByWetBulbTemp(dataIn.DryBulbTemperature,
                    dataIn.WetBulbTemperature, dataIn.Altitude);
                dataOut.InRelativeHumidity = moistAir1.RelativeHumidity;
            }
            else
            {
                dataOut.InRelativeHumidity = dataIn.RelativeHumidity;
                moistAir1 = MoistAirProperties.CreateByRelativeHumidity(
                    dataIn.DryBulbTemperature, dataIn.RelativeHumidity, dataIn.Altitude);
                dataOut.InWetBulbTemp = moistAir1.WetBulbTemp;
            }
            // Absolute humidities are scaled by 1000 into grams per kilogram, the unit
            // EvaporatedWater and GetEvaporatedWaterInLitresPerMin work in.
            dataOut.InletAirDensity = moistAir1.Density;
            //Devolvemos en gr/kg
            dataOut.InAbsoluteHumidity = moistAir1.AbsoluteHumidity*1000;

            // The outlet wet bulb equals the inlet one, and the outlet dry bulb moves toward it by
            // the efficiency percentage. Inlet 35, wet bulb 20 and efficiency 85 give 35 - 0.85 *
            // 15 = 22.25.
            dataOut.OutWetBulbTemp = dataOut.InWetBulbTemp;
            //a) Calcular temperatura seca de salida a partir twet salida y saturacion
            dataOut.OutDryBulbTemp = dataOut.InDryBulbTemp - (efficiency / 100.0) * (dataOut.InDryBulbTemp - dataOut.InWetBulbTemp);
            //b) Realizar el cálculo con temepratura seca de salida y temperatura húmeda de entrada.
            MoistAirProperties moistAir2 = MoistAirProperties.CreateByWetBulbTemp(dataOut.OutDryBulbTemp, dataOut.OutWetBulbTemp, dataIn.Altitude);
            // The outlet state is rebuilt from the outlet dry bulb and the unchanged wet bulb at
            // the same altitude, which gives outlet density, humidity and relative humidity.
            dataOut.OutletAirDensity = moistAir2.Density;
            dataOut.OutAbsoluteHumidity = moistAir2.AbsoluteHumidity * 1000;

            dataOut.OutRelativeHumidity = moistAir2.RelativeHumidity;
            // EvaporatedWater is the gain in grams of water per kilogram of air across the pad.
            dataOut.EvaporatedWater = dataOut.OutAbsoluteHumidity - dataOut.InAbsoluteHumidity;
            // Checked after the performance and air-state fields are filled but before sizing,
            // irrigation and prices, so a 304 result carries no product, irrigation or price data.
            if (dataOut.OutDryBulbTemp > 40.0)
            {
                SaveError(304, dataOut);
                return dataOut;
            }
            dataOut.MaxCoolingTempDecrease = dataOut.InDryBulbTemp - dataOut.OutDryBulbTemp;

            dataOut.Model = selectedData.Model;
            dataOut.PadMediaType = selectedData.PadMediaType;
            dataOut.PadMedia = selectedData.PadMedia;
            dataOut.PadThickness = selectedData.PadThickness;
            dataOut.ExternalWidth = selectedData.Width;
            dataOut.ExternalHeight = selectedData.Height;
            dataOut.AvailableWidth = dataIn.AvailableWidth;
            dataOut.AvailableHeight = dataIn.AvailableHeight;
            dataOut.ExternalLength = selectedData.Length;
            
            dataOut.UseAlwaysDropletEliminator = dataIn.UseAlwaysDroplet();
            
            // Evaporation is computed first because bleed-off is derived from it.
            dataOut.EvaporatedWaterInLitresPerMin = GetEvaporatedWaterInLitresPerMin(dataOut.EvaporatedWater, dataOut.AirFlow, dataOut.InletAirDensity);            
            dataOut.BleedOffWaterInLitresPerMin = GetBleedOffWaterInLitresPerMin(dataOut.EvaporatedWaterInLitresPerMin);
                                    
            dataOut.N300 = selectedData.N300;
            dataOut.N400 = selectedData.N400;
            dataOut.N500 = selectedData.N500;
            dataOut.N600 = selectedData.N600;

            // estos valores son necesarios para cuando el modelo requiere recalcular según las boquillas N300...
            dataOut.Irrigation300 = selectedData.Irrigation300;
            dataOut.Irrigation400 = selectedData.Irrigation400;
            dataOut.Irrigation500 = selectedData.Irrigation500;
            dataOut.Irrigation600 = selectedData.Irrigation600;
            dataOut.TotalIrrigation = selectedData.TotalIrrigation;

            // Non-recirculated units get irrigation recomputed: the total is three times the
            // evaporated flow, split across nozzle sizes by each size's share of the weighted
            // nozzle sum d0, then divided per nozzle. With N300 = 2, N400 = 1 and a total of 3.0,
            // d0 = 1000; the 300 share is 0.6 * 3.0 = 1.8, or 0.9 per nozzle, and the 400 share is
            // 1.2.
            if (!dataOut.IsRecirculatedWaterModel())
            {
                dataOut.TotalIrrigation = System.Math.Round(dataOut.EvaporatedWaterInLitresPerMin * 3.0, 2);
                double d0 = dataOut.N300 * 300 + dataOut.N400 * 400.0 + dataOut.N500 * 500.0 + dataOut.N600 * 600.0;
                dataOut.Irrigation300 = System.Math.Round(dataOut.N300 * 300 / d0, 2) * dataOut.TotalIrrigation;
                if (dataOut.N300 > 0)
                {
                    dataOut.Irrigation300 = System.Math.Round(dataOut.Irrigation300 / dataOut.N300, 2);
                }

                dataOut.Irrigation400 = System.Math.Round(dataOut.N400 * 400 / d0, 2) * dataOut.TotalIrrigation;
                if (dataOut.N400 > 0)
                {
                    dataOut.Irrigation400 = System.Math.Round(dataOut.Irrigation400 / dataOut.N400, 2);
                }

                dataOut.Irrigation500 = System.Math.Round(dataOut.N500 * 500 / d0, 2) * dataOut.TotalIrrigation;
                if (dataOut.N500 > 0)
                {
                    dataOut.Irrigation500 = System.Math.Round(dataOut.Irrigation500 / dataOut.N500, 2);
                }

                dataOut.Irrigation600 = System.Math.Round(dataOut.N600 * 600 / d0, 2) * dataOut.TotalIrrigation;
                if (dataOut.N600 > 0)
                {
                    dataOut.Irrigation600 = System.Math.Round(dataOut.Irrigation600 / dataOut.N600, 2);
                }

                if (!dataOut.IsRecirculatedWaterModel())
                {
                    // Each nonzero per-nozzle flow is raised to at least 0.1, then the total is
                    // rebuilt from the per-nozzle flows. After rounding and this minimum it can
                    // differ from three times evaporation; in the example above it is 0.9 * 2 +
                    // 1.2 = 3.0.
                    if (dataOut.Irrigation300 > 0 && dataOut.Irrigation300 < 0.1) dataOut.Irrigation300 = 0.1;
                    if (dataOut.Irrigation400 > 0 && dataOut.Irrigation400 < 0.1) dataOut.Irrigation400 = 0.1;
                    if (dataOut.Irrigation500 > 0 && dataOut.Irrigation500 < 0.1) dataOut.Irrigation500 = 0.1;
                    if (dataOut.Irrigation600 > 0 && dataOut.Irrigation600 < 0.1) dataOut.Irrigation600 = 0.1;
                    dataOut.TotalIrrigation = dataOut.Irrigation300 * dataOut.N300 + dataOut.Irrigation400 * dataOut.N400 + dataOut.Irrigation500 * dataOut.N500 + dataOut.Irrigation600 * dataOut.N600;
                }
            }
            
            dataOut.NumberOfCassettes = selectedData.NumberOfCassettes;
            dataOut.WeightDry = selectedData.WeightDry;
            dataOut.WeightWet = selectedData.WeightWet;

            // Units normally consume evaporation plus bleed-off. Models whose upper-cased name
            // contains "-DW" instead report the whole irrigation flow and no bleed-off.
            dataOut.TotalWaterConsumption = dataOut.EvaporatedWaterInLitresPerMin + dataOut.BleedOffWaterInLitresPerMin;
            if (dataInModel.Contains("-DW"))
            {
                dataOut.TotalWaterConsumption = dataOut.TotalIrrigation;
                dataOut.BleedOffWaterInLitresPerMin = 0;
            }
            // This test reads dataIn.Model as given, not the upper-cased copy, and looks for "DW"
            // without a dash.
            if (dataIn.Model.Contains("DW"))
            {
                dataOut.WaterInletConnectionSize = "-";
            }
            else
            {
                dataOut.WaterInletConnectionSize = "3/8";
                //Select the direct water inlet connection size of 1/2" when the total irrigation exceeds 26 l/min.
                if (dataOut.TotalIrrigation > 26)
                {
                    dataOut.WaterInletConnectionSize = "1/2";
                }
            }
            dataOut.WaterOutletConnectionSize = "1\" BSP";
            dataOut.PumpConsumption = selectedData.PumpConsumption;
            
            dataOut.PumpConnection = selectedData.PumpConnection;
            // The product code is built before accessories are loaded and the pump is upgraded, so
            // it reflects only the table size, the droplet flag and the connection sides.
            dataOut.ProductCode = GetProductCode(dataOut);

            // LoadAccessoriesInDataOut must run before the pump update, which reads accessory
            // flags from dataOut. The unit price must be known before the options price, since
            // AC018 adds 5 percent of it.
            LoadAccessoriesInDataOut(dataIn, dataOut);
            UpdatePumpForStagesControlPanelOrValvesExternalStageControl(dataOut);
            dataOut.Hef2PriceList = GetHef2PriceList(selectedData);
            dataOut.Hef2OptionsPriceList = GetHef2OptionsPriceList(dataIn, dataOut.Hef2PriceList, dataOut.NumberOfCassettes, dataOut, dataOut.ExternalWidth);
            dataOut.TotalPriceList = dataOut.Hef2PriceList + dataOut.Hef2OptionsPriceList;

            dataOut.CassettesHeight = GetCassettesHeight(dataOut);
            return dataOut;
        }

        /// <summary>
        /// Copies accessory flags one-to-one, except Ac010 and Ac015, which are always written as 0
        /// whatever the input holds.
        /// </summary>
        private static void LoadAccessoriesInDataOut(DataIn dataIn, DataOut dataOut)
        {
            dataOut.Ac001 = dataIn.Ac001;
            dataOut.Ac002 = dataIn.Ac002;
            dataOut.Ac003 = dataIn.Ac003;
            dataOut.Ac004 = dataIn.Ac004;

            dataOut.Ac005 = dataIn.Ac005;
            dataOut.Ac006 = dataIn.Ac006;
            dataOut.Ac007 = dataIn.Ac007;
            dataOut.Ac008 = dataIn.Ac008;
            dataOut.Ac009 = dataIn.Ac009;
            dataOut.Ac010 = 0;

            dataOut.Ac011 = dataIn.Ac011;
            dataOut.Ac012 = dataIn.Ac012;
            dataOut.Ac013 = dataIn.Ac013;
            dataOut.Ac014 = dataIn.Ac014;
            dataOut.Ac015 = 0;

            dataOut.Ac016 = dataIn.Ac016;
            dataOut.Ac017 = dataIn.Ac017;
            dataOut.Ac018 = dataIn.Ac018;
            dataOut.Ac019 = dataIn.Ac019;

            dataOut.Ac020 = dataIn.Ac020;
            dataOut.Ac021 = dataIn.Ac021;
            dataOut.Ac022 = dataIn.Ac022;
            dataOut.Ac023 = dataIn.Ac023;
            
            dataOut.Ac030 = dataIn.Ac030;
            dataOut.Ac031 = dataIn.Ac031;
            dataOut.Ac032 = dataIn.Ac032;
            dataOut.Ac033 = dataIn.Ac033;
            dataOut.Ac034 = dataIn.Ac034;
            dataOut.Ac035 = dataIn.Ac035;
        }

        private static void UpdatePumpForStagesControlPanelOrValvesExternalStageControl(DataOut dataOut)
        {
            // Any of Ac006, Ac017, Ac030 or Ac035 triggers a pump step-up; with none of them the
            // table pump is kept.
            if (dataOut.Ac006 == 0 & dataOut.Ac017 == 0 & dataOut.Ac030 == 0 & dataOut.Ac035 == 0) return;

            // Si se cumple esto, hay que cambiar la bomba por una más potente    
            if (Math.Abs(dataOut.PumpConsumption - 50.0) < 1e-05)
            {
                //Atendiendo al listado de bombas: remplazar la bomba "50" por una de consumo 90 "230V/IN/50Hz "
                dataOut.PumpConsumption = 90;
                dataOut.PumpConnection = "230V/IN/50Hz";
            }
            else if (Math.Abs(dataOut.PumpConsumption - 60.0) < 1e-05)
            {
                // Each consumption moves one step only: 60 becomes 125 and 125 becomes 240, with a
                // three-phase connection. Because of the else-if chain, a pump just raised from 50
                // is not raised again, and other values are left alone.
                dataOut.PumpConsumption = 125;
                dataOut.PumpConnection = "400V/III/50Hz";
            }
            else if (Math.Abs(dataOut.PumpConsumption - 125.0) < 1e-05)
            {
                dataOut.PumpConsumption = 240;
                dataOut.PumpConnection = "400V/III/50Hz";
            }
        }

        private static string GetProductCode(DataOut dataOut) 
        {
            // Models containing "DW" start with "Model-", others with "Model-RW-". Width and
            // height follow, zero-padded to four digits, then length padded to three, the droplet
            // flag 1 or 0, the thickness and both side codes. For HEF2E at 770 by 1000 by 100, no
            // eliminator, thickness 100 and sides 1 and L, the code is
            // HEF2E-RW-0770-1000-100-0-100-1-L.
            var productCode = new StringBuilder(dataOut.Model + "-");
            if (!dataOut.Model.Contains("DW"))
            {
                productCode = new StringBuilder(dataOut.Model + "-RW-");
            }
            string widthString = dataOut.ExternalWidth.ToString("0");
            if (widthString.Length < 4)
            {
                widthString = widthString.PadLeft(4, '0') ;
            }
            productCode.Append(widthString + "-");
            widthString = dataOut.ExternalHeight.ToString("0");
            if (widthString.Length < 4)
            {
                widthString = widthString.PadLeft(4, '0');
            }
            productCode.Append(widthString + "-");
            widthString = dataOut.ExternalLength.ToString("0");
            if (widthString.Length < 3)
            {
                widthString = widthString.PadLeft(3, '0');
            }
            productCode.Append(widthString + "-");
            if (dataOut.IncludeDropletEliminator)
            {
                productCode.Append("1-");
            }
            else
            {
                productCode.Append("0-");
            }
            productCode.Append(dataOut.PadThickness);
            productCode.Append(string.Format("-{0}-{1}", dataOut.InletWaterConnectionSideCode, dataOut.OutletWaterConnectionSideCode));
            return productCode.ToString();
        }

        private static double GetCassettesHeight(DataOut dataOut)
        {
            // Subtracts a fixed 215 from the external height, so a unit 1000 high reports 785.
            var h = dataOut.ExternalHeight - 215.0;
            return h;
        }

        private static double GetEvaporatedWaterInLitresPerMin(double evaporatedWaterInGramsPerKilo,
            double airFlowM3Ph, double airDensity)
        {
            // Volume flow times density gives kilograms of air per hour. Multiplying by the grams
            // per kilogram over 1000 gives kilograms of water per hour, and dividing by 60 gives a
            // per-minute figure, counting one kilogram as one litre. For 10000 m3/h, density 1.2
            // and 5 g/kg: 12000 * 0.005 = 60 kg/h, so 1.0 l/min.
            double airFlowKgPh = airFlowM3Ph * airDensity;
            double evaporatedWaterInMass = evaporatedWaterInGramsPerKilo/1000.0;
            double evaporatedWaterInKgPh = airFlowKgPh*evaporatedWaterInMass;
            double evaporatedWaterInLitresPerMin = evaporatedWaterInKgPh/60.0;
            return evaporatedWaterInLitresPerMin;
        }

        private static double GetBleedOffWaterInLitresPerMin(double evaporatedWaterInLitresPerMin)
        {
            // Bleed-off is a quarter of evaporation with a floor of 0.3, so 1.0 l/min evaporated
            // gives 0.3 rather than 0.25, while 2.0 gives 0.5.
            double v = evaporatedWaterInLitresPerMin/4.0;
            if (v < 0.3) v = 0.3;
            return v;
        }

        private double GetDropletEliminatorPressureDrop(NormalizationDataRow data, double mps)
        {
            // Rows without a separator add no drop and never touch the curve table. Otherwise the
            // curve is keyed by the row's DropletModel and rounded to a whole number. Failures
            // from GetPolynomial pass through unchanged here, unlike in the panel and efficiency
            // helpers.
            if (!data.WithDropletSeparator) return 0.0;

            Polynomial poly = Utils.GetPolynomial(_pwd, _ds, string.Format("Dp-{0}", data.DropletModel));
            double v = poly.Evaluate(mps);
            return Math.Round(v); //en H2OS no se redondea el valor del polinomio en ningún caso
        }

        private static bool IsDropSeparatorRequired(NormalizationDataRow data, double mps)
        {
            // Thresholds are inclusive: the four GP and HK media need the eliminator from 3.0 and
            // HuCell from 3.5. Any other media string throws, which aborts CalculateHef2.
            switch (data.PadMedia)
            {
                case "GP790":
                case "GP760":
                case "HK790":
                case "HK760":
                    return mps >= 3.0;
                case "HuCell":
                    return mps >= 3.5;
                default:
                    throw new NotImplementedException("Droplet eliminator criteria not defined for this PadMedia");
            }
        }

        private double GetPanelPressureDrop(NormalizationDataRow data, double mps)
        {
            try
            {
                // The curve key is "Dp-" plus media and thickness, for example Dp-HuCell-100. A
                // missing curve or an evaluation error surfaces as NotSupportedException, and the
                // result is rounded to a whole number.
                Polynomial poly = Utils.GetPolynomial(_pwd, _ds, string.Format("Dp-{0}-{1}", data.PadMedia, data.PadThickness));
                double v = poly.Evaluate(mps);
                return Math.Round(v, 0);
            }
            catch (Exception)
            {
                throw new NotSupportedException("Panel type or Panel thickness not supported.");
            }
        }

        private double GetEfficiency(NormalizationDataRow data, double mps)
        {
            try
            {
                // Same key pattern with "Efi-". A negative curve value is clamped to 0 with no
                // upper cap, and the result is used as a percentage in the outlet temperature
                // formula.
                Polynomial poly = Utils.GetPolynomial(_pwd, _ds, string.Format("Efi-{0}-{1}", data.PadMedia, data.PadThickness));
                double v = poly.Evaluate(mps);
                if (v < 0.0)
                {
                    v = 0.0;
                }
                return v;
            }
            catch (Exception)
            {
                throw new NotSupportedException("Panel type or Panel thickness not supported.");
            }
        }

        private double GetHef2PriceList(NormalizationDataRow data)
        {
            // A non-positive price, or a model without exactly one ModelConfigurator row, yields
            // 999999 instead of an error. Otherwise the table price is scaled by PriceMultiplier,
            // so 1000 with 1.2 gives 1200.
            double v = data.PriceList;
            if (v <= 0.0) return 999999;

            DataTable dtp = GetModelConfiguratorDataTable();
            dtp = Utils.Select(dtp, string.Format("Model='{0}'", data.Model));
            if (dtp.Rows.Count != 1) return 999999;
            double d = Convert.ToDouble(dtp.Rows[0]["PriceMultiplier"]);
            v *= d;
            return v;
        }

        private double GetHef2OptionsPriceList(DataIn dataIn, double hef2PriceList, int numberOfCassettes, DataOut dataOut, double width)
        {
            // Returns 0 and leaves every accessory price unset when HasOptionalAccessories is
            // false.
            if (!dataIn.HasOptionalAccessories()) return 0.0;

            string modelForPricelist = dataIn.Model.ToUpper().Replace("-", "_");
            string tableName = Utils.GetTableName(_pwd, "HEF2E_Accessories");
            DataTable dt = _ds.Tables[tableName];
            double pl = 0.0;
            Dictionary<string, double> dict = new Dictionary<string, double>();
            string pricelistField = "PriceList_HEF2E";
            // The price column is PriceList_HEF2E_DW for models containing DW and PriceList_HEF2E
            // otherwise.
            if (modelForPricelist.Contains("DW"))
            {
                pricelistField = "PriceList_HEF2E_DW";
            }
            // Every accessory row goes into a dictionary keyed by Code, with prices rounded to two
            // decimals. Dictionary.Add throws on a repeated code, and each selected accessory
            // below throws KeyNotFoundException if its code is absent.
            foreach (DataRow dr in dt.Rows)            
            {
                string code = dr["Code"].ToString();
                double d1 = Math.Round(Convert.ToDouble(dr[pricelistField]), 2);
                dict.Add(code, d1);
            }
            
            if (dataIn.Ac001 > 0)
            {
                dataOut.SetPac001(Math.Round(dict["AC001"], 2));
                pl += dataOut.GetPac001();
            }
            if (dataIn.Ac002 > 0)
            {
                dataOut.SetPac002(Math.Round(dict["AC002"], 2));
                pl += dataOut.GetPac002();
            }
            if (dataIn.Ac003 > 0)
            {
                dataOut.SetPac003(Math.Round(dict["AC003"], 2));
                pl += dataOut.GetPac003();
            }
            if (dataIn.Ac004 > 0)
            {
                dataOut.SetPac004(Math.Round(dict["AC004"], 2));
                pl += dataOut.GetPac004();
            }
            // BOMBAS

            if (dataIn.Ac005 > 0)
            {
                dataOut.SetPac005(Math.Round(dict["AC005"], 2));
                pl += dataOut.GetPac005();
            }
            if (dataIn.Ac006 > 0)
            {
                // The price depends on the cassette count, capped at 5: three cassettes use
                // AC006.3, seven use AC006.5.
                string acCode = string.Format("AC006.{0}", numberOfCassettes);
                if (numberOfCassettes > 5)
                {
                    acCode = "AC006.5";
                }
                dataOut.SetPac006(Math.Round(dict[acCode], 2));
                pl += dataOut.GetPac006();
            }
            if (dataIn.Ac007 > 0)
            {
                dataOut.SetPac007(Math.Round(dict["AC007"], 2));
                pl += dataOut.GetPac007();
            }
            if (dataIn.Ac008 > 0)
            {
                dataOut.SetPac008(Math.Round(dict["AC008"], 2));
                pl += dataOut.GetPac008();
            }
            if (dataIn.Ac009 > 0)
            {
                dataOut.SetPac009(Math.Round(dict["AC009"], 2));
                pl += dataOut.GetPac009();
            }
            if (dataIn.Ac010 > 0)
            {
                dataOut.SetPac010(Math.Round(dict["AC010"], 2));
                pl += dataOut.GetPac010();
            }

            if (dataIn.Ac011 > 0)
            {
                // AC011 and AC021 are rounded to whole units, unlike the two-decimal rounding used
                // elsewhere.
                dataOut.SetPac011(Math.Round(dict["AC011"]));
                pl += dataOut.GetPac011();
            }
            if (dataIn.Ac012 > 0)
            {
                dataOut.SetPac012(Math.Round(dict["AC012"], 2));
                pl += dataOut.GetPac012();
            }
            if (dataIn.Ac013 > 0)
            {
                dataOut.SetPac013(Math.Round(dict["AC013"], 2));
                pl += dataOut.GetPac013();
            }
            if (dataIn.Ac014 > 0)
            {
                dataOut.SetPac014(Math.Round(dict["AC014"], 2));
                pl += dataOut.GetPac014();
            }
            if (dataIn.Ac015 > 0)
            {
                dataOut.SetPac015(Math.Round(dict["AC015"], 2));
                pl += dataOut.GetPac015();
            }

            // VALVES
            if (dataIn.Ac016 > 0)
            {
                // The valve code follows the unit width: 570 to 770 uses AC016.1, 870 to 1975
                // AC016.2, and 2075 to 2975 AC016.3. Widths in the gaps or outside these ranges
                // fall back to AC016.2.
                string key = "AC016.2";
                if (width >= 570 && width <= 770)
                {
                    key = "AC016.1";
                }
                else if (width >= 870 && width <= 1975)
                {
                    key = "AC016.2";
                }
                else if (width >= 2075 && width <= 2975)
                {
                    key = "AC016.3";
                }
                dataOut.SetPac016(Math.Round(dict[key], 2));

                pl += dataOut.GetPac016();
            }
            
            if (dataIn.Ac017 > 0)
            {
                // AC017, AC030 and AC035 are priced per cassette, so a price of 40 with three
                // cassettes adds 120.
                dataOut.SetPac017(Math.Round(dict["AC017"] * numberOfCassettes, 2));
                pl += dataOut.GetPac017();
            }
            if (dataIn.Ac018 > 0)
            {
                // Adds the accessory's own price plus 5 percent of the unit price: 200 plus 5
                // percent of 3000 gives 350.
                dataOut.SetPac018(Math.Round(dict["AC018"] + hef2PriceList * 0.05, 2));
                pl += dataOut.GetPac018();
            }
            if (dataIn.Ac019 > 0)
            {
                dataOut.SetPac019(Math.Round(dict["AC019"], 2));
                pl += dataOut.GetPac019();
            }
            if (dataIn.Ac020 > 0)
            {
                dataOut.SetPac020(Math.Round(dict["AC020"], 2));
                pl += dataOut.GetPac020();
            }
            if (dataIn.Ac021 > 0)
            {
                dataOut.SetPac021(Math.Round(dict["AC021"]));
                pl += dataOut.GetPac021();
                // Choosing AC021, AC022 or AC023 without a pump adds AC005 to the total and sets
                // dataIn.Ac005, which stops the next of the three from adding the pump again. The
                // pump price here is rounded to one decimal.
                if(dataIn.Ac005 == 0 && dataIn.Ac006 == 0) // si se activa la ip, control 0-10V o etapas, el código de bomba se tiene que añadir
                {
                    dataIn.Ac005 = 1;
                    dataOut.SetPac005(Math.Round(dict["AC005"], 1));
                    pl += dataOut.GetPac005();
                }
            }

            if (dataIn.Ac022 > 0)
            {
                dataOut.SetPac022(Math.Round(dict["AC022"], 2));
                pl += dataOut.GetPac022();
                if (dataIn.Ac005 == 0 && dataIn.Ac006 == 0) // si se activa la ip, control 0-10V o etapas, el código de bomba se tiene que añadir
                {
                    dataIn.Ac005 = 1;
                    dataOut.SetPac005(Math.Round(dict["AC005"], 1));
                    pl += dataOut.GetPac005();
                }
            }
            if (dataIn.Ac023 > 0)
            {
                dataOut.SetPac023(Math.Round(dict["AC023"], 2));
                pl += dataOut.GetPac023();
                if (dataIn.Ac005 == 0 && dataIn.Ac006 == 0) // si se activa la ip, control 0-10V o etapas, el código de bomba se tiene que añadir
                {
                    dataIn.Ac005 = 1;
                    dataOut.SetPac005(Math.Round(dict["AC005"], 1));
                    pl += dataOut.GetPac005();
                }
            }

            if (dataIn.Ac030 > 0)
            {
                dataOut.SetPac030(Math.Round(dict["AC030"] * numberOfCassettes, 2));
                pl += dataOut.GetPac030();
            }
            if (dataIn.Ac035 > 0)
            {
                dataOut.SetPac035(Math.Round(dict["AC035"] * numberOfCassettes, 2));
                pl += dataOut.GetPac035();
            }
            if (dataIn.Ac031 > 0)
            {
                dataOut.SetPac031(Math.Round(dict["AC031"], 2));
                pl += dataOut.GetPac031();
            }
            if (dataIn.Ac032 > 0)
            {
                dataOut.SetPac032(Math.Round(dict["AC032"], 2));
                pl += dataOut.GetPac032();
            }
            if (dataIn.Ac033 > 0)
            {
                dataOut.SetPac033(Math.Round(dict["AC033"], 2));
                pl += dataOut.GetPac033();
            }
            if (dataIn.Ac034 > 0)
            {
                dataOut.SetPac034(Math.Round(dict["AC034"], 2));
                pl += dataOut.GetPac034();
            }
            return pl;
        }

        private bool ValidateModel(string model, DataOut dataOut)
        {
            // Membership is exact string matching against ModelConfigurator, and callers pass an
            // upper-cased model, so stored names must be upper case to pass.
            var supportedModels = GetSupportedHumidifierModelsPrivate();
            if (!supportedModels.Contains(model))
            {
                SaveError(205, dataOut);
                return false;
            }
            return true;
        }

        private bool ValidatePadThickness(string model, int padThickness, DataOut dataOut)
        {
            // The thickness may come from any row of the model's table, whatever its pad media.
            List<int> lstPadThickness = GetSupportedPadThicknessPrivate(model);
            if (!lstPadThickness.Contains(padThickness))
            {
                SaveError(101, dataOut);
                return false;
            }
            return true;
        }

        private void ValidateWaterConnectionSide(DataIn dataIn, DataOut dataOut)
        {
            // Check BC-0044	WaterConnectionSide
            string inCode = dataIn.InletWaterConnectionSideCode;
            // Inlet codes 1, 2 and 3 are accepted (204 otherwise). The outlet code, L or R (203
            // otherwise), is checked only once the inlet passes, so at most one of the two errors
            // is saved.
            if (string.IsNullOrEmpty(inCode) || (inCode != "1" && inCode != "2" && inCode != "3"))
            {
                SaveError(204, dataOut);
            }
            else
            {
                string outCode = dataIn.OutletWaterConnectionSideCode;
                if (string.IsNullOrEmpty(outCode) || (outCode != "L" && outCode != "R"))
                {
                    SaveError(203, dataOut);
                }
            }
        }

        private void ValidatedWorkingConditions(DataIn dataIn, DataOut result)
        {
            // At this function the rigth HE has been selected yet
            //Altitude BC-0018
            if (dataIn.Altitude < -5000 || dataIn.Altitude > 11000)
            {
                // The checks form one chain: altitude from -5000 to 11000 (110), then dry bulb
                // from 5 to 60 (102), then the humidity input, and only if that passes, airflow.
                // Only the first failure is recorded by this method.
                SaveError(110, result);
            }
            //DryBulbTemperature BC-0037
            else if (dataIn.DryBulbTemperature < 5.0 || dataIn.DryBulbTemperature > 60.0)
            {
                SaveError(102, result);
            }
            //WetBulbTemperature BC-0020
            //RelativeHumidity BC-0029
            else
            {
                if( dataIn.UseWetBulbTemperature)
                {
                    // The accepted wet-bulb band runs between the wet bulbs of air at 0 and 100
                    // percent humidity for the given dry bulb and altitude.
                    MoistAirProperties mat = MoistAirProperties.CreateByRelativeHumidity( dataIn.DryBulbTemperature, 0.0, dataIn.Altitude);
                    double minWetBulb = mat.WetBulbTemp; //min value of wet bulb belongs to 0 rfh

                    mat = MoistAirProperties.CreateByRelativeHumidity(dataIn.DryBulbTemperature, 100.0, dataIn.Altitude);
                    double maxWetBulb = mat.WetBulbTemp; //max value of wet bulb belongs to 100 rfh
                    if (dataIn.WetBulbTemperature < minWetBulb || dataIn.WetBulbTemperature > maxWetBulb)
                    {
                        SaveError(103, result);
                        return;
                    }
                
                }
                else
                {
                    if (dataIn.RelativeHumidity< 0.0 || dataIn.RelativeHumidity > 100.0)
                    {
                        SaveError(104, result);
                        return;
                    }
                }
                // AirFlow BC-0006
                if (dataIn.AirFlow < 0.0)
                {
                    // Only negative airflow is rejected here; zero passes, then fails
                    // ValidateAirVelocity as a face velocity below 1.
                    SaveError(105, result);
                }
            }
        }

        private void ValidateAirVelocity(double mps, DataOut result)
        {
            // Both limits are accepted: 1.0 and 5.0 pass, 0.99 gives 107 and 5.01 gives 108.
            if (mps < 1.0)
            {
                SaveError(107, result);
            }
            else if (mps > 5.0)
            {
                SaveError(108, result);
            }
        }

        private void ValidateAccesories(DataIn dataIn, DataOut dataOut)
        {
            if (dataIn.MustBeVdi() == 24)
            {
                // establecer defaults:
                //  control 24 VDC recirculada
                //  sensor electrico
                //  sensor de agua
                if (dataIn.IsRecirculatedWaterModel())
                {
                    // A 24 VDI recirculated model gets Ac002 and Ac004 and loses Ac001 and Ac003,
                    // all written into the caller's dataIn. Under 230 the sets swap. These
                    // defaults never fill both members of an exclusive pair, so they cannot trip
                    // the checks below.
                    dataIn.Ac002 = 1;
                    dataIn.Ac004 = 1;
                    dataIn.Ac001 = 0;
                    dataIn.Ac003 = 0; 
                }
                else
                {
                    //Para el control directo es suficiente con la válvula de 24 V más el control 0-10 V
                    //Válvula directo 24 vdc: Sólo código AC020 
                    //Válvula directo 230 Vac: código AC020 + AC019
                    dataIn.Ac020 = 1; //Válvula motorizada de agua 24 VDC
                    dataIn.Ac019 = 0;
                }
            }
            else if (dataIn.MustBeVdi() == 230)
            {
                if (dataIn.IsRecirculatedWaterModel())
                {
                    dataIn.Ac001 = 1;
                    dataIn.Ac003 = 1;
                    dataIn.Ac002 = 0;
                    dataIn.Ac004 = 0;
                }
                else
                {
                    dataIn.Ac019 = 1;
                    dataIn.Ac020 = 0;
                }
            }
            if (dataIn.Model == "HEF2E-DW")
            {
                //Check the distinct options and the accesories inclusion
                if (!(dataIn.Ac005 <= 0 && dataIn.Ac006 <= 0) || dataIn.Ac014 > 0)
                {
                    // The model match is exact and case-sensitive on dataIn.Model. Such a unit may
                    // have no pump (Ac005, Ac006) and no Ac014, and a violation returns before the
                    // other checks.
                    SaveError(303, dataOut);
                    return;
                }
            }
             
            // OPCIONES MUTUAMENTE EXCLUYENTES
            if (dataIn.Ac001 > 0 && dataIn.Ac002 > 0)
                SaveError(303, dataOut);
            // Conflicting pairs are Ac001/Ac002, Ac003/Ac004, Ac005/Ac006, Ac011/Ac012, and any
            // two of Ac017, Ac030 and Ac035. Every pair is checked, and each conflict found saves
            // 303 again.
            if (dataIn.Ac003 > 0 && dataIn.Ac004 > 0)
                SaveError(303, dataOut);
            if (dataIn.Ac005 > 0 && dataIn.Ac006 > 0)
                SaveError(303, dataOut);
            if (dataIn.Ac011 > 0 && dataIn.Ac012 > 0)
                SaveError(303, dataOut);
            if (dataIn.Ac017 > 0 && dataIn.Ac030 > 0)
                SaveError(303, dataOut);
            if (dataIn.Ac017 > 0 && dataIn.Ac035 > 0)
                SaveError(303, dataOut);
            if (dataIn.Ac030 > 0 && dataIn.Ac035 > 0)
                SaveError(303, dataOut);

            // Unidades estrechas => no puede llevar control por etapas (válvula+panel control+señal de control externo)
            if (dataIn.AvailableWidth < 670) 
            {
                // Below an available width of 670, each of Ac017, Ac030 or Ac035 gives error 305.
                if (dataIn.Ac017 > 0)
                    SaveError(305, dataOut);
                if (dataIn.Ac030 > 0)
                    SaveError(305, dataOut);
                if (dataIn.Ac035 > 0)
                    SaveError(305, dataOut);
            }
        }

        /// <summary>
        /// Save Error Code and Error Code Description
        /// </summary>
        private void SaveError(int errorCode, DataOut dataOut)
        {
            // Codes 304 and 305 carry fixed texts. Every other code reads its description from the
            // first ERRORS row with that Code, so a code absent from the table throws. Each call
            // replaces any earlier code and description, and it also overwrites _dt.
            if (errorCode == 304)
            {
                dataOut.ErrorDescription = "Outlet dry bulb temperature over 40ºC";
            }
            else if (errorCode == 305)
            {
                dataOut.ErrorDescription = "The unit width must be over 570mm for the selected accessories (related with the number of stages).";
            }
            else
            {
                string filter = string.Format("Code={0}", errorCode);
                _dt = Utils.Select(_ds.Tables[Utils.GetTableName(_pwd, "ERRORS")], filter);                
                dataOut.ErrorDescription = _dt.Rows[0]["Description"].ToString();
            }
            dataOut.ErrorCode = errorCode;
        }

        private List<BasicMediaPadGeometry> GetFeasibleHef2GeometriesPrivate(
        string model, int padThickness, double availableWidth, double availableHeight,
        bool withDropletEliminator, bool incluideAllAvailableSizes)

        {
            // Pad media comes from the model name, not from a parameter, so the search covers one
            // media per model.
            string padMedia = GetPadMediaFromModel(model);
            List<NormalizationDataRow> feasibleHef2 = GetFeasibleHef2NormalizationDataPrivate(model, padMedia,
                padThickness, availableWidth, availableHeight, withDropletEliminator, incluideAllAvailableSizes);
            List<BasicMediaPadGeometry> pads = new List<BasicMediaPadGeometry>(feasibleHef2.Count);
            foreach (NormalizationDataRow nd in feasibleHef2)
            {
                pads.Add(new BasicMediaPadGeometry(nd.Model, nd.PadThickness, nd.Width, nd.Height));
            }
            return pads;
        }

        private List<NormalizationDataRow> GetFeasibleHef2NormalizationDataPrivate(
            string model, string padMedia, int padThickness, double availableWidth, double availableHeight,
            bool withDropletEliminator, bool includeAllAvailableSizes)
        {
            // Width and height start at 0. If no table width fits, width stays 0 and the height
            // search runs against it. The final filter then asks for Width=0 AND Height=0, so the
            // result is empty unless the table holds such a row.
            int width = 0, height = 0;
            string filter;
            if (!includeAllAvailableSizes)
            {
                //Get available widths in the table for HEF2E-C-G-101-1-2-3 model, and select the max which is less or
                //equal to his availableWidth without droplet eliminator.
                var lstWidths = GetSupportedPadWidthsPrivate(model, padMedia, padThickness);
                // The walk depends on ascending order: for widths 570, 770, 970 and availableWidth
                // 800 it keeps 770 and breaks at 970.
                foreach (int item in lstWidths)
                {
                    if (item <= availableWidth)
                    {
                        width = item;
                    }
                    else
                    {
                        break;
                    }
                }

                //Get available height in the table for HEF2E-C-G-101-1-2-3 model and with the selected width;
                //select the max height which is less or equal to the availableHeight without droplet eliminator
                var lstHeights = GetSupportedPadHeights(model, padMedia, padThickness, width);
                // Heights come from rows of the chosen width without the droplet filter. The
                // chosen pair can therefore lack a row for the requested droplet variant, which
                // gives an empty result.
                foreach (int item in lstHeights)
                {
                    if (item <= availableHeight)
                    {
                        height = item;
                    }
                    else
                    {
                        break;
                    }
                }

                filter = string.Format("{0}={1} AND {2}={3}", WidthField, width, HeightField, height);
            }
            else
            {
                // In all-sizes mode the available dimensions are floored, so 799.9 becomes 799,
                // and every size up to both limits is kept.
                width = Convert.ToInt32(System.Math.Floor(availableWidth));
                height = Convert.ToInt32(System.Math.Floor(availableHeight));
                filter = string.Format("{0}<={1} AND {2}<={3}", WidthField, width, HeightField, height);
            }

            _dt = GetNormalizationDataTable(model, withDropletEliminator);
            string pf;
            // Only a positive thickness narrows the rows; zero or negative keeps all thicknesses
            // of the media.
            if (padThickness > 0)
            {
                pf = string.Format("{0}='{1}' AND {2}={3}", PadMediaField, padMedia, PadThicknessField, padThickness);
            }
            else
            {
                pf = string.Format("{0}='{1}'", PadMediaField, padMedia);
            }
            _dt = Utils.Select(_dt, pf);
            _dt = Utils.Select(_dt, filter);
            List<NormalizationDataRow> res = new List<NormalizationDataRow>();

            foreach( DataRow dr in _dt.Rows)
            {
                res.Add((DataRowToHef2EnormalizationData(dr, model)));
            }
            return res;
        }

        private static NormalizationDataRow DataRowToHef2EnormalizationData(DataRow dr, string model)
        {
            // Model is taken from the argument, not the row, so output shows the caller's
            // upper-cased name. Dimensions, weights and pump power are rounded to whole numbers,
            // irrigation and price to two decimals, and Afo to three. The droplet flag is true
            // only for a stored 1.
            var data = new NormalizationDataRow
            {
                Id = dr[IdField].ToString(),

                Model = model,
                PadMediaType = dr[PadMediaTypeField].ToString(),
                PadMedia = dr[PadMediaField].ToString(),
                PadThickness = Convert.ToInt32(dr[PadThicknessField]),
                    
                Afo = System.Math.Round(Convert.ToDouble(dr[AfoField]), 3),
                Width = System.Math.Round(Convert.ToDouble(dr[WidthField]),0),
                Height = System.Math.Round(Convert.ToDouble(dr[HeightField]),0),
                Length = System.Math.Round(Convert.ToDouble(dr[LengthField]),0),

                DropletModel = dr[DropletModelField].ToString(),
                WithDropletSeparator = (Convert.ToInt32(dr[WithDropletEliminatorField]) == 1),

                N300 = Convert.ToInt32(dr[N300Field]),
                N400 = Convert.ToInt32(dr[N400Field]),
                N500 = Convert.ToInt32(dr[N500Field]),
                N600 = Convert.ToInt32(dr[N600Field]),
                Irrigation300 = System.Math.Round(Convert.ToDouble(dr[Irrigation300Field]), 2),
                Irrigation400 = System.Math.Round(Convert.ToDouble(dr[Irrigation400Field]), 2),
                Irrigation500 = System.Math.Round(Convert.ToDouble(dr[Irrigation500Field]), 2),
                Irrigation600 = System.Math.Round(Convert.ToDouble(dr[Irrigation600Field]), 2),
                TotalIrrigation = System.Math.Round(Convert.ToDouble(dr[TotalIrrigationField]), 2),

                NumberOfCassettes = Convert.ToInt32(dr[NumberOfStagesField]),
                WeightDry = System.Math.Round(Convert.ToDouble(dr[WeightDryField]),0),
                WeightWet = System.Math.Round(Convert.ToDouble(dr[WeightWetField]),0),
                PumpConsumption = System.Math.Round(Convert.ToDouble(dr[PumpConsumptionField]),0),
                PumpConnection = dr[PumpConnectionField].ToString(),
                PriceList = System.Math.Round(Convert.ToDouble(dr["PriceList"]), 2)
            };

            return data;
        }

        /// <summary>
        /// Deserialize the xml file -> byte[] -> decrypt -> byte[] -> object(DataSet) 
        /// </summary>
        private void ReadDataSet(string filePath)
        {
            // The raw bytes are first decrypted with _pwd, and the resulting bytes are then
            // XML-deserialized into a DataSet that replaces _ds.
            byte[] bin = File.ReadAllBytes(filePath);
            byte[] bDec = Utils.Decrypt(bin, _pwd);
            _ds = (DataSet)Utils.XmlDeserializeObjectFromBytes(typeof(DataSet), bDec);
        }

        private List<string> GetPanelMediaTypesPrivate(string model)
        {
            _dt = GetNormalizationDataTable(model);
            _dt = Utils.SelectDistinct(_dt, PadMediaTypeField);
            return GetColumnStringValues(_dt, PadMediaTypeField);
        }

        private List<string> GetSupportedHumidifierModelsPrivate()
        {
            List<string> lst = new List<string>();
            _dt = GetModelConfiguratorDataTable();
            _dt = Utils.SelectDistinct(_dt, "Model");
            foreach (DataRow dr in _dt.Rows) 
            {
                lst.Add(dr["Model"].ToString());
            }
            return lst;
        }

        private List<string> GetSupportedPanelMediaPrivate(string model)
        {
            _dt = GetNormalizationDataTable(model);
            _dt = Utils.SelectDistinct(_dt, PadMediaField);
            return GetColumnStringValues(_dt, PadMediaField);
        }

        private List<string> GetSupportedPanelMediaPrivate(string model, string padMediaType)
        {
            _dt = GetNormalizationDataTable(model);
            _dt = Utils.Select(_dt, string.Format("{0}='{1}'", PadMediaTypeField, padMediaType));
            _dt = Utils.SelectDistinct(_dt, PadMediaField);
            return GetColumnStringValues(_dt, PadMediaField);
        }

        private List<int> GetSupportedPadThicknessPrivate(string model)
        {
            _dt = GetNormalizationDataTable(model);
            _dt = Utils.SelectDistinct(_dt, PadThicknessField);
            List<int> thicknessess = new List<int>();
            foreach (DataRow dr in _dt.Rows)
            {
                thicknessess.Add(Convert.ToInt32(dr[PadThicknessField]));
            }
            thicknessess.Sort();
            return thicknessess;
        }

        /// <summary>
        /// Like the thickness list above but limited to one pad media, sorted ascending.
        /// </summary>
        private List<int> GetSupportedPanelThicknessPrivate(string model, string padMedia)
        {
            _dt = GetNormalizationDataTable(model);
            _dt = Utils.Select(_dt, string.Format("{0}='{1}'", PadMediaField, padMedia));
            _dt = Utils.SelectDistinct(_dt, PadThicknessField);
            List<int> thicknessess = new List<int>();
            foreach(DataRow dr in _dt.Rows)
            {
                thicknessess.Add(Convert.ToInt32(dr[PadThicknessField]));
            }
            thicknessess.Sort();
            return thicknessess;
        }

        private DataTable GetModelConfiguratorDataTable()
        {
            // The logical name and _pwd go through Utils.GetTableName to get the key used in
            // _ds.Tables.
            const string tableName = "ModelConfigurator";
            return _ds.Tables[Utils.GetTableName(_pwd, tableName)];
        }

        private DataTable GetNormalizationDataTable(string model)
        {
            // Dashes become underscores and "_Normalization" is appended, so HEF2E-DW is looked up
            // as HEF2E_DW_Normalization through Utils.GetTableName.
            string model2 = model.Replace("-", "_");
            return _ds.Tables[Utils.GetTableName(_pwd, string.Format("{0}_Normalization", model2))];
        }

        private DataTable GetNormalizationDataTable(string model, bool withDropletEliminator)
        {
            DataTable dt = GetNormalizationDataTable(model);
            // Rows are split into eliminator variants by the stored 0 or 1 in
            // WithDropletEliminator.
            string filter = string.Format("WithDropletEliminator=0");
            if (withDropletEliminator) filter = string.Format("WithDropletEliminator=1");
            dt = Utils.Select(dt, filter);
            return dt;
        }

        private DataTable GetNormalizationDataTable(string model, string padMedia)
        {
            DataTable dt = GetNormalizationDataTable(model);            
            string filter = string.Format("{0}='{1}'", PadMediaField, padMedia);
            dt = Utils.Select(dt, filter);
            return dt;
        }

        private DataTable GetNormalizationDataTable(string model, int padThickness)
        {
            DataTable dt = GetNormalizationDataTable(model);
            string filter = string.Format("{0}={1}", PadThicknessField, padThickness);
            dt = Utils.Select(dt, filter);
            return dt;
        }

        private DataTable GetNormalizationDataTable(string model, string padMedia, int padThickness)
        {
            DataTable dt = GetNormalizationDataTable(model);
            string filter = string.Format("{0}='{1}' AND {2}={3}", PadMediaField, padMedia, PadThicknessField, padThickness);
            dt = Utils.Select(dt, filter);
            return dt;
        }

        private DataTable GetNormalizationDataTable(string model, 
            string padMedia, int padThickness, double externalWidth, double externalHeight,
            bool withDropletEliminator)
        {
            DataTable dt = GetNormalizationDataTable(model, withDropletEliminator);
            string filter = string.Format("{0}='{1}' AND {2}={3}", PadMediaField, padMedia, PadThicknessField, padThickness);
            dt = Utils.Select(dt, filter);
            // Convert.ToInt32 rounds a fractional dimension to the nearest integer, with halves
            // going to even, so both 770.4 and 770.5 match 770.
            string width = Convert.ToInt32(externalWidth).ToString("0");
            string height = Convert.ToInt32(externalHeight).ToString("0");
            filter = string.Format("{0}={1} AND {2}={3}", WidthField, width, HeightField, height);
            dt = Utils.Select(dt, filter);
            return dt;
        }

        private DataTable GetNormalizationDataTable(string model,
            int padThickness, double externalWidth, double externalHeight,
            bool withDropletEliminator)
        {
            string padMedia = GetPadMediaFromModel(model);
            DataTable dt = GetNormalizationDataTable(model, padMedia, padThickness, externalWidth, externalHeight,
                withDropletEliminator);
            return dt;
        }

        private static List<string> GetColumnStringValues(DataTable dt, string colName)
        {
            List<string> lst = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                lst.Add(dr[colName].ToString());
            }
            return lst;
        }

        private static List<int> GetColumnInt32Values(DataTable dt, string colName)
        {
            List<int> lst = new List<int>();
            foreach (DataRow dr in dt.Rows)
            {
                lst.Add(Convert.ToInt32(dr[colName]));
            }
            return lst;
        }

        private string GetPadMediaFromModel(string model)
        {
            string padMedia = "HuCell";
            // Any name containing HEF2E maps to HuCell. Other names use their second
            // dash-separated part, so XYZ-GP790-100 gives GP790, and a name without a dash throws
            // ArgumentException.
            if (model.Contains("HEF2E")) return padMedia;

            string[] substring = model.Split('-');
            if (substring.Length < 2) throw new ArgumentException("Calculator.GetPadMediaFromModel(): Model not supported");
            padMedia = substring[1];
            return padMedia;
        }

        #endregion

        #region Private Fields & Constants
        /// <summary>
        /// Passed to Utils.Decrypt when loading, and to every Utils table-name and curve lookup.
        /// </summary>
        private readonly string _pwd;
        /// <summary>
        /// Assigned only by a constructor; every query reads its tables from here.
        /// </summary>
        private DataSet _ds;
        /// <summary>
        /// Scratch table shared by the helpers. Each assignment replaces the previous filtered
        /// view, so each method reads it right after its own filtering.
        /// </summary>
        private DataTable _dt;


        #region Field Constants
        //Models tables
        private const string IdField = "Id";
        private const string PadMediaTypeField = "PadMediaType";
        private const string PadMediaField = "PadMedia";
        private const string PadThicknessField = "PadThickness";
        private const string AfoField = "Afo";
        /// <summary>
        /// The AC016 width ranges in pricing are compared with widths read from this column.
        /// </summary>
        private const string WidthField = "Width_mm";
        private const string HeightField = "Height_mm";
        private const string LengthField = "Length_mm";

        private const string DropletModelField = "DropletModel";
        private const string WithDropletEliminatorField = "WithDropletEliminator";

        private const string N300Field = "N300";
        private const string N400Field = "N400";
        private const string N500Field = "N500";
        private const string N600Field = "N600";
        private const string Irrigation300Field = "Irrigation300";
        private const string Irrigation400Field = "Irrigation400";
        private const string Irrigation500Field = "Irrigation500";
        private const string Irrigation600Field = "Irrigation600";
        /// <summary>
        /// The irrigation total is read from the TotalWaterFlow column, and the cassette count from
        /// N_stages.
        /// </summary>
        private const string TotalIrrigationField = "TotalWaterFlow";

        private const string NumberOfStagesField = "N_stages";

        private const string WeightDryField = "Weight_dry";
        private const string WeightWetField = "Weight_wet";

        private const string PumpConsumptionField = "Pump_W";
        private const string PumpConnectionField = "Pump_Cnn";
        #endregion
        #endregion
    }
}
