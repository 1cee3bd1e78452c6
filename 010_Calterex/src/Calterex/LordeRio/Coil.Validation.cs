/*
 * Checks a CoilInput before a coil calculation and stops at the first rule it breaks by throwing a
 * CalterexException. The exception carries a localized field name, the offending value and unit,
 * and a numeric error code. ValidateInputs works through the input in a fixed order: modes,
 * geometry and materials, manifolds, air side, fans, part load, then the fluid side and the
 * cross-checks between air and fluid temperatures. It uses the selected modes and the coil type to
 * decide which fields apply. Each field test goes through one of two ValidateParameter overloads:
 * an inclusive range with an optional whole-number test, or exact membership in a list. The only
 * change made to the input is the rounding of the manifold diameters when ModeManifold is 1.
 */
using Calterex.LordeRio;
using System;
using System.Data.SqlClient;

namespace Calterex.LordeRio {
    /// <summary>
    /// Main class radiator
    /// </summary>
    public partial class Coil : Coil_Interface {

        /// <summary>
        /// Validation of the inputs; Check for missing inputs, wrong ranges, wrong formats
        /// </summary>
        /// <param name="input"></param>
        private void ValidateInputs(CoilInput input, bool SkipFluidValidation) {

            int LanguageID;

            // A LanguageID of 0 falls back to the default language. The ID only chooses the
            // language of the field name placed in exception messages; it never changes which
            // rules apply.
            LanguageID = input.LanguageID == 0 ? Language.GetDefaultLanguageID() : input.LanguageID;

            //Coil type
            ValidateParameter(input.CoilType, Language.Message.ValidationCoiType, LanguageID, "", false, 1, 5, 1);
            // Coil type must be a whole number from 1 to 5. The fluid flow mode (0 to 4) is
            // range-checked only for heaters and coolers; for other coil types any value passes
            // here, yet later fluid checks still branch on it.
            if (input.CoilType == (int)Coil_types.CT_HEATER || input.CoilType == (int)Coil_types.CT_COOLER) {
                ValidateParameter(input.ModeFluidFlow, Language.Message.ValidationModeFluidFlow, LanguageID, "", false, 0, 4, 2);
            }

            // These mode selectors are whole numbers checked against fixed ranges with error codes
            // 3 to 8. Many later branches pick which fields to test from these modes, so they are
            // checked before anything that depends on them.
            ValidateParameter(input.ModeManifold, Language.Message.ValidationModeManifold, LanguageID, "", false, 0, 2, 4);
            ValidateParameter(input.ModeAtmosphericPressure, Language.Message.ValidationModeAtmosphericPressure, LanguageID, "", false, 0, 2, 5);
            ValidateParameter(input.ModePassOrCircuit, Language.Message.ValidationModePassOrCircuit, LanguageID, "", false, 0, 1, 6);
            ValidateParameter(input.ModeAirFlow, Language.Message.ValidationModeAirFlow, LanguageID, "", false, 0, 3, 7);
            ValidateParameter(input.ModeAirMoistureInlet, Language.Message.ValidationModeAirMoistureInlet, LanguageID, "", false, 0, 1, 8); // Humidity or Wet bulb
            ValidateParameter(input.ModeLoad, Language.Message.ValidationModeLoad, LanguageID, "", false, 0, 3, 3);

            //Geometry
            if (input.GeometryID > 1000) {
                // IDs above 1000 only accept 1056 to 1150, so 1001 to 1055 fail. Otherwise the
                // range is 1 to 100, which rejects 0 and everything from 101 to 1000. Example:
                // 1050 takes this branch and fails with minimum 1056 in the message.
                ValidateParameter(input.GeometryID, Language.Message.ValidationGeometryID, LanguageID, "", false, 1056, 1150, 11);
            } else {
                ValidateParameter(input.GeometryID, Language.Message.ValidationGeometryID, LanguageID, "", false, 1, 100, 11);
            }

            //Tube material
            ValidateParameter(input.TubeMaterialID, Language.Message.ValidationTubeMeterial, LanguageID, "", new Double[] { 1, 2, 5, 6, 7, (int)Tube_materials.TM_ALUMINIUM_3003 }, 12);
            // Aluminium 3003 passes the material list above but is then limited to geometries 11
            // to 16, so a geometry such as 1056 fails here. This throws directly with error code
            // 12, the same code the material list uses, instead of going through
            // ValidateParameter.
            if (input.TubeMaterialID == (int)Tube_materials.TM_ALUMINIUM_3003 && (input.GeometryID < 11 || input.GeometryID > 16)) { throw new CalterexException(Language.Message.K65onlyWith5_16, 12); }
            //Tube thickness
            ValidateParameter(input.TubeThickness, Language.Message.ValidationTubeThickness, LanguageID, "", new Double[] { 0, 0.25, 0.26, 0.28, 0.3, 0.32, 0.35, 0.38, 0.4, 0.45, 0.5, 0.55, 0.56, 0.635, 0.64, 0.68, 0.7, 0.8, 0.85, 0.9, 1, 1.5, 2 }, 14);


            //Fin material
            ValidateParameter(input.FinMaterialID, Language.Message.ValidationFinMaterial, LanguageID, "", new double[] { 1, 2, 3, 4, 6, 7, 10, 12 }, 13);

            // Fin thickness may be fractional and both bounds are inclusive, so 0 mm passes.
            ValidateParameter(input.FinThickness, Language.Message.ValidationFinThickness, LanguageID, "mm", true, 0, 1, 16);
            // Fin spacing must equal a listed value exactly, because the list overload compares
            // doubles with ==. A value that differs from a listed one only in its last binary
            // digits, as a unit conversion can produce, fails.
            ValidateParameter(input.FinDistance, Language.Message.ValidationFinDistance, LanguageID, "mm", new double[] { 1.2, 1.6, 1.7, 1.8, 1.9, 1.95, 2, 2.05, 2.08, 2.1, 2.2, 2.25, 2.3, 2.35, 2.4, 2.45, 2.5, 2.55, 2.6, 2.65, 2.7, 2.75, 2.8, 2.9, 3, 3.1, 3.2, 3.3, 3.4, 3.5, 3.6, 3.8, 4, 4.2, 4.4, 4.5, 5, 5.5, 6, 7, 8, 9, 10, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22 }, 21);
            // Finned length may be fractional, from 10 to 100000 mm.
            ValidateParameter(input.Length, Language.Message.ValidationFinnedLength, LanguageID, "mm", true, 10, 100000, 15);

            //Tube count
            ValidateParameter(input.TubeCount, Language.Message.ValidationNumberOfTubes, LanguageID, "", false, 1, 200, 17);

            //Row count
            ValidateParameter(input.RowCount, Language.Message.ValidationNumberOfRows, LanguageID, "", false, 1, 50, 18);


            //Circuits
            if (input.ModePassOrCircuit == (int)Mode_in_or_out_Circuits.MPC_CIRCUIT) {
                // Only the count that matches the pass-or-circuit mode is checked, so the other
                // count may hold any value.
                ValidateParameter(input.CircuitCount, Language.Message.ValidationNumberOfCircuits, LanguageID, "", false, 1, 1000, 19);
            }
            if (input.ModePassOrCircuit == (int)Mode_in_or_out_Circuits.MPC_PASS) {
                ValidateParameter(input.PassCount, Language.Message.ValidationNumberOfPasses, LanguageID, "", false, 1, 100, 20);
            }


            //Manifold sets
            if (input.CoilType == (int)Coil_types.CT_EVAPORATOR) {
                // Evaporators may also have 6 manifold sets; a count of 5 is rejected for every
                // coil type.
                ValidateParameter(input.ManifoldSetCount, Language.Message.ValidationManifoldSetCount, LanguageID, "", new double[] { 0, 1, 2, 3, 4, 6 }, 55);
            } else {
                ValidateParameter(input.ManifoldSetCount, Language.Message.ValidationManifoldSetCount, LanguageID, "", new double[] { 0, 1, 2, 3, 4 }, 55);
            }

            //Manifold connection pipes
            if (input.ManifoldConnectionPipeCount > 1 && input.CoilType > (int)Coil_types.CT_COOLER) {
                // This branch runs only when the count is above 1 and the coil type's enum value
                // is above CT_COOLER. It then always fails, because only 0 and 1 are listed, so
                // such coils are limited to 0 or 1 pipes. Counts of 0 or 1 fall through to the
                // wider list. Example: a count of 2 on such a coil reports error 56.
                ValidateParameter(input.ManifoldConnectionPipeCount, Language.Message.ValidationManifoldConnectionPipeCount, LanguageID, "", new double[] { 0, 1 }, 56);
            } else {
                ValidateParameter(input.ManifoldConnectionPipeCount, Language.Message.ValidationManifoldConnectionPipeCount, LanguageID, "", new double[] { 0, 1, 2, 3, 4 }, 56);
            }

            //plate material
            ValidateParameter(input.ManifoldMaterialID, Language.Message.ValidationManifoldMaterial, LanguageID, "", new double[] { 0, 2, 5, 6 }, 37);

            // Evaporators and condensers have their manifold material checked a second time. For
            // an evaporator whose fluid ID is 7, material 5 is also excluded, and the error uses
            // the rr404A message instead of the generic one.
            if (input.CoilType == (int)Coil_types.CT_EVAPORATOR || input.CoilType == (int)Coil_types.CT_CONDENSER) {
                if (input.CoilType == (int)Coil_types.CT_EVAPORATOR && input.FldID == 7) {
                    ValidateParameter(input.ManifoldMaterialID, Language.Message.rr404A, LanguageID, "", new double[] { 0, 2, 6 }, 37);
                } else {
                    ValidateParameter(input.ManifoldMaterialID, Language.Message.ValidationManifoldMaterial, LanguageID, "", new double[] { 0, 2, 5, 6 }, 37);
                }
            }
            //inlet manifold diameter
            //outlet manifold diameter

            if (input.ModeManifold == 1) {
                // The diameters are rounded to 5 decimals and written back to the input before the
                // exact-match lists run. This turns a tiny floating error such as 15.880000000001
                // into 15.88, which then matches.
                input.ManifoldInletDiameter = Math.Round(input.ManifoldInletDiameter, 5);
                input.ManifoldOutletDiameter = Math.Round(input.ManifoldOutletDiameter, 5);
                // Each manifold material has its own list of standard diameters, with inch sizes
                // in the trailing comments. Any material other than galvanized steel and copper
                // uses the last list.
                if (input.ManifoldMaterialID == (int)Manifold_materials.MM_STEEL_GALVANIZED) {
                    // For evaporators the inlet diameter is skipped in this branch and in the last
                    // one, and only the outlet is checked. The copper branch checks both diameters
                    // for every coil type.
                    if (input.CoilType != (int)Coil_types.CT_EVAPORATOR)
                        ValidateParameter(input.ManifoldInletDiameter, Language.Message.ValidationInletManifoldDiameter, LanguageID, "mm", new double[] { 12.7, 15.88, 19, 22, 28, 35, 42, 54, 66, 80, 92, 105, 133 }, 9); //1/2" .. 5"
                    ValidateParameter(input.ManifoldOutletDiameter, Language.Message.ValidationOutletManifoldDiameter, LanguageID, "mm", new double[] { 12.7, 15.88, 19, 22, 28, 35, 42, 54, 66, 80, 92, 105, 133 }, 10); //1/2" .. 5"
                } else if (input.ManifoldMaterialID == (int)Manifold_materials.MM_COPPER) {
                    ValidateParameter(input.ManifoldInletDiameter, Language.Message.ValidationInletManifoldDiameter, LanguageID, "mm", new double[] { 21.3, 26.9, 33.2, 42.2, 48.3, 60.3, 76.1, 89.9, 114.3, 139.7 }, 9); //3/4" .. 5"
                    ValidateParameter(input.ManifoldOutletDiameter, Language.Message.ValidationOutletManifoldDiameter, LanguageID, "mm", new double[] { 21.3, 26.9, 33.2, 42.2, 48.3, 60.3, 76.1, 89.9, 114.3, 139.7 }, 10); //3/4" .. 5"
                }
                else {
                    if (input.CoilType != (int)Coil_types.CT_EVAPORATOR)
                        ValidateParameter(input.ManifoldInletDiameter, Language.Message.ValidationInletManifoldDiameter, LanguageID, "mm", new double[] { 21.3, 26.9, 33.7, 42.4, 48.3, 60.3, 76.1, 88.9 }, 9); //3/4" .. 3"
                    ValidateParameter(input.ManifoldOutletDiameter, Language.Message.ValidationOutletManifoldDiameter, LanguageID, "mm", new double[] { 21.3, 26.9, 33.7, 42.4, 48.3, 60.3, 76.1, 88.9 }, 10); //3/4" .. 3"
                }
            }

            // Only the field named by the atmospheric pressure mode is checked and the other two
            // may hold anything. A mode equal to none of the three constants leaves all three
            // unchecked.
            if (input.ModeAtmosphericPressure == (int)Mode_atmopheric_pressure.MAP_KPA) {
                // Pressure is taken in pascals, so 50000 to 150000 corresponds to 50 to 150 kPa.
                ValidateParameter(input.AirAtmosphericPressure, Language.Message.ValidationAtmosphericPressure, LanguageID, "Pa", true, 50000, 150000, 22);//reasonable atmospheric pressures
            }
            if (input.ModeAtmosphericPressure == (int)Mode_atmopheric_pressure.MAP_DENSITY) {
                ValidateParameter(input.AirDensityInlet, Language.Message.ValidationDensity, LanguageID, "kg/m³", true, 0, 10, 23);
            }
            if (input.ModeAtmosphericPressure == (int)Mode_atmopheric_pressure.MAP_ALTITUDE) {
                // Altitude starts at 0, so negative altitudes are rejected.
                ValidateParameter(input.AirAltitude, Language.Message.ValidationAltitude, LanguageID, "m", true, 0, 10000, 24);
            }
            // As with pressure, only the field named by the air flow mode is checked. Each flow
            // has a lower bound of 0.1, so zero air flow is rejected.
            if (input.ModeAirFlow == (int)Mode_air_flow.MAF_VOLUME_FLOW) {
                ValidateParameter(input.AirVolumetricFlowInlet, Language.Message.ValidationAirVolumetricFlow, LanguageID, "m³/h", true, 0.1, 1000000, 25);
            }
            if (input.ModeAirFlow == (int)Mode_air_flow.MAF_VELOCITY) {
                ValidateParameter(input.AirVelocity, Language.Message.ValidationAirVelocity, LanguageID, "m/s", true, 0.1, 10, 26);
            }
            if (input.ModeAirFlow == (int)Mode_air_flow.MAF_MASS_FLOW) {
                ValidateParameter(input.AirMassFlowInlet, Language.Message.ValidationAirMassFlow, LanguageID, "kg/h", true, 0.1, 1000000, 27);
            }

            // The air inlet temperature is always checked. Later checks use it as a bound for the
            // wet bulb and part-load limits.
            ValidateParameter(input.AirTemperatureInlet, Language.Message.ValidationAirInletTemperature, LanguageID, "°C", true, -99, 200, 28);

            if (input.ModeAirMoistureInlet == (int)Mode_moist_air.MMA_RELATIVE_HUMIDITY) {
                ValidateParameter(input.AirHumidityInlet, Language.Message.ValidationRelativeHumidity, LanguageID, "%", true, 0, 100, 29);//reasonable realative humidity
            }
            if (input.ModeAirMoistureInlet == (int)Mode_moist_air.MMA_WETBULB_TEMPERATURE) {
                // The wet bulb's upper bound is the dry-bulb inlet temperature validated just
                // above. With air at 25 °C, a wet bulb of 26 °C raises the maximum error quoting
                // 25.
                ValidateParameter(input.AirTemperatureWetbulbInlet, Language.Message.ValidationWetbulbInletTemperature, LanguageID, "°C", true, -99, input.AirTemperatureInlet, 30);
            }

            // Shares error code 23 with the air density check above.
            ValidateParameter(input.ModeCalculateAirPressureDropDry, Language.Message.ValidationModeCalculateAirPressureDropDry, LanguageID, "", false, 0, 4, 23);


            //Fans
            if (input.FanCount != 0) {
                // A FanCount of 0 skips all fan data. Otherwise the count, the four factors FanA
                // to FanD (all code 48, range ±100000), the flow limits and the loss ratio are
                // checked.
                ValidateParameter(input.FanCount, Language.Message.ValidationNumberOfFans, LanguageID, "", true, 1, 50, 47);
                ValidateParameter(input.FanA, Language.Message.ValidationFanFirstPolyFactorForPressure, LanguageID, "", true, -100000, 100000, 48);
                ValidateParameter(input.FanB, Language.Message.ValidationFanSecondPolyFactorForPressure, LanguageID, "", true, -100000, 100000, 48);
                ValidateParameter(input.FanC, Language.Message.ValidationFanThirdPolyFactorForPressure, LanguageID, "", true, -100000, 100000, 48);
                ValidateParameter(input.FanD, Language.Message.ValidationFanFourthPolyFactorForPressure, LanguageID, "", true, -100000, 100000, 48);
                ValidateParameter(input.FanVolumetricFlowMin, Language.Message.ValidationFanMinimalVolumetricFlow, LanguageID, "", true, 0, 1000000, 49);
                // The maximum flow's lower bound is the minimum flow, so equal values pass.
                // Example: min 500 and max 400 fails, quoting the minimum 500.
                ValidateParameter(input.FanVolumetricFlowMax, Language.Message.ValidationFanMaximalVolumetricFlow, LanguageID, "", true, input.FanVolumetricFlowMin, 1000000, 50);
                // A zero loss ratio is rejected only when fans are present. It throws directly
                // with code 48.
                if (input.FanLossRatio == 0) {
                    throw new CalterexException(Language.Message.FanLossRatioNotZero, 48);
                }
            }

            //Partload airflow outlet temperature
            if (input.ModeLoad == (int)Mode_load.ML_PART_LOAD) {

                // The part-load outlet air temperature must lie at least 0.1 K inside the span
                // between the air inlet and the fluid temperature, on the side the coil moves the
                // air. Example (heater): air 20 °C and fluid inlet 80 °C allow 20.1 to 79.9. Air
                // 20 and fluid 20 give 20.1 to 19.9, so every value fails. The fluid values used
                // here are validated only later, and not at all when the fluid block is skipped.
                // Heaters and coolers in flow modes 3 and 4 get no part-load check.
                if (input.CoilType == (int)Coil_types.CT_HEATER && (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)) {
                    ValidateParameter(input.PartloadAirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature, LanguageID, "", true, input.AirTemperatureInlet + 0.1, input.FldTemperatureInlet - 0.1, 52);
                } else if (input.CoilType == (int)Coil_types.CT_COOLER && (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)) {
                    ValidateParameter(input.PartloadAirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature, LanguageID, "", true, input.FldTemperatureInlet + 0.1, input.AirTemperatureInlet - 0.1, 52);
                } else if (input.CoilType == (int)Coil_types.CT_EVAPORATOR) {
                    // For evaporators the lower bound is evaporation plus superheat plus 0.1.
                    // Example: evaporation 5 °C, superheat 5 K and air at 27 °C allow 10.1 to
                    // 26.9. For condensers the upper bound is condensation plus superheat minus
                    // 0.1.
                    ValidateParameter(input.PartloadAirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature, LanguageID, "", true, input.FldTemperatureEvaporation + input.FldTemperatureSuperHeating + 0.1, input.AirTemperatureInlet - 0.1, 52);
                } else if (input.CoilType == (int)Coil_types.CT_CONDENSER) {
                    ValidateParameter(input.PartloadAirTemperatureOutlet, Language.Message.ValidationPartloadAirOutletTemperature, LanguageID, "", true, input.AirTemperatureInlet + 0.1, input.FldTemperatureCondensation + input.FldTemperatureSuperHeating - 0.1, 52);
                }
            }


            // When SkipFluidValidation is true, everything below is bypassed, including the
            // cross-checks between air and fluid temperatures.
            if(!SkipFluidValidation)
            {
                //fluid
                if (input.CoilType == (int)Coil_types.CT_HEATER || input.CoilType == (int)Coil_types.CT_COOLER) {
                    // Heaters and coolers take the listed fluid IDs, evaporators and condensers
                    // take any whole ID from 6 to 66, and pump coils take only 0. A coil type that
                    // matches none of these leaves the fluid ID unchecked.
                    ValidateParameter(input.FldID, Language.Message.ValidationFldID, LanguageID, "", new double[] { 0, 1, 2, 3, 4, 5, 59, 61, 62, 63 }, 31);
                } else if (input.CoilType == (int)Coil_types.CT_EVAPORATOR || input.CoilType == (int)Coil_types.CT_CONDENSER) {
                    ValidateParameter(input.FldID, Language.Message.ValidationFldID, LanguageID, "", false, 6, 66, 31);
                } else if (input.CoilType == (int)Coil_types.CT_PUMP) {
                    ValidateParameter(input.FldID, Language.Message.ValidationFldID, LanguageID, "", false, 0, 0, 31);
                }


                // Which mixture ratios are allowed depends on the fluid ID. IDs 1, 2 and 61 use
                // ranges, IDs 3 and 4 use fixed lists, ID 59 accepts only 61 and ID 62 only 0. Any
                // other ID, including 0 and 5, leaves the ratio unchecked.
                if (input.FldID == 1) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 5, 90, 32);
                }
                if (input.FldID == 2) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 5, 60, 32);
                }
                if (input.FldID == 3) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", new double[] { 20, 30, 40, 45, 50 }, 32);
                }
                if (input.FldID == 4) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", new double[] { 19, 24, 29, 34, 37, 40, 43, 45, 47, 50 }, 32);
                }
                if (input.FldID == 59) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", new double[] { 61 }, 32);
                }    
                if (input.FldID == 61) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", true, 0, 100, 32);
                }
                if (input.FldID == 62) {
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, LanguageID, "%", new double[] { 0 }, 32);
                }

                // Fluid temperature limits depend on the fluid ID and the flow mode. Modes 0 and 1
                // check the inlet temperature and modes 2 to 4 check the outlet temperature. For
                // fluid 0 the inlet may reach 230 °C but the outlet only 200 °C.
                if (input.FldID == 0) {
                    //Water                
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1) {
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 1, 230, 33);
                    }
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 1, 200, 34);
                    }
                } else if (input.FldID == 1 || input.FldID == 2) {
                    //Glycol 50% 20%
                    ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -35, 125, 33);
                    // For fluids 1 and 2 the inlet is checked in every mode, and the outlet is
                    // added for modes 2 to 4.
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -35, 125, 34);
                    }
                } else if (input.FldID == 3) {
                    //Ethylene glycol
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1) {
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -50, 50, 33);
                    }
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -50, 50, 34);
                    }
                } else if (input.FldID == 4) {
                    //Acqua Diol 56%
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1) {
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -40, 40, 33);
                    }
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -40, 40, 34);
                    }
                } else if (input.FldID == 5) {
                    //Acqua leggermente glycolata
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1) {
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 0, 125, 33);
                    }
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 0, 125, 34);
                    }
                }
                else if (input.FldID == 59) {
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1) {
                        // Fluid 59 is limited to 30 to 90 °C on whichever side the mode selects.
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, 30, 90, 33);
                    }
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, 30, 90, 34);
                    }
                }
                else if (input.FldID == 61) {
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1) {
                        
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, LanguageID, "°C", true, -80, 140, 33);
                    }
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, LanguageID, "°C", true, -80, 140, 34);
                    }
                }
                // Modes 1 and 4 require a volumetric flow. Modes 0 and 3 require a mass flow, but
                // only for heaters and coolers. Mode 2 checks neither flow.
                if (input.ModeFluidFlow == 1 || input.ModeFluidFlow == 4) {
                    ValidateParameter(input.FldVolumetricFlowInlet, Language.Message.ValidationFluidVolumetricFlow, LanguageID, "m³/h", true, 0.01, 999, 35);
                }
                else if ((input.ModeFluidFlow == 0 || input.ModeFluidFlow == 3) && (input.CoilType == (int)Coil_types.CT_HEATER || input.CoilType == (int)Coil_types.CT_COOLER)) {
                    ValidateParameter(input.FldMassFlow, Language.Message.ValidationFluidMassFlow, LanguageID, "kg/h", true, 10, 999999, 36);
                }

                if (input.CoilType == (int)Coil_types.CT_CONDENSER) {
                    if(input.FldID == 6)
                    {
                        // Fluid 6 caps the condensation temperature at 30.9 °C; every other fluid
                        // ID uses -100 to 250 °C.
                        ValidateParameter(input.FldTemperatureCondensation, Language.Message.ValidationCondensationTemperature, LanguageID, "°C", true, -50, 30.9, 43);
                    }
                    else
                    {
                        ValidateParameter(input.FldTemperatureCondensation, Language.Message.ValidationCondensationTemperature, LanguageID, "°C", true, -100, 250, 43);
                    }
                    ValidateParameter(input.FldTemperatureSuperHeating, Language.Message.ValidationSuperHeatingTemperature, LanguageID, "K", true, 0.1, 200, 44);
                    // Subcooling is limited to 0.1 to 5 K, while superheat may go up to 200 K.
                    ValidateParameter(input.FldTemperatureSubCooling, Language.Message.ValidationSubCoolingTemperature, LanguageID, "K", true, 0.1, 5, 45);
                }
                if (input.CoilType == (int)Coil_types.CT_EVAPORATOR) {
                    ValidateParameter(input.FldTemperatureSuperHeating, Language.Message.ValidationSuperHeatingTemperature, LanguageID, "K", true, 0.1, 200, 44);
                }

                //check temperature ranges
                if (input.CoilType == (int)Coil_types.CT_HEATER) {
                    // Heaters need air colder than the fluid, with every comparison strict, so
                    // equal temperatures fail. Outside modes 3 and 4 the air inlet must be below
                    // the fluid inlet. Mode 2 also needs the air below the fluid outlet and the
                    // fluid inlet above the outlet. Example: air 20, fluid in 70, out 50 passes,
                    // but fluid out 75 fails with code 1003.
                    if (input.AirTemperatureInlet >= input.FldTemperatureInlet && (input.ModeFluidFlow != 3 && input.ModeFluidFlow != 4))
                        throw new CalterexException(Language.Message.AirInletHigherThanFluidInlet, 1001);
                    if (input.ModeFluidFlow == 2) {
                        if (input.AirTemperatureInlet >= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.AirInletHigherThanFluidOutlet, 1002);
                        if (input.FldTemperatureInlet <= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.FluidInletLowerThanOutlet, 1003);
                    }
                    if (input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        if (input.AirTemperatureInlet >= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.AirInletHigherThanFluidOutlet, 1002);
                    }
                } else if (input.CoilType == (int)Coil_types.CT_COOLER) {
                    // Coolers mirror the heater rules with codes 1004 to 1006. Example in mode 2:
                    // air 26, fluid in 7, out 12 passes, but fluid out 5 fails with 1006 because 7
                    // >= 5.
                    if (input.AirTemperatureInlet <= input.FldTemperatureInlet && (input.ModeFluidFlow != 3 && input.ModeFluidFlow != 4))
                        throw new CalterexException(Language.Message.AirInletLowerThanFluidInlet, 1004);
                    if (input.ModeFluidFlow == 2) {
                        if (input.AirTemperatureInlet <= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.AirInletLowerThanFluidOutlet, 1005);
                        if (input.FldTemperatureInlet >= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.FluidInletHigherThanOutlet, 1006);
                    }
                    if (input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4) {
                        if (input.AirTemperatureInlet <= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.AirInletLowerThanFluidOutlet, 1005);
                    }
                } else if (input.CoilType == (int)Coil_types.CT_EVAPORATOR) {
                    // Evaporation plus superheat must stay strictly below the air inlet. Example:
                    // evaporation 5 °C with superheat 5 K fails for air at 10 °C, since 10 >= 10.
                    if (input.FldTemperatureEvaporation + input.FldTemperatureSuperHeating >= input.AirTemperatureInlet)
                        throw new CalterexException(Language.Message.ValidationEvaporatorSuperHeatAirInlet, 1005);
                } else if (input.CoilType == (int)Coil_types.CT_CONDENSER) {
                    // Condensation minus subcooling must stay strictly above the air inlet.
                    // Example: condensation 45 °C, subcooling 3 K and air at 35 °C give 42 > 35,
                    // which passes.
                    if (input.FldTemperatureCondensation - input.FldTemperatureSubCooling <= input.AirTemperatureInlet)
                        throw new CalterexException(Language.Message.ValidationCondenserSubCoolingAirInlet, 1005);
                }
            }
        }

        /// <summary>
        /// Checks in order that the value is whole when isDecimal is false, then that it is at
        /// least minValue, then at most maxValue. Both bounds are inclusive and the first failure
        /// throws. The exception gets the localized field name, the bound that was crossed, the
        /// value with its unit, and ErrorNumber. Example: 2.5 with isDecimal false fails the
        /// whole-number test before any range test. If minValue exceeds maxValue, every value fails
        /// one bound or the other.
        /// </summary>
        private void ValidateParameter(double value, Language.Message message, int LanguageID, string varUnit, bool isDecimal, double minValue, double maxValue, int ErrorNumber) {

            // value % 1 keeps the sign of value, so -1.5 gives -0.5 and fails, while -3 gives zero
            // and passes on to the range tests.
            if (isDecimal == false && value % 1 != 0) {
                throw new CalterexException(Language.Message.ValidationTypeInteger, new System.Collections.Generic.List<string>() { Language.GetMessage(message, LanguageID), value.ToString(), varUnit }, ErrorNumber);
            }

            if (value < minValue) {
                throw new CalterexException(Language.Message.ValidationRange, new System.Collections.Generic.List<string>() { Language.GetMessage(message, LanguageID), minValue.ToString(), varUnit, value.ToString(), varUnit }, ErrorNumber);
            }
            if (value > maxValue) {
                throw new CalterexException(Language.Message.ValidationRangeMax, new System.Collections.Generic.List<string>() { Language.GetMessage(message, LanguageID), maxValue.ToString(), varUnit, value.ToString(), varUnit }, ErrorNumber);
            }
        }
        /// <summary>
        /// Accepts the value only if it equals a list entry exactly under ==, with no tolerance, so
        /// computed values may need rounding first, as the manifold diameters get. An empty list
        /// rejects every value. The error lists the field name, value and unit but not the allowed
        /// values.
        /// </summary>
        private void ValidateParameter(double value, Language.Message message, int LanguageID, string varUnit, double[] possibleValues, int ErrorNumber) {
            bool found = false;
            for (int i = 0; i < possibleValues.Length; i++) {
                if (possibleValues[i] == value) {
                    found = true;
                    break;
                }
            }

            if (found == false) {
                throw new CalterexException(Language.Message.ValidationListOfValues, new System.Collections.Generic.List<string>() { Language.GetMessage(message, LanguageID), value.ToString(), varUnit }, ErrorNumber);
            }
        }
    }

}
