/*
 * Runs a coil calculation from a CoilInput into a CoilOutput. Each public entry point checks the
 * licence, turns the password into a numeric code, and hands off to a checked method. When that
 * code is 1040, step-by-step algorithms are chosen instead of the regular ones. Compute converts
 * any failure into error fields on the output, and throws only when asked to. When a coil is split
 * into several manifold sets, each set is computed as a single-set coil and the results are
 * summed. The later helpers set up the first interval of the step-by-step cooler from per-point
 * air and fluid properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Calterex.LordeRio
{
    /// <summary>
    /// This is the main class of the LordeRio.dll
    /// </summary>
    public partial class Coil: Coil_Interface
    {
        /// <summary>
        /// Checks the licence before anything else, so an unlicensed caller fails before the
        /// dataset is loaded.
        /// </summary>
        public Coil()
        {
            //--Verify license is available
            VerifyLicense();

            // The dataset is loaded only when ds is null, so a dataset that is already in memory
            // is reused rather than read again.
            if (ds == null)
                //Load dataset into memory
                LoadInternalDatabase();
        }
        /// <summary>
        /// Used by the step-by-step property pass below to get air conductivity, viscosity and heat
        /// capacity at each point's temperature and the atmospheric pressure.
        /// </summary>
        RefpropInterpolation RefpropObject = new RefpropInterpolation();

        //DEBUG: Sporlan object
        Sporlan sporlanObject = null;
        // END DEBUG

        defs.Fluid RefPropCacheEvaporator = new defs.Fluid();               // Dynamic object for Evaporator Fluid Cache
        defs.Fluid RefPropCacheCondenser = new defs.Fluid();                // Dynamic object for Condenser Fluid Cache
        defs.Coil CoilDatabaseCache = new defs.Coil();              // Dynamic object for the cached coil
        ManifoldPropertiesCache ManifoldCache = new ManifoldPropertiesCache();              // Dynamic object for the cached manifold
        RefPropCacheAir RefPropCacheAirInlet = new RefPropCacheAir();              // Dynamic object for the cached air variables inlet
        RefPropCacheAir RefPropCacheAirOutlet = new RefPropCacheAir();             // Dynamic object for the cached air variables outlet
        RefPropCacheAir RefPropCacheAirMean = new RefPropCacheAir();               // Dynamic object for the cached air variables
        defs.Air AirDatabaseCache = new defs.Air();                 // Dynamic object for the cached air geometry data
        int AirPressureDropCacheGeometryID = 0;                                 // Last geometry id
        double AirPressureDropCacheFinDistance = 0;                             // Last fin distance
        defs.CoilType AirPressureDropCacheCoilType = defs.CoilType.Unknown;                     // Last coil type
        int AirResistanceCacheGeometryID = 0;                                // Last geometry id
        defs.CoilType AirResistanceCacheCoilType = defs.CoilType.Unknown;                    // Last coil type
        private defs.FluidInOutlet RefPropCacheWaterInlet = new defs.FluidInOutlet();                  // Dynamic object for the preprosessed Water side records Inlet
        private defs.FluidInOutlet RefPropCacheWaterOutlet = new defs.FluidInOutlet();                 // Dynamic object for the preprosessed Water side records Outlet
        private defs.FluidInOutlet RefPropCacheShunt = new defs.FluidInOutlet();                       // Dynamic object for the preprosessed Water side records Shunt

        /// <summary>
        /// Public entry point. Every failure is turned into ErrorNumber and ErrorDescription on the
        /// output. The call then either throws or returns normally, depending on
        /// input.ErrorThrowException.
        /// </summary>
        public void Compute(CoilInput input, CoilOutput output)
        {
            try
            {
                //--Verify license is available
                VerifyLicense();
                // A null password is treated as an empty string, so VerifyPassword always receives
                // a string.
                string password = (input.Password == null)?"":input.Password;
                // The returned code decides the path inside ComputeChecked. Code 1040 selects the
                // step-by-step methods and skips the manifold-set split.
                int pwd = VerifyPassword(password);
                ComputeChecked(input, output, pwd);
            }
            catch (Exception ex)
            {
                //Set exception output variables

                //Type KnownExceptionThrown
                if (ex.GetType() == typeof(CalterexException))
                {
                    // This branch is reached only when the runtime type is exactly
                    // CalterexException. A type derived from it falls into the generic branch and
                    // gets code 1000 with its raw message.
                    CalterexException knownException = (CalterexException)ex;
                    //Compute Calterex exception
                    output.ErrorNumber = knownException.ErrorNumber == 0 ? 1000 : knownException.ErrorNumber;

                    //Get message
                    string message = Language.GetMessage(knownException.Message, input.LanguageID);

                    //Set message values
                    if (knownException.MessageValues != null)
                    {
                        List<string> list = knownException.MessageValues;

                        for (int i = 0; i < list.Count; i++)
                        {
                            // Placeholders are numbered from 1. For example, the text "Value %1
                            // above %2" with values ["5", "3"] becomes "Value 5 above 3".
                            message = message.Replace("%" + (i+1).ToString(), list[i].ToString());
                        }
                    }

                    // Holds the localized text with its values filled in, not the raw message key.
                    output.ErrorDescription = message;
                }
                else
                {
                    //Compute sys exception
                    output.ErrorNumber = 1000;
                    // Any other exception gets the fixed code 1000 and keeps its own message,
                    // which is not localized.
                    output.ErrorDescription = ex.Message;
                }

                //Set other output variables
                output.WarningDescription = "";
                // Warnings are blanked on error so that callers do not read warnings left over
                // from an earlier run.
                output.WarningNumber = "";

                //Show error dialog window
                if (input.ErrorShowDialog == 1)
                    System.Windows.Forms.MessageBox.Show(output.ErrorDescription,
                        "Calterex.LordeRio.dll " + GetVersion().ToString());

                // When ErrorThrowException is 0, a plain Exception carrying the error description
                // is thrown after the output fields are set. For any other value, the error is
                // only reported through the output.
                if (input.ErrorThrowException == 0)
                    throw new Exception(output.ErrorDescription);
            }
        }

        /// <summary>
        /// The steps Compute runs once the licence and the password are checked.
        /// </summary>
        private void ComputeChecked(CoilInput input, CoilOutput output, int pwd)
        {
            // Holds the coil, air and fluid objects that every later step reads and updates.
            Coil.SingleCoilData oneCoil = new SingleCoilData();

            //--Validate all inputs
            ValidateInputs(input, false);

            //Divide users capacity by multiplicands.      
            if (input.ManifoldSetCount > 1 && pwd != 1040)
            {
                // The set path replaces the whole single-coil pipeline. It calls Compute again for
                // each set, with ManifoldSetCount set to 1, so it does not come back here.
                ComputeManifoldSetsWrapper(input, output); // Calculate multiple coils in one singular Calculation
                return;
            }

            //--Object to store data from previous calculation steps
            PreviousDataHeaterCooler previousData = new PreviousDataHeaterCooler();

            // These run in order. Air properties take the coil filled just before, and fluid
            // properties take the same coil. The last argument of DetermineAirProperties tells it
            // whether the step-by-step code is active.
            DetermineCoilProperties(input, oneCoil.coil);
            DetermineAirProperties(input, oneCoil.air, oneCoil.coil, pwd == 1040);
            DetermineFluidProperties(input, oneCoil.fluid, oneCoil.coil);

            // fan stays null when FanCount is 0. GetWarningMessages receives it either way.
            defs.Fan fan = null;
            if(input.FanCount != 0){
                fan = new defs.Fan();
                DetermineFanProperties(input, fan);
                Fan(oneCoil.air, oneCoil.fluid, oneCoil.coil, fan, pwd == 1040, previousData);
            }
            

            //--SIMPLE CALCULATIONS
            if (oneCoil.coil.type == defs.CoilType.Heater)
            {
                // Heater with code 1040. ModeFluidFlow values 0, 1 and 2 use HeaterStepByStep, and
                // higher values use the fluid-flow outlet-temperature variant. In both cases
                // ModeLoad must be Partload or 0, or neither call runs.
                if (pwd == 1040)
                {                     
                    // A partload request passes the target outlet air temperature. A full-load run
                    // passes null.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                    {
                        if (input.ModeLoad == InputModeLoad.Partload)
                            HeaterStepByStep(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, input.PartloadAirTemperatureOutlet);
                        else if (input.ModeLoad == 0)
                            HeaterStepByStep(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, null);
                    }
                    else
                    {
                        //--Heater with Fluid Flow
                        if (input.ModeLoad == InputModeLoad.Partload)
                            HeaterFluidFlowOutletTempSBS(oneCoil.air, oneCoil.fluid, oneCoil.coil, input.PartloadAirTemperatureOutlet);
                        else if (input.ModeLoad == 0)
                            HeaterFluidFlowOutletTempSBS(oneCoil.air, oneCoil.fluid, oneCoil.coil, null);
                    }
                }
                else
                {
                    // On the regular path, ModeFluidFlow 0 or 1 computes the heater with a given
                    // fluid flow. Any other value solves for the fluid outlet temperature.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1)
                        HeaterFluidFlow(oneCoil.air, oneCoil.fluid, oneCoil.coil);
                    else
                        HeatingFluidOutletTemperature(oneCoil.air, oneCoil.fluid, oneCoil.coil);
                }
            }
            else if (oneCoil.coil.type== defs.CoilType.Cooler)
            {
                // Cooler with code 1040. ModeFluidFlow 0, 1 and 2 all reach
                // CoolerFluidInletAndOutletTemperatureSBS. Only higher values use the fluid-flow
                // variant, which also receives previousData.
                if (pwd == 1040)
                {
                    // The partload target temperature is passed through exactly as for the heater.
                    // ModeLoad 0 passes null.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1)
                    {
                        if (input.ModeLoad == InputModeLoad.Partload)
                            CoolerFluidInletAndOutletTemperatureSBS(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, input.PartloadAirTemperatureOutlet);
                        else if (input.ModeLoad == 0)
                            CoolerFluidInletAndOutletTemperatureSBS(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, null);
                    }
                    else if (input.ModeFluidFlow == 2)
                    {
                        if (input.ModeLoad == InputModeLoad.Partload)
                            CoolerFluidInletAndOutletTemperatureSBS(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, input.PartloadAirTemperatureOutlet);
                        else if (input.ModeLoad == 0)
                            CoolerFluidInletAndOutletTemperatureSBS(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, null);
                    }
                    else //--DEBUG: input.ModeFluidFlow > 2
                    {
                        // This is the only branch that passes previousData. The Fan call above may
                        // already have filled it.
                        if (input.ModeLoad == InputModeLoad.Partload)
                            CoolerFluidFlowOutletTempSBS(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, input.PartloadAirTemperatureOutlet, ref previousData);
                        else if (input.ModeLoad == 0)
                            CoolerFluidFlowOutletTempSBS(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, null, ref previousData);
                    }
                    // --END DEBUG
                }
                else
                {
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1)
                        CoolerFluidFlow(oneCoil.air, oneCoil.fluid, oneCoil.coil);
                    else
                        CoolerFluidOutletTemperature(oneCoil.air, oneCoil.fluid, oneCoil.coil);
                }

            }
            else if (oneCoil.coil.type == defs.CoilType.Evaporator)
            {
                // The evaporator ignores ModeFluidFlow on both paths. Only ModeLoad picks whether
                // a partload target is passed.
                if (pwd == 1040)
                {
                    // --REFACTOR: Calls correct calculation method based on partload status
                    if (input.ModeLoad == InputModeLoad.Partload)
                    {
                        //--Partloads exists, call our special functionality of evaporator sbs
                        EvapWithoutFlowStepByStep(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, input.PartloadAirTemperatureOutlet);
                    }
                    else if (input.ModeLoad == 0)
                    {
                        // -- No partload condition, use regular evaporator SBS.
                        EvapWithoutFlowStepByStep(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, null);
                    }
                    // --END REFACTOR
                }                   
                else
                    EvaporatorNoFluidFlow(oneCoil.air, oneCoil.fluid, oneCoil.coil, true);
            }
            else if (oneCoil.coil.type == defs.CoilType.Condenser)
            {
                // The condenser follows the same pattern as the evaporator. It uses the
                // step-by-step outlet-temperature method with code 1040 and CondenserWithoutFlow
                // otherwise.
                if (pwd == 1040)
                {
                    if (input.ModeLoad == InputModeLoad.Partload)
                    {
                        CondenserFluidOutletTemperatureStepByStep(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, input.PartloadAirTemperatureOutlet);
                    }
                    else if (input.ModeLoad == 0)
                    {
                        CondenserFluidOutletTemperatureStepByStep(ref oneCoil.air, ref oneCoil.fluid, ref oneCoil.coil, null);
                    }
                }
                else
                    CondenserWithoutFlow(oneCoil.air, oneCoil.fluid, oneCoil.coil);
            }

            //--If this error has come, it is supposed to be returned.
            if (oneCoil.coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooBigSurface)
                throw new CalterexException(Language.Message.CoilSurfaceAreaTooLarge, 2000);

            // Each surface-reserve status set by the solvers above becomes a CalterexException
            // with number 2000 and its own message. These checks run before any manifold, weight
            // or output work.
            if (oneCoil.coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooSmallSurface)
                throw new CalterexException(Language.Message.CoilSurfaceAreaTooSmall, 2000);

            if (oneCoil.coil.SurfaceReserveErrorType == defs.SurfaceReserveError.NotConverged)
                throw new CalterexException(Language.Message.CalculationNotConverged, 2000);

            if (oneCoil.coil.SurfaceReserveErrorType == defs.SurfaceReserveError.PresddurDropTooBigInTube)
                throw new CalterexException(Language.Message.FluidPressureDropTooMuch,2000);

            //Get ManifoldProperties
            if (oneCoil.coil.type == defs.CoilType.Heater || oneCoil.coil.type == defs.CoilType.Cooler)
            {
                //Find The Manifold Properties Considering the fluid velocity in the manifold

                GetManifoldProperties(oneCoil.fluid, oneCoil.coil, oneCoil.coil);
                
                // The heater and cooler always get manifold properties. Their fluid pressure drop
                // is recomputed here only off the step-by-step path, using the mass flow the
                // solver left in fluid.mf.
                if (pwd != 1040)
                    oneCoil.fluid.dP = dPFluidNonRefrigerants(oneCoil.fluid.mf, oneCoil.fluid, oneCoil.coil, oneCoil.coil);
            }
            else if (oneCoil.coil.type == defs.CoilType.Evaporator)
            {
                // With code 1040, the evaporator and condenser skip both the manifold lookup and
                // the pressure-drop recompute. The step-by-step solver's values stay in place.
                if (pwd != 1040)
                {
                    GetManifoldPropertiesEvaporator(oneCoil.fluid, oneCoil.coil);
                    // The distributor pressure drop found by the manifold step is passed in, so
                    // this line has to follow GetManifoldPropertiesEvaporator.
                    oneCoil.fluid.dP = dPFluidEvaporator(oneCoil.coil.distributor.dP, oneCoil.fluid, oneCoil.coil, oneCoil.coil);
                }
            }
            else if (oneCoil.coil.type == defs.CoilType.Condenser)
            {
                if (pwd != 1040)
                {
                    GetManifoldPropertiesCondenser(oneCoil.fluid, oneCoil.coil);
                    oneCoil.fluid.dP = dPFluidCondenser(oneCoil.fluid, oneCoil.coil, oneCoil.coil);
                }
            }

            // Placed after the manifold properties are set. The internal volume and the dry weight
            // are then computed from the same coil.
            CalculateManifoldDependentDimensions(oneCoil.coil);
            oneCoil.coil.volumeFluid = CalculateInternalVolume(oneCoil.coil);
            oneCoil.coil.weight = CalculateDryWeight(oneCoil.coil);

            FinalizeAirProperties(oneCoil.air, oneCoil.coil);
            // Partload post-processing covers only heaters and coolers on the regular path. The
            // step-by-step solvers received the partload target directly.
            if (input.ModeLoad == InputModeLoad.Partload 
                && (oneCoil.coil.type == defs.CoilType.Heater || oneCoil.coil.type == defs.CoilType.Cooler)
                && pwd != 1040)
            {
                //--Part load
                defs.PartLoad Partload = new defs.PartLoad();
                // The target outlet air temperature is the only input field the partload
                // calculation is given. The rest comes from the solved coil.
                Partload.air_o_T = input.PartloadAirTemperatureOutlet;
                if (oneCoil.coil.type == defs.CoilType.Heater)
                {
                    PartLoadCalculationsForHeating(oneCoil.air, oneCoil.fluid, oneCoil.coil, Partload);
                }
                else if (oneCoil.coil.type == defs.CoilType.Cooler)
                {
                    PartLoadCalculationsForCooling(oneCoil.air, oneCoil.fluid, oneCoil.coil, Partload);
                }

                //--Set part load output
                output.PartloadAirHumidityOutlet = Partload.air_o_phi;
                output.PartLoadAirMoistureContentOutlet = Partload.air_o_w;
                output.PartloadFldVelocityTubeLiquid = Partload.fluid_v;
                // -1 marks a value that was not computed and is passed through unchanged. Any
                // other value is multiplied by 3600. For example, 0.5 becomes 1800.
                output.PartloadFldMassFlow = (Partload.fluid_mf == -1) ? -1 : Partload.fluid_mf * 3600;
                output.PartloadCapacity = Partload.Q;
                output.PartloadCapacityLatent = Partload.Ql;
                output.PartloadCapacitySensible = Partload.Qs;
                output.PartloadCapacitySpare = Partload.Qspare;
                output.PartloadFldPressureDrop = Partload.fluid_dP;
                output.PartloadRowCountTheoretical = Partload.rowCountTheoretical;
                output.PartloadSurfaceSpare = Partload.surfaceSpare;
                output.PartloadSurfaceTheoretical = Partload.surfaceTheoretical;
                output.PartloadFldTemperatureOutlet = Partload.fluid_o_T;
                output.PartloadFldVolumetricFlowInlet = (Partload.fluid_vf == -1) ? -1 : Partload.fluid_vf * 3600;
                output.PartloadLogMeanTemperatureDifference = Partload.air_LMTD;
                output.PartloadHeatTransferCoefficientOverall = Partload.GlobalExchangeCoefficient;
            }
            // Heaters and condensers report the normal air pressure drop as the dry one. Other
            // coil types recompute it with moisture removed.
            if (input.ModeCalculateAirPressureDropDry == 1)
            {
                if (oneCoil.coil.type == defs.CoilType.Heater || oneCoil.coil.type == defs.CoilType.Condenser)
                {
                    output.AirPressureDropDry = oneCoil.air.dP;
                }
                else   
                {
                    // The current moisture contents are saved so that the finally block can put
                    // them back.
                    double AirI2_w = oneCoil.air.i.w;
                    double AirO2_w = oneCoil.air.o.w;
                    try
                    {
                        // Setting both moisture contents to 0 makes the pressure-drop routines see
                        // dry air.
                        oneCoil.air.i.w = 0;
                        oneCoil.air.o.w = 0;

                        if (pwd == 1040)
                        {
                            if (oneCoil.coil.type == defs.CoilType.Cooler)
                                output.AirPressureDropDry = StepByStepCoolerAirSidePressureDrop(oneCoil.coil.stepCount, oneCoil.coil.stepByStepCoolerDetails.point, oneCoil.coil.stepByStepCoolerDetails.interval, oneCoil.air, oneCoil.coil, oneCoil.coil.stepByStepCoolerDetails.totalInfo, true);
                            else if (oneCoil.coil.type == defs.CoilType.Evaporator)
                                output.AirPressureDropDry = StepByStepEvapAirSidePressureDrop(oneCoil.coil.stepCount, oneCoil.coil.stepByStepEvapDetails.point, oneCoil.coil.stepByStepEvapDetails.interval, oneCoil.air, oneCoil.coil, oneCoil.coil.stepByStepEvapDetails.totalInfoEvap, true);
                            else if (oneCoil.coil.type == defs.CoilType.Heater)
                                //--DEBUG: this is never hit!
                                output.AirPressureDrop = StepByStepHeaterAirSidePressureDrop(oneCoil.coil.stepCount, oneCoil.coil.stepByStepHeaterDetails.point, oneCoil.coil.stepByStepHeaterDetails.interval, oneCoil.air, oneCoil.coil, oneCoil.coil.stepByStepHeaterDetails.totalInfo);
                        }
                        else
                            output.AirPressureDropDry = AirdP(oneCoil.air, oneCoil.coil);
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the dry recompute is reported as number 1019,
                        // whatever the original error was.
                        throw new CalterexException(Language.Message.AirsidePressureDropErrorAtDry, 1019);
                    }
                    finally
                    {
                        // Runs on success and on failure alike, so SetOutputVariables and the
                        // warning check below see the real humid-air state.
                        oneCoil.air.i.w = AirI2_w;
                        oneCoil.air.o.w = AirO2_w;
                    }
                }
            }

            //--Set other output variables
            SetOutputVariables(output, oneCoil);

            if (pwd == 1040)
                //-- Set surface spare properly if passwod is pwd
            {
                // With code 1040, the reported spare surface comes from the coil's computed
                // reserve. A non-zero InputSurfaceReserve overrides it.
                output.PartloadSurfaceSpare = oneCoil.coil.surfaceReserve;
                if (oneCoil.coil.InputSurfaceReserve != 0)
                    output.PartloadSurfaceSpare = oneCoil.coil.InputSurfaceReserve;
            }
            //Determines the Warning messages based on DLL input data and user input data.
            string warningNumber = "";
            string warningDescription = "";

            // GetWarningMessages fills both strings through ref. The output takes whatever it
            // leaves, which is empty when there are no warnings.
            GetWarningMessages(input.LanguageID, oneCoil.air, oneCoil.fluid, oneCoil.coil, fan, ref warningNumber, ref warningDescription);
            output.WarningDescription = warningDescription;
            output.WarningNumber = warningNumber;
        }

        // DEBUG: New function for calculating only the air pressure drop.
        public double ComputeAirPressureDrop(CoilInput input)
        {
            // Uses the same licence and password checks as Compute. Exceptions are not turned into
            // output fields here.
            try
            {
                //--Verify license is available
                VerifyLicense();
                string password = (input.Password == null) ? "" : input.Password;
                int pwd = VerifyPassword(password);
                return ComputeAirPressureDropChecked(input);
            }
            catch
            {
                // Rethrows the original exception with its stack unchanged.
                throw;
            }
        }

        /// <summary>
        /// The steps ComputeAirPressureDrop runs once the licence and the password are checked.
        /// </summary>
        private double ComputeAirPressureDropChecked(CoilInput input)
        {
            // Uses a fresh coil data object. Fluid, fan and solver steps are not run, only coil
            // geometry and air.
            Coil.SingleCoilData oneCoil = new SingleCoilData();

            //--Validate all inputs
            ValidateInputs(input, true);

            // The false argument keeps the air setup off the step-by-step path.
            DetermineCoilProperties(input, oneCoil.coil);
            DetermineAirProperties(input, oneCoil.air, oneCoil.coil, false);

            // Outlet humidity is range-checked to 0–100 % only when ModeAirMoistureInlet is 0. It
            // is assigned on the next line either way.
            if (input.ModeAirMoistureInlet == 0)
                ValidateParameter(input.AirHumidityOutlet, Language.Message.ValidationAirOutletRelativeHumidity, input.LanguageID,
                    "%", true, 0, 100, 29);

            oneCoil.air.o.phi = input.AirHumidityOutlet;
            oneCoil.air.o.T = input.AirTemperatureOutlet;

            // Outlet moisture content is derived from the outlet temperature, the relative
            // humidity and atmospheric pressure, because AirdP reads air.o.w.
            oneCoil.air.o.w = AirCalculations.w(oneCoil.air.o.T_K, oneCoil.air.o.phi, oneCoil.air.Patmosphere);

            // The result is the air-side pressure drop for the given inlet and outlet states.
            return AirdP(oneCoil.air, oneCoil.coil);
        }
        // END DEBUG

        public double GetXT(int geometryID)
        {
            // Geometry IDs below 77 are looked up in the geometry table. Any other ID returns 0.
            if (geometryID < 77)
            {
                DataRow[] rows = ds.Tables[dsIndexes.tbl_Geometry].Select(
                    "GeometryID=" + geometryID.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The BST column is divided by 1000. If no row matches the ID, rows[0] throws.
                return Convert.ToDouble(rows[0]["BST"])/1000.0;
            }
            else
                return 0;
        }

        public string GetGeometryName(int geometryID)
        {
            // The ID is formatted with the invariant culture, so the filter text does not depend
            // on the thread's culture.
            DataRow[] rows = ds.Tables[dsIndexes.tbl_Geometry].Select(
                "GeometryID=" + geometryID.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Assumes that a geometry row exists for the ID. With no match, indexing rows[0]
            // throws.
            return rows[0]["GeometryName"].ToString();
        }


        public Version GetVersion()
        {
            // Reads the version of the assembly that contains Coil.
            return System.Reflection.Assembly.GetAssembly(typeof(Coil)).GetName().Version;
        }
        
        public string GetVersionString()
        {
            // The same assembly version as GetVersion, as text.
            return
            System.Reflection.Assembly.GetAssembly(typeof(Coil)).GetName().Version.ToString();
        }


        /// <summary>
        /// This function computes the CoilOutput when the input has been changed to HorizontalSets. 
        /// It computes the pressure loss in the coil set wit one coil with the same number of coils. This pressure loss 
        /// is then multiplid by the number of parallel coils. 
        /// Each coil set gets about the same amount of air, if the capasity isn't even between the coils
        /// every son of the set gets a little bit more air than the others. Each son has its own highest capasity, 
        /// since they all get about the same amount of air.
        /// </summary>
        /// <param name="input">The inpuu variables</param>
        /// <param name="output">The output variables</param>
        private void ComputeManifoldSetsWrapper(CoilInput input, CoilOutput output)
        {
            //Copy input and change to 1 manifold set
            CoilInput inputCopy = input.Copy();

            // Keeps the original set count and air flow. The fan pre-pass may replace the air flow
            // with the value the fan produces.
            int setCount = input.ManifoldSetCount;
            double inputAirFlowVolume = input.AirVolumetricFlowInlet;
            // Stays null unless a fan is configured.
            CoilOutput someArbitraryIntialOutput = null;


            //Very much double computing because we have to compute air velocities first
            bool addFanWarning = false;
            // With fans, the whole coil is first computed as one set to find the fan-driven air
            // flow. That flow is then shared out among the sets.
            if (inputCopy.FanCount > 0)
            {
                inputCopy.ManifoldSetCount = 1;
                someArbitraryIntialOutput = new CoilOutput();
                // A separate Coil instance runs the pre-pass. Its caches and result do not mix
                // with this instance's.
                new Coil().Compute(inputCopy,someArbitraryIntialOutput);
                // Later set runs must not re-solve the fan. Clearing FanCount and ModeAirFlow
                // makes them use the air flow divided out below.
                inputCopy.FanCount = 0;
                inputCopy.ModeAirFlow = 0;
                input.ManifoldSetCount = setCount;
                inputAirFlowVolume = someArbitraryIntialOutput.AirVolumetricFlowInlet;
                // Warning numbers are pipe-separated. If the pre-pass reported number 10, it is
                // added back to the combined output later, because the set runs no longer see the
                // fan.
                string[] warnings = someArbitraryIntialOutput.WarningNumber.Split(Convert.ToChar("|"));
                for (int i = 0; i < warnings.Length; i++)
                {
                    if (warnings[i] == "10")
                    {
                        addFanWarning = true;
                        break;
                    }
                }
                
            }

            double[] tubeCount = new double[setCount];
            double[] circuitCount = new double[setCount];
            
            // The integer parts of the counts are shared evenly and the remainders go to the last
            // sets. For example, 10 tubes over 3 sets gives 3, 3 and 4.
            double remainderTubeCount = input.TubeCount % setCount;
            double remainderCircuitCount = input.CircuitCount % setCount;
            // When both counts divide evenly, every set is identical, so only the first is
            // computed.
            bool divisableShare = (remainderTubeCount == 0 && remainderCircuitCount == 0);
          
            for (int i = 0; i < setCount; i++)
            {
                double floor = Math.Floor(Convert.ToDouble(input.TubeCount) / setCount);
                tubeCount[i] = floor;
                // The last remainderTubeCount sets get one more tube. With 3 sets and remainder 1,
                // only index 2 satisfies i + 1 > 2.
                if (i + 1 > setCount - remainderTubeCount)
                    tubeCount[i]++;

                double floor2 = Math.Floor(Convert.ToDouble(input.CircuitCount) / setCount);
                circuitCount[i] = floor2;
                if (i + 1 >setCount-remainderCircuitCount)
                    circuitCount[i]++;
            }
            CoilOutput setOutput = null;
            for (int i = 0; i < setCount; i++)
            {                
                // For i above 0 this is true only when the share is uneven. In the even case,
                // later sets skip computing and reuse the copy of set 0's result.
                if (i == 0 ||  !(i <= 0 || divisableShare))
                {
                    inputCopy.TubeCount = tubeCount[i];
                    // A set with zero tubes or circuits is raised to 1 to avoid dividing by zero
                    // in the flow shares and the coil routines.
                    if (inputCopy.TubeCount == 0) //--If there are no tubes in the circuit, it shouldnt divide by 0
                        inputCopy.TubeCount = 1;

                    inputCopy.CircuitCount = circuitCount[i];
                    if (inputCopy.CircuitCount == 0)
                        inputCopy.CircuitCount = 1;
                    
                    // Air and fluid flows are shared in proportion to tubes. For example, set 3
                    // with 4 of 10 tubes gets 40 % of each flow.
                    inputCopy.AirVolumetricFlowInlet = inputAirFlowVolume * (inputCopy.TubeCount / input.TubeCount);
                    inputCopy.AirMassFlowInlet = input.AirMassFlowInlet * (inputCopy.TubeCount / input.TubeCount);
                    inputCopy.FldVolumetricFlowInlet = input.FldVolumetricFlowInlet * (inputCopy.TubeCount / input.TubeCount);
                    inputCopy.FldMassFlow = input.FldMassFlow * (inputCopy.TubeCount / input.TubeCount);
                    inputCopy.ManifoldSetCount = 1;

                    // Set 0 writes directly into the caller's output, which then becomes the
                    // running total. Later sets use scratch outputs.
                    if (i == 0)
                        setOutput = output;
                    else
                        setOutput = new CoilOutput();

                    
                    // This is the public Compute, so a failure shows up as ErrorNumber on
                    // setOutput whenever Compute returns instead of throwing.
                    Compute(inputCopy,setOutput);
                    // The first failing set stops the loop, and its error is copied to the
                    // caller's output.
                    if (setOutput.ErrorNumber != 0)
                    {
                        output.ErrorNumber = setOutput.ErrorNumber;
                        output.ErrorDescription = setOutput.ErrorDescription;
                        return;
                    }
                    // In the even case, the copy made after set 0 is what each later set adds to
                    // the total. The additions go to output, not to this copy.
                    setOutput = setOutput.Copy();
                }
                // The fan warning is added once, to the combined output, using the same
                // pipe-separated format for both the numbers and the texts.
                if (i == 0 )
                {
                    //add warning missing fan and change mode ..
                    if (addFanWarning)
                    {
                        if (output.WarningNumber != null && output.WarningNumber != "")
                            output.WarningNumber = output.WarningNumber + "|";
                        output.WarningNumber = output.WarningNumber + "10";

                        if (output.WarningDescription != null && output.WarningDescription != "")
                            output.WarningDescription = output.WarningDescription + "|";
                        output.WarningDescription = output.WarningDescription + Language.GetMessage(Language.Message.WarningFanRange, input.LanguageID);
                    }
                }

                // Capacities, flows, circuits, weight, volume and the size fields are summed over
                // all sets.
                if (i > 0)
                {
                    output.Capacity += setOutput.Capacity;
                    output.CapacityLatent += setOutput.CapacityLatent;
                    output.CapacitySensible += setOutput.CapacitySensible;
                    output.CircuitCount += setOutput.CircuitCount;
                    output.AirVolumetricFlowInlet += setOutput.AirVolumetricFlowInlet;
                    output.AirVolumetricFlowOutlet += setOutput.AirVolumetricFlowOutlet;
                    output.AirMassFlowInlet += setOutput.AirMassFlowInlet;
                    output.FldVolumetricFlowInlet += setOutput.FldVolumetricFlowInlet;
                    output.FldMassFlow += setOutput.FldMassFlow;
                    output.Weight += setOutput.Weight;
                    output.TubeInnerVolume += setOutput.TubeInnerVolume;
                    output.Height += setOutput.Height;
                    output.LH += setOutput.LH;
                    output.HR += setOutput.HR;
                    output.ExchangeSurface += setOutput.ExchangeSurface;

                    // -1 marks partload values as absent. If either side is -1, the whole partload
                    // block of the total is set to -1, and it stays -1 for later sets.
                    if (setOutput.PartloadCapacity != -1 && output.PartloadCapacity != -1)
                    {
                        output.PartloadCapacity += setOutput.PartloadCapacity;
                        output.PartloadCapacityLatent += setOutput.PartloadCapacityLatent;
                        output.PartloadCapacitySensible += setOutput.PartloadCapacitySensible;
                        output.PartloadCapacitySpare += setOutput.PartloadCapacitySpare;
                        output.PartloadFldVolumetricFlowInlet += setOutput.PartloadFldVolumetricFlowInlet;
                        output.PartloadFldMassFlow += setOutput.PartloadFldMassFlow;
                        output.PartloadSurfaceTheoretical += setOutput.PartloadSurfaceTheoretical;
                    }
                    else
                    {
                        // The non-additive partload fields are also forced to -1 here, so the
                        // total never mixes real and absent partload values.
                        output.PartloadAirHumidityOutlet = -1;
                        output.PartLoadAirMoistureContentOutlet = -1;
                        output.PartloadCapacity = -1;
                        output.PartloadCapacityLatent = -1;
                        output.PartloadCapacitySensible = -1;
                        output.PartloadCapacitySpare = -1;
                        output.PartloadFldMassFlow = -1;
                        output.PartloadFldTemperatureOutlet = -1;
                        output.PartloadFldVelocityTubeLiquid = -1;
                        output.PartloadFldVolumetricFlowInlet = -1;
                        output.PartloadHeatTransferCoefficientOverall = -1;
                        output.PartloadLogMeanTemperatureDifference = -1;
                        output.PartloadRowCountTheoretical = -1;
                        output.PartloadSurfaceSpare = -1;
                        output.PartloadSurfaceTheoretical = -1;
                    }

                    // The sets are in parallel on the air side, so the total keeps the largest air
                    // pressure drop rather than a sum.
                    if (output.AirPressureDrop < setOutput.AirPressureDrop)
                        output.AirPressureDrop = setOutput.AirPressureDrop;

                    // When a set needs a larger inlet or outlet manifold, its diameters, fluid
                    // pressure drop and fluid velocities replace the total's, so these fields all
                    // come from the same set.
                    if (output.ManifoldDiameterInlet < setOutput.ManifoldDiameterInlet || 
                        output.ManifoldDiameterOutlet < setOutput.ManifoldDiameterOutlet)
                    {
                        output.ManifoldDiameterInlet = setOutput.ManifoldDiameterInlet;
                        output.ManifoldDiameterOutlet = setOutput.ManifoldDiameterOutlet;
                        output.FldPressureDrop = setOutput.FldPressureDrop;
                        output.FldVelocityManifoldInlet = setOutput.FldVelocityManifoldInlet;
                        output.FldVelocityManifoldOutlet = setOutput.FldVelocityManifoldOutlet;
                        output.FldVelocityTubeLiquid = setOutput.FldVelocityTubeLiquid;
                        output.FldVelocityTubeVapor = setOutput.FldVelocityTubeVapor;

                        if (setOutput.PartloadCapacity != -1 && output.PartloadCapacity != -1)
                        {
                            output.PartloadFldPressureDrop = setOutput.PartloadFldPressureDrop;
                        }
                        else
                        {
                            output.PartloadFldPressureDrop = -1;
                        }
                    }
                }             
            }
        }

        // DEBUG: Heater Calculation: auxiliary function used to determine final heating result on normal mode only
        //      With fluid flow, it doesn't have any extra functionality
        private void HeaterFluidFlow(defs.Air air, defs.Fluid fluid, defs.Coil coil)
        {
            //--Determine heat transfer on air side
            double AresA = AirResistance(defs.Condensation.NoCondensation, air, coil);

            //--Determine heat transfer on fluid side
            double Re = CalculateFluidReynoldsNumber(fluid.mf, fluid.i.mu, coil);
            // The fluid-side resistance routine sets isFlowTurbulent through ref. This method does
            // not use the flag afterwards.
            bool isFlowTurbulent = false;
            double AresF = WaterResistance(fluid.mf, Re, fluid, coil, ref isFlowTurbulent);

            //--Determine heat transfer on tube wall
            double UA = CalculateUA(AresA, AresF, coil.tubeResistance);

            //--Calculate efficiency
            double Cmin;
            double Cmax;
            // Picks the smaller and larger of the air and fluid heat-capacity rates. Cmin limits
            // the heat that can be transferred.
            CalculateCMinimum(air.mf, air.i.Cp, fluid.mf, fluid.i.Cp, out Cmin, out Cmax);
            
            // NTU is UA divided by Cmin, and the effectiveness follows from NTU and Cmax.
            double NTU = UA / Cmin;
            double EPS = CalculateEPS(NTU, Cmax);

            //--Calculate power
            coil.Qmax = Cmin * (fluid.i.T_K - air.i.T_K);
            // Qmax is Cmin times the inlet temperature difference. For example, Cmin 2 and fluid
            // 80 against air 20 give Qmax 120; with EPS 0.5, Q is 60. The heat is all sensible,
            // with no latent part.
            coil.Q = EPS * coil.Qmax;
            coil.Qs = coil.Q;
            coil.Ql = 0;
            coil.NTU = NTU;
            coil.Cmin = Cmin;
            coil.Condensation = defs.Condensation.NoCondensation;

            //--Calculate other intresting output variables
            fluid.o.T = fluid.i.T - coil.Q/ (fluid.mf * fluid.i.Cp);
            fluid.Re = Re;

            // Fluid and air enthalpies change by Q per unit of mass flow, in opposite directions.
            fluid.o.H = fluid.i.H - coil.Q/ fluid.mf;

            // The air outlet temperature rises by Q over the air capacity rate. The moisture
            // content is unchanged because no condensation is assumed.
            air.o.T = air.i.T + coil.Q / (air.mf * air.i.Cp);
            air.o.w = air.i.w;
            // The outlet relative humidity and wet-bulb temperature are recomputed from the new
            // temperature, with the same moisture content.
            air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
            air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
            // The air pressure drop is taken from the updated air state.
            air.dP = AirdP(air, coil);
            air.o.H = air.i.H + coil.Q / air.mf;

            // Uses the differences between fluid inlet and air outlet, and between fluid outlet
            // and air inlet. For example, fluid 80→70 and air 20→40 give differences of 40 and 50,
            // so LMTD = −10 / ln 0.8 ≈ 44.8.
            air.LMTD = ((fluid.i.T - air.o.T) - (fluid.o.T - air.i.T)) / Math.Log((fluid.i.T - air.o.T) / (fluid.o.T - air.i.T), Math.E);
            // The overall coefficient is Q divided by the exchange surface times LMTD. It depends
            // on the LMTD computed just above.
            coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD);
	    }
        // END DEBUG

        // Fluid side heat transfer of the cooler at the fluid inlet point
        private void StepByStepFluidSideHeatTransferCoolerInitial(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            //--Fluid properties at the inlet point
            FluidMixtures mixtures = new FluidMixtures();
            FluidMixtures.MixtureDataPoint mixturePoint = new FluidMixtures.MixtureDataPoint();
            // Fluid properties are read at the point with index NrOfIntervals, the fluid inlet
            // point, using the mixture ratio at that temperature.
            double fluidT_K = point[NrOfIntervals].fluid.T_K;
            mixturePoint = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluidT_K);
            double rho = mixturePoint.rho;
            double mu = mixturePoint.Viscosity;
            double Pr = mixturePoint.Pr;
            double Cp = mixturePoint.Cp;
            double k = mixturePoint.K;

            //--Flow in the tubes
            double volumetricFlow = fluid.mf / rho;
            // Cross-section of one tube from its inner diameter.
            double tubeArea = pi * coil.tubeDiameterInternal * coil.tubeDiameterInternal / 4.0;
            // The flow is split evenly over the circuits. For example, 1 kg/s at density 1000 over
            // 10 circuits of 10 mm tube gives about 1.27 m/s.
            double velocity = volumetricFlow / (coil.circuitCount * tubeArea);
            // Continuing the example with viscosity 0.001, Re ≈ 12 700.
            double Re = velocity * coil.tubeDiameterInternal * rho / mu;

            //--Laminar Nusselt number
            double NuLaminar = 0;
            double NuTurbulent = 0;
            // The laminar value combines a constant term and two terms that depend on Re·Pr·D/L,
            // through the cube root of the sum of their cubes.
            double Nu1 = 3.66;
            double Nu2 = 1.615 * Power(Re * Pr * coil.tubeDiameterInternal / coil.length, 1.0 / 3.0);
            double Nu3 = Power(2.0 / (1.0 + 22.0 * Pr), 1.0 / 6.0) * Power(Re * Pr * coil.tubeDiameterInternal / coil.length, 0.5);
            // The 0.7 terms take part in the sum alongside the three named terms.
            NuLaminar = Power(Power(Nu1, 3) + Power(0.7, 3) + Power(Nu2 - 0.7, 3) + Power(Nu3, 3), 1.0 / 3.0);

            //--Turbulent Nusselt number
            double frictionFactor = Power(1.8 * Math.Log10(Re) - 1.5, -2);
            // The friction factor comes from log10 of Re. At Re = 10 000 it is 1/5.7² ≈ 0.031.
            // Below Re = 1000 the (Re − 1000) factor makes this value negative.
            NuTurbulent = (1.0 + Power(coil.tubeDiameterInternal / coil.length, 2.0 / 3.0)) * (frictionFactor / 8.0) * (Re - 1000.0) * Pr / (1.0 + 12.7 * Power(frictionFactor / 8.0, 0.5) * (Power(Pr, 2.0 / 3.0) - 1.0));

            // The larger of the two Nusselt numbers is kept, so a negative turbulent value at low
            // Re leaves the laminar one in use.
            point[NrOfIntervals].fluid.Nu = Math.Max(NuLaminar, NuTurbulent);
            // The result is stored on the last interval, which borders the fluid inlet point.
            interval[NrOfIntervals - 1].hFluid = point[NrOfIntervals].fluid.Nu * k / coil.tubeDiameterInternal;
            // The fluid resistance is scaled by areaRatio. The two following methods compute the
            // same quantity directly from hFluid.
            interval[NrOfIntervals - 1].alfaFluid = coil.areaRatio / interval[NrOfIntervals - 1].hFluid;
        }

        // Overall heat transfer coefficient of the cooler at the first interval
        private void StepByStepOverallHeatTransferCoefficientCoolerInitial(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Coil coil)
        {
            // Pairs the air side of the first interval with the fluid side of the last interval,
            // which the fluid-side method fills.
            double airResistance = 1.0 / interval[0].hAir;
            double tubeResistance = coil.tubeResistanceZeller;
            double fluidResistance = coil.areaRatio / interval[NrOfIntervals - 1].hFluid;
            double foulingInside = coil.areaRatio * coil.foulingFactorInside;
            // Five resistances in series: air, tube wall, fluid, outside fouling, and inside
            // fouling scaled by areaRatio.
            double totalResistance = airResistance + tubeResistance + fluidResistance + coil.foulingFactorOutside + foulingInside;
            // For example, an air resistance of 0.02 plus 0.005 from the other terms gives a total
            // of 0.025 and U = 40.
            interval[0].U = 1.0 / totalResistance;
        }

        // Temperature gradient factor of the cooler at the first interval
        private void CoolingGradientCalculationInitial(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Coil coil)
        {
            double hxEfficiency1 = 0;
            double hxEfficiency2 = 0;
            double hxEfficiency3 = 0;
            double hxEfficiency4 = 0;
            // Of the four efficiencies returned, only the third is used, raised to the fourth
            // power, as the exponent below.
            StepByStepHXEfficiency(coil, out hxEfficiency1, out hxEfficiency2, out hxEfficiency3, out hxEfficiency4);
            // For example, an efficiency of 0.9 gives an exponent of 0.6561.
            double exponent = Power(hxEfficiency3, 4);

            double airResistance = 1.0 / interval[0].hAir;
            double tubeResistance = coil.tubeResistanceZeller;
            double fluidResistance = coil.areaRatio / interval[NrOfIntervals - 1].hFluid;
            double foulingInside = coil.areaRatio * coil.foulingFactorInside;
            double totalResistance = airResistance + tubeResistance + fluidResistance + coil.foulingFactorOutside + foulingInside;

            // The share of the total resistance that is not on the air side. With 0.02 air out of
            // 0.025 total, this is 0.2.
            interval[0].kge = (totalResistance - airResistance) / totalResistance;
            // The share is raised to the exponent. For example, 0.2 to the power 0.6561 ≈ 0.35.
            interval[0].kge = Power(interval[0].kge, exponent);
        }

        // Air and fluid properties at every calculation point of the cooler
        private void StepByStepAirAndFluidPropertiesCoolereps(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            // The loop covers all NrOfIntervals + 1 points, interval ends included, so the point
            // array needs that many entries.
            for (int j = 0; j < NrOfIntervals + 1; j++)
            {
                //--Air properties
                double Pws = AirCalculations.Pws(point[j].air.T_K);
                // Looks up the properties with fluid id 1 at this point's temperature and the
                // coil's atmospheric pressure.
                RefpropInterpolation.Result airProperties = RefpropObject.TemperaturePressure(1, point[j].air.T_K, air.Patmosphere);
                // The density is proportional to pressure over temperature. The moisture content w
                // corrects it through both the numerator and the denominator.
                point[j].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[j].air.T_K * (point[j].air.w + 1.0) / (1.0 + point[j].air.w * 28.96 / 18.02);
                point[j].air.k = airProperties.k;
                point[j].air.mu = airProperties.mu;
                point[j].air.Cp = airProperties.Cp;
                // Prandtl is derived from the looked-up viscosity, heat capacity and conductivity,
                // not read from a table.
                point[j].air.Pr = point[j].air.mu * point[j].air.Cp / point[j].air.k;
                point[j].air.H = AirCalculations.H(point[j].air.T_K, point[j].air.w);

                //--Fluid properties
                FluidMixtures mixtures = new FluidMixtures();
                FluidMixtures.MixtureDataPoint mixturePoint = new FluidMixtures.MixtureDataPoint();
                // Fluid properties come from the mixture table at this point's own temperature, so
                // each point reflects the local fluid state.
                mixturePoint = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[j].fluid.T_K);
                point[j].fluid.rho = mixturePoint.rho;
                point[j].fluid.mu = mixturePoint.Viscosity;
                point[j].fluid.k = mixturePoint.K;
                point[j].fluid.Cp = mixturePoint.Cp;
                point[j].fluid.Pr = mixturePoint.Pr;
            }
        }
    }
}
