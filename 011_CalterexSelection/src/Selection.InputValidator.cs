/*
 * Checks a SelectionInput before selection runs and rejects values that are out of bounds or that
 * contradict each other. It first settles the coil type, either taken from the input or found by
 * DetectCoilType, and that type then decides which mode fields, fluid IDs and temperature rules
 * apply. Each mode field is bounded, and then only the quantity that the mode selects is checked,
 * so a field the chosen mode does not use is never examined. Fluid checks follow a fixed order:
 * fluid ID, mixture ratio, inlet and outlet temperatures with bounds per fluid, flow, the ordering
 * of air against fluid temperatures, and last the refrigerant temperatures for coil type 4.
 * Explicit rule breaks end the call with a CalterexException carrying a numeric code, and bounded
 * values go to ValidateParameter with a message key, unit text, flag, bounds and code.
 */
using Calterex.Price;

namespace Calterex.Selection
{
    public static partial class Selection
    {
        private static partial class SelectionInputValidator
        {
            /// <summary>
            /// The single entry point of this nested validator. It only reads from input and
            /// assigns nothing back to it, so a coil type found by detection stays in the local
            /// id_coil_type and is used only inside this method.
            /// </summary>
            public static void Validate(SelectionInput input)
            {
                // The language ID is read once and then passed to every ValidateParameter call,
                // next to the message key, unit text and code.
                int id_language;
                id_language = input.LanguageID;



                //---------------Provjera da li su ispravne vrijednosti svih opcija-----------------------------

                //Find out coil type

                int id_coil_type;

                // A CoilTypeID of zero or below means the caller left the type open, so it is
                // detected from the other input fields. Any positive value is taken as given, and
                // it is only bounds-checked further down.
                if (input.CoilTypeID <= 0)
                {
                    // The detected type replaces the missing one for every type-dependent branch
                    // that follows, from the fluid flow mode check down to the coil type 4
                    // refrigerant checks.
                    id_coil_type = DetectCoilType(input, true);

                    // A detection result of zero or less gives the type-dependent checks nothing
                    // to work with, so validation stops here with code 1000 rather than going on
                    // with an unknown type.
                    if (id_coil_type <= 0)
                    {
                        throw new CalterexException(Language.Message.UnexpectedCoilTypeNotDetected, 1000);
                    }
                }
                else
                {
                    // A caller-supplied type is not compared with what detection would return; it
                    // only has to pass the bounds check that follows.
                    id_coil_type = input.CoilTypeID;
                }

                // A given type and a detected type are both held to the bounds 1 and 5 with code
                // 1, so a detection result of 6, for example, is still caught here.
                ValidateParameter(id_coil_type, Language.Message.ValidationCoiType, id_language, "",false, 1, 5, 1);

                // The fluid flow mode is bounded to 0 to 4 only for coil types 1 and 2. For the
                // other types it gets no bounds check here, although later branches still read it.
                if (id_coil_type == 1 || id_coil_type == 2)
                    ValidateParameter(input.ModeFluidFlow, Language.Message.ValidationModeFluidFlow, id_language, "", false, 0, 4, 2);

                // The atmospheric pressure mode, 0 to 2, picks which single value among pressure,
                // altitude and density is checked further down. The three branches below test this
                // same field, so at most one of them runs.
                ValidateParameter(input.ModeAtmosphericPressure, Language.Message.ValidationModeAtmosphericPressure, id_language, "", false, 0, 2, 5);
                // The air flow mode may be 0 to 3, but only modes 0, 1 and 2 have a matching value
                // check below. In mode 3 no air flow field is examined in this method.
                ValidateParameter(input.ModeAirFlow, Language.Message.ValidationModeAirFlow, id_language, "",  false, 0, 3, 7);
                // Moisture mode 0 or 1 chooses between relative humidity and wet-bulb temperature
                // as the measure of inlet air moisture.
                ValidateParameter(input.ModeAirMoistureInlet, Language.Message.ValidationModeAirMoistureInlet, id_language, "", false, 0, 1, 8);
                // ModeLoad is only bounded to 0 to 3 here, and nothing else in this method depends
                // on its value.
                ValidateParameter(input.ModeLoad, Language.Message.ValidationModeLoad, id_language, "", false, 0, 3, 3);
                // Decimal-pass selection is refused for coil types 3, 4 and 5 with code 46,
                // whatever its nonzero value. For types 1 and 2 any value gets through this test.
                // The resolved id_coil_type is used, so a detected type counts the same as a given
                // one.
                if (input.ModeSelectCoilWithDecimalPass != 0 && (id_coil_type == 3 || id_coil_type == 4 || id_coil_type == 5))
                    throw new CalterexException(Language.Message.SelectCoilWithDecimalPassIsNotSuitableForEvapCond, 46);

                // Mode 0 supplies the pressure itself, bounded 50000 to 150000 Pa; a typical
                // sea-level value of 101325 Pa lies inside.
                if (input.ModeAtmosphericPressure == 0)
                    ValidateParameter(input.AirAtmosphericPressure, Language.Message.ValidationAtmosphericPressure, id_language, "Pa",  true, 50000, 150000, 22);

                // Mode 2 supplies the inlet air density in place of a pressure, bounded 0 to 10
                // kg/m³.
                if (input.ModeAtmosphericPressure == 2)
                    ValidateParameter(input.AirDensityInlet, Language.Message.ValidationDensity, id_language, "kg/m³", true, 0, 10, 23);

                // Mode 1 supplies an altitude from 0 to 10000 m, so negative altitudes fall
                // outside these bounds.
                if (input.ModeAtmosphericPressure == 1)
                    ValidateParameter(input.AirAltitude, Language.Message.ValidationAltitude, id_language, "m", true, 0, 10000, 24);


                // Air flow mode 0 takes a volumetric inlet flow, bounded 0.1 to 1000000 m³/h.
                if (input.ModeAirFlow == 0)
                    ValidateParameter(input.AirVolumetricFlowInlet, Language.Message.ValidationAirVolumetricFlow, id_language, "m³/h", true, 0.1, 1000000, 25);

                // Mode 1 takes an air velocity instead, bounded 0.1 to 10 m/s; 2.5 m/s lies inside
                // and 12 m/s does not.
                if (input.ModeAirFlow == 1)
                    ValidateParameter(input.AirVelocity, Language.Message.ValidationAirVelocity, id_language, "m/s", true, 0.1, 10, 26);

                // Mode 2 takes a mass flow, with the same numeric bounds as the volumetric case
                // but in kg/h.
                if (input.ModeAirFlow == 2)
                    ValidateParameter(input.AirMassFlowInlet, Language.Message.ValidationAirMassFlow, id_language, "kg/h", true, 0.1, 1000000, 27);

                // The air inlet temperature is checked unconditionally, from -99 to 200 °C. This
                // check has to come before the wet-bulb check, because its value becomes that
                // check's upper bound.
                ValidateParameter(input.AirTemperatureInlet, Language.Message.ValidationAirInletTemperature, id_language, "°C", true, -99, 200, 28);

                // Moisture mode 0 uses relative humidity in percent, from 0 to 100.
                if (input.ModeAirMoistureInlet == 0)
                    ValidateParameter(input.AirHumidityInlet, Language.Message.ValidationRelativeHumidity, id_language, "%", true, 0, 100, 29);

                // In moisture mode 1 the upper bound is the air inlet temperature itself. With a
                // 25 °C dry bulb, a wet bulb of 18 °C lies inside and 27 °C is above the bound;
                // the lower bound stays at -99 °C.
                if (input.ModeAirMoistureInlet == 1)
                    ValidateParameter(input.AirTemperatureWetbulbInlet, Language.Message.ValidationWetbulbInletTemperature, id_language, "°C", true, -99, input.AirTemperatureInlet, 30);

                // The dry pressure-drop calculation mode is bounded 0 to 4 for every coil type,
                // whatever mode was chosen above.
                ValidateParameter(input.ModeCalculateAirPressureDropDry, Language.Message.ValidationModeCalculateAirPressureDropDry, id_language, "", false, 0, 4, 23);

                // Fluid ID rules depend on coil type. Types 1, 2 and 7 use the explicit list
                // below, types 3 and 4 the bounds 6 to 60, and type 5 bounds that are both 0. Any
                // other type skips the fluid ID check.
                if (id_coil_type == 1 || id_coil_type == 2 || id_coil_type == 7)
                {
                    // This overload takes an array of allowed values in place of two bounds, so
                    // gaps matter: 3 and 85, for instance, are absent even though their neighbours
                    // are listed. A new ID needs a place in this list, and without its own branch
                    // in the temperature chain below it gets no temperature check.
                    ValidateParameter(input.FldID, Language.Message.ValidationFldID,
                              id_language,"",
                              new double[] { 0, 1, 2, 4, 59, 60, 61, 62, 63, 
                              70, 71, 72, 73, 74, 75, 76, 77, 78, 79,80,81,82,83,84, 
                              86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99, 100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 
                              115, 116, 117, 118, 119, 120, 121, 122, 123, 124, 125, 126, 127, 128, 129, 130, 131, 132, 133, 134, 135, 136, 137, 138, 139, 140, 141, 142, 143, 144, 145, 146, 147, 148, 149, 150, 151, 152, 153, 154, 155, 156, 157, 158, 159, 160, 161, 162, 163, 164, 165, 166  }, 31);
                }
                else if (id_coil_type == 3 || id_coil_type == 4)
                    ValidateParameter(input.FldID, Language.Message.ValidationFldID, id_language, "", false, 6, 60, 31);
                else if (id_coil_type == 5)
                    ValidateParameter(input.FldID, Language.Message.ValidationFldID, id_language, "", false, 0, 0, 31);


                // Mixture ratio is checked only for the fluid IDs tested from here down, each with
                // its own percent bounds, so any other ID leaves FldMixtureRatio unchecked. ID 1
                // is handled by this separate if, and the else-if chain that starts next never
                // matches 1, so the check runs once.
                if (input.FldID == 1)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 0, 90, 32);
                // IDs 2, 59 and 60 share the 0 to 90 % bounds of ID 1, and 61 allows up to 100 %.
                // The rest have narrower windows: for ID 4, 35 % lies inside 20 to 50 while 10 %
                // and 60 % fall outside, and 126, 151 and 152 have their own floors.
                if (input.FldID == 2)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 0, 90, 32);
                else if (input.FldID == 4)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 20, 50, 32);
                else if (input.FldID == 59)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 0, 90, 32);
                else if (input.FldID == 60)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 0, 90, 32);
                else if (input.FldID == 61)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 0, 100, 32);
                else if (input.FldID == 126)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 40, 100, 32);
                else if (input.FldID == 151)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 25, 60, 32);
                else if (input.FldID == 152)
                    ValidateParameter(input.FldMixtureRatio, Language.Message.ValidationMixtureRatio, id_language, "%",  true, 10, 60, 32);


                // Temperature bounds depend on the fluid ID, and which end is checked depends on
                // the fluid flow mode. Modes 0, 1 and 2 check the inlet and modes 2, 3 and 4 the
                // outlet, so mode 2 checks both ends against the same bounds.
                if (input.FldID == 0)
                {
                    // For ID 0 both ends use 1 to 200 °C. In mode 2, an 80 °C inlet and a 60 °C
                    // outlet are both inside, while an outlet of 0 °C is below the floor of 1.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 1, 200, 33);
                    // An ID with no branch in this chain, for instance any of 6 through 58, gets
                    // no fluid temperature check here at all.
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 1, 200, 34);
                }
                else if (input.FldID == 1 || input.FldID == 2)
                {
                    // IDs 1 and 2 share -35 to 125 °C. In mode 0 a 90 °C inlet lies inside and the
                    // outlet is not looked at.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -35, 125, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -35, 125, 34);
                }
                else if (input.FldID == 4)
                {
                    // ID 4 allows only -40 to 40 °C, so a 45 °C inlet in mode 1 is outside it.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -40, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -40, 40, 34);
                }
                else if (input.FldID == 59 || input.FldID == 60)
                {
                    // IDs 59 and 60 use -35 to 120 °C, five degrees under the ceiling for IDs 1
                    // and 2; 122 °C lies inside there but not here.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -35, 120, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -35, 120, 34);
                }
                else if (input.FldID == 61)
                {
                    // ID 61 goes down to -80 °C, lower than any other ID before 147, and up to 140
                    // °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -80, 140, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -80, 140, 34);
                }
                else if (input.FldID == 62 || input.FldID == 63)
                {
                    // IDs 62 and 63 allow 0 to 100 °C, so a -5 °C inlet is outside.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 0, 100, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 0, 100, 34);
                }
                else if (input.FldID == 70 || input.FldID == 71 || input.FldID == 72 || input.FldID == 73
                    || input.FldID == 75 || input.FldID == 76 || input.FldID == 77 || input.FldID == 78
                    || input.FldID == 79 || input.FldID == 80 || input.FldID == 81 || input.FldID == 82 || input.FldID == 83 || input.FldID == 84)
                {
                    // This group covers 70 to 84 except 74, all with 20 to 100 °C. In mode 4 only
                    // the outlet is checked, so an inlet of 10 °C goes unexamined.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 20, 100, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 20, 100, 34);
                }
                else if (input.FldID == 74)
                {
                    // ID 74 has its own branch, outside the 70 to 84 group, with 0 to 120 °C, so
                    // 10 °C lies inside here but not for ID 75.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 0, 120, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 0, 120, 34);
                }
                else if (input.FldID == 86 || input.FldID == 87 || input.FldID == 88 || input.FldID == 89 || input.FldID == 90 
                         || input.FldID == 91 || input.FldID == 92 || input.FldID == 93 || input.FldID == 94 || input.FldID == 95 
                         || input.FldID == 96 || input.FldID == 97 || input.FldID == 98 || input.FldID == 99 || input.FldID == 103)
                {
                    // IDs 86 to 99 and 103, but not 100 to 102, share 10 to 100 °C. Mode 2 with 70
                    // °C in and 40 °C out is inside on both checks.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 10, 100, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 10, 100, 34);
                }
                else if (input.FldID == 100 || input.FldID == 101 || input.FldID == 102)
                {
                    // IDs 100 to 102 keep the 10 °C floor of the previous group but rise to 250
                    // °C, so a 180 °C inlet lies inside here and outside there.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 10, 250, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 10, 250, 34);
                }
                else if (input.FldID == 104)
                {
                    // ID 104 allows -20 to 220 °C, the same bounds as ID 107 and IDs 127 to 129,
                    // each in its own branch.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -20, 220, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -20, 220, 34);
                }
                else if (input.FldID == 105 || input.FldID == 106)
                {
                    // IDs 105 and 106 use -5 to 260 °C; 255 °C lies inside and 265 °C does not.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -5, 260, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -5, 260, 34);
                }
                else if (input.FldID == 107)
                {
                    // ID 107 matches ID 104 at -20 to 220 °C, so a -25 °C outlet in mode 3 is
                    // below the floor.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, -20, 220, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, -20, 220, 34);
                }
                else if (input.FldID == 108 || input.FldID == 109)
                {
                    // IDs 108 and 109 start at 0 °C and go up to 220 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 0, 220, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 0, 220, 34);
                }
                else if (input.FldID == 110 || input.FldID == 111 || input.FldID == 112)
                {
                    // IDs 110 to 112 use 0 to 90 °C, so 95 °C at either end is above the ceiling.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C",  true, 0, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C",  true, 0, 90, 34);
                }

                else if (input.FldID == 115)
                {
                    // ID 115 has a raised floor of 15 °C and a 240 °C ceiling, so in mode 2 a 10
                    // °C outlet is outside even when the inlet lies inside.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 15, 240, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 15, 240, 34);
                }

                else if (input.FldID == 116)
                {
                    // ID 116 shares the 240 °C ceiling of ID 115 but starts at -5 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -5, 240, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -5, 240, 34);
                }

                else if (input.FldID == 117 || input.FldID == 119)
                {
                    // IDs 117 and 119 share 0 to 300 °C; ID 118, which lies between them, has its
                    // own branch next with a lower floor.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 0, 300, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 0, 300, 34);
                }
                else if (input.FldID == 118)
                {
                    // ID 118 runs from -30 to 300 °C, so -20 °C lies inside here but not for IDs
                    // 117 and 119.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -30, 300, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -30, 300, 34);
                }
                else if (input.FldID == 120)
                {
                    // ID 120 uses -10 to 300 °C, the same bounds as ID 137; a 290 °C inlet lies
                    // inside.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -10, 300, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -10, 300, 34);
                }
                else if (input.FldID == 121)
                {
                    // IDs 121 to 125 step their floors down from -20 to -50 °C. 121 and 122 stop
                    // at 50 °C and 123 to 125 at 20 °C, so 30 °C lies inside for 121 and outside
                    // for 123.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -20, 50, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -20, 50, 34);
                }
                else if (input.FldID == 122)
                {
                    // ID 122 keeps the 50 °C ceiling of ID 121 but goes down to -30 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -30, 50, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -30, 50, 34);
                }
                else if (input.FldID == 123)
                {
                    // ID 123 uses -40 to 20 °C, so a 25 °C outlet in mode 2 is above the ceiling.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -40, 20, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -40, 20, 34);
                }
                else if (input.FldID == 124)
                {
                    // ID 124 extends the 20 °C-ceiling window down to -45 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -45, 20, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -45, 20, 34);
                }
                else if (input.FldID == 125)
                {
                    // ID 125 goes down to -50 °C with the same 20 °C ceiling as IDs 123 and 124.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -50, 20, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -50, 20, 34);
                }
                else if (input.FldID == 126)
                {
                    // ID 126 uses -60 to 60 °C, and the ratio check above also limits its mixture
                    // to 40 to 100 %.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -60, 60, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -60, 60, 34);
                }
                else if (input.FldID == 127 || input.FldID == 128 || input.FldID == 129)
                {
                    // IDs 127, 128 and 129 share -20 to 220 °C, the same bounds as IDs 104 and
                    // 107.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -20, 220, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -20, 220, 34);
                }
                else if (input.FldID == 130)
                {
                    // IDs 130 to 135 all stop at 90 °C, with floors falling from -10 °C for 130
                    // down to -55 °C for 135.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -10, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -10, 90, 34);
                }
                else if (input.FldID == 131)
                {
                    // ID 131 uses -15 to 90 °C, so -12 °C lies inside here but not for ID 130.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -15, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -15, 90, 34);
                }
                else if (input.FldID == 132)
                {
                    // ID 132 uses -20 to 90 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -20, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -20, 90, 34);
                }
                else if (input.FldID == 133)
                {
                    // ID 133 uses -30 to 90 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -30, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -30, 90, 34);
                }
                else if (input.FldID == 134)
                {
                    // ID 134 uses -40 to 90 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -40, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -40, 90, 34);
                }
                else if (input.FldID == 135)
                {
                    // ID 135 reaches -55 °C, the lowest floor among the 90 °C-ceiling IDs.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -55, 90, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -55, 90, 34);
                }
                else if (input.FldID == 136)
                {
                    // ID 136 has decimal bounds of -28.9 to 315.2 °C, so -28.95 °C is just below
                    // the floor.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -28.9, 315.2, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -28.9, 315.2, 34);
                }
                else if (input.FldID == 137)
                {
                    // ID 137 uses -10 to 300 °C, the same as ID 120.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -10, 300, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -10, 300, 34);
                }
                else if (input.FldID == 138)
                {
                    // ID 138 raises the ceiling to 320 °C with the same -10 °C floor.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -10, 320, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -10, 320, 34);
                }
                else if (input.FldID == 139)
                {
                    // ID 139 runs from 0 to 350 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 0, 350, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 0, 350, 34);
                }
                else if (input.FldID == 140 || input.FldID == 141)
                {
                    // IDs 140 and 141 keep the 350 °C ceiling of ID 139 but go down to -10 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -10, 350, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -10, 350, 34);
                }
                else if (input.FldID == 142)
                {
                    // ID 142 uses -40 to 270 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -40, 270, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -40, 270, 34);
                }
                else if (input.FldID == 143)
                {
                    // ID 143 uses -50 to 260 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -50, 260, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -50, 260, 34);
                }
                else if (input.FldID == 144)
                {
                    // ID 144 shares the -50 °C floor of ID 143 but rises to 300 °C, so 280 °C lies
                    // inside only for 144.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -50, 300, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -50, 300, 34);
                }
                else if (input.FldID == 145)
                {
                    // ID 145 uses -30 to 270 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -30, 270, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -30, 270, 34);
                }
                else if (input.FldID == 146)
                {
                    // ID 146 uses -10 to 335 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -10, 335, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -10, 335, 34);
                }
                else if (input.FldID == 147)
                {
                    // ID 147 goes down to -120 °C, a floor matched only by ID 161, with a 200 °C
                    // ceiling.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -120, 200, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -120, 200, 34);
                }
                else if (input.FldID == 148)
                {
                    // ID 148 has a 15 °C floor and a 350 °C ceiling, so a 10 °C outlet in mode 3
                    // is outside.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 15, 350, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 15, 350, 34);
                }
                else if (input.FldID == 149)
                {
                    // ID 149 uses decimal bounds of 4.4 to 359.6 °C, so 4 °C is just below the
                    // floor.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 4.4, 359.6, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 4.4, 359.6, 34);
                }
                else if (input.FldID == 150)
                {
                    // ID 150 shares the -28.9 °C floor of ID 136 but rises to 326.3 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -28.9, 326.3, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -28.9, 326.3, 34);
                }
                else if (input.FldID == 151 || input.FldID == 152)
                {
                    // IDs 151 and 152 share -40 to 120 °C for temperature, although the ratio
                    // check above gives them different mixture floors of 25 % and 10 %.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -40, 120, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -40, 120, 34);
                }
                else if (input.FldID == 153)
                {
                    // ID 153 uses -20 to 120 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -20, 120, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -20, 120, 34);
                }
                else if (input.FldID == 154)
                {
                    // IDs 154 to 160 all stop at 40 °C, with floors of -15, -20, -30, -40, -50,
                    // -60 and -100 °C in turn; -25 °C lies inside for 156 but not for 154.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -15, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -15, 40, 34);
                }
                else if (input.FldID == 155)
                {
                    // ID 155 uses -20 to 40 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -20, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -20, 40, 34);
                }
                else if (input.FldID == 156)
                {
                    // ID 156 uses -30 to 40 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -30, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -30, 40, 34);
                }
                else if (input.FldID == 157)
                {
                    // ID 157 uses -40 to 40 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -40, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -40, 40, 34);
                }
                else if (input.FldID == 158)
                {
                    // ID 158 uses -50 to 40 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -50, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -50, 40, 34);
                }
                else if (input.FldID == 159)
                {
                    // ID 159 uses -60 to 40 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -60, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -60, 40, 34);
                }
                else if (input.FldID == 160)
                {
                    // ID 160 drops the floor to -100 °C while keeping the 40 °C ceiling.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -100, 40, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -100, 40, 34);
                }
                else if (input.FldID == 161)
                {
                    // ID 161 shares the -120 °C floor of ID 147 but stops at 25 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -120, 25, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -120, 25, 34);
                }
                else if (input.FldID == 162)
                {
                    // ID 162 uses -5 to 140 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -5, 140, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -5, 140, 34);
                }
                else if (input.FldID == 163)
                {
                    // ID 163 has a 30 °C floor, the highest floor of any branch in this chain, so
                    // a 25 °C inlet is outside.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 30, 220, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 30, 220, 34);
                }
                else if (input.FldID == 164)
                {
                    // ID 164 uses 0 to 220 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, 0, 220, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, 0, 220, 34);
                }
                else if (input.FldID == 165)
                {
                    // ID 165 uses -15 to 160 °C.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -15, 160, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -15, 160, 34);
                }
                else if (input.FldID == 166)
                {
                    // ID 166 is the last branch, at -45 to 95 °C; no branch exists for any ID
                    // above 166.
                    if (input.ModeFluidFlow == 0 || input.ModeFluidFlow == 1 || input.ModeFluidFlow == 2)
                        ValidateParameter(input.FldTemperatureInlet, Language.Message.ValidationFluidTemperatureAtInletSide, id_language, "°C", true, -45, 95, 33);
                    if (input.ModeFluidFlow == 2 || input.ModeFluidFlow == 3 || input.ModeFluidFlow == 4)
                        ValidateParameter(input.FldTemperatureOutlet, Language.Message.ValidationFluidTemperatureAtOutletSide, id_language, "°C", true, -45, 95, 34);
                }

                // Fluid flow mode 1 takes a volumetric flow for any coil type, bounded 0.01 to 999
                // m³/h. Mode 0 takes a mass flow only for coil types 1 and 2, and other modes
                // check no fluid flow here.
                if (input.ModeFluidFlow == 1)
                {
                    ValidateParameter(input.FldVolumetricFlowInlet, Language.Message.ValidationFluidVolumetricFlow, id_language, "m³/h", true, 0.01, 999, 35);
                }
                else if (input.ModeFluidFlow == 0 && (id_coil_type == 1 || id_coil_type == 2))
                {
                    // Mass flow is bounded 10 to 999999 kg/h, so 5 kg/h is below the floor.
                    ValidateParameter(input.FldMassFlow, Language.Message.ValidationFluidMassFlow, id_language, "kg/h", true, 10, 999999, 36);
                }

                // For coil type 1 the fluid must be warmer than the inlet air. These comparisons
                // work on the raw values, independent of whether the temperature chain above had a
                // branch for this fluid ID.
                if (id_coil_type == 1)
                {
                    // The ordering check is skipped for fluid flow modes 3, 4 and 5. In the other
                    // modes the fluid inlet must be strictly above the air inlet, so equal
                    // temperatures are refused with code 1001.
                    if (input.ModeFluidFlow != 3 && input.ModeFluidFlow != 4 && input.ModeFluidFlow != 5)
                    {
                        if (input.AirTemperatureInlet >= input.FldTemperatureInlet)
                            throw new CalterexException(Language.Message.AirInletHigherThanFluidInlet, 1001);
                        // Mode 2 supplies both fluid temperatures, so the outlet must also lie
                        // above the air inlet and below the fluid inlet. With air at 20 °C and
                        // fluid at 80 °C in and 60 °C out, the input passes; an outlet of 85 °C
                        // fails with 1003, and one of 15 °C fails with 1002.
                        if (input.ModeFluidFlow == 2)
                        {
                            if (input.AirTemperatureInlet >= input.FldTemperatureOutlet)
                                throw new CalterexException(Language.Message.AirInletHigherThanFluidOutlet, 1002);
                            if (input.FldTemperatureInlet <= input.FldTemperatureOutlet)
                                throw new CalterexException(Language.Message.FluidInletLowerThanOutlet, 1003);
                        }
                    }
                }
                else if (id_coil_type == 2)
                {
                    // Coil type 2 reverses the comparisons of type 1: the fluid inlet must be
                    // strictly below the air inlet. Unlike type 1, this test runs in every fluid
                    // flow mode.
                    if (input.AirTemperatureInlet <= input.FldTemperatureInlet)
                        throw new CalterexException(Language.Message.AirInletLowerThanFluidInlet, 1004);

                    // In mode 2 the fluid outlet must lie above the fluid inlet and below the air
                    // inlet. With air at 27 °C and fluid at 7 °C in and 12 °C out, the input
                    // passes; 12 °C in and 7 °C out fails with 1006, and an outlet of 30 °C fails
                    // with 1005.
                    if (input.ModeFluidFlow == 2)
                    {
                        if (input.AirTemperatureInlet <= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.AirInletLowerThanFluidOutlet, 1005);
                        if (input.FldTemperatureInlet >= input.FldTemperatureOutlet)
                            throw new CalterexException(Language.Message.FluidInletHigherThanOutlet, 1006);
                    }
                }


                // Coil type 4 adds three refrigerant temperatures, checked last. Condensation is
                // given in °C, while superheating and subcooling carry the unit K.
                if (id_coil_type == 4)
                {
                    // Fluid ID 6 has a condensation window of -50 to 30.9 °C, while every other
                    // type 4 fluid ID shares -100 to 250 °C. So 35 °C lies inside for other IDs
                    // but not for ID 6.
                    if (input.FldID == 6)
                    {
                        ValidateParameter(input.FldTemperatureCondensation, Language.Message.ValidationCondensationTemperature, id_language, "°C", true, -50, 30.9, 43);
                    }
                    else
                    {
                        ValidateParameter(input.FldTemperatureCondensation, Language.Message.ValidationCondensationTemperature, id_language, "°C", true, -100, 250, 43);
                    }
                    // Superheating is bounded 0.1 to 200 K, so zero is below the floor and the
                    // value must be positive.
                    ValidateParameter(input.FldTemperatureSuperHeating, Language.Message.ValidationSuperHeatingTemperature, id_language, "K", true, 0.1, 200, 44);
                    // Subcooling has a much narrower window of 0.1 to 5 K: 3 K lies inside and 8 K
                    // does not.
                    ValidateParameter(input.FldTemperatureSubCooling, Language.Message.ValidationSubCoolingTemperature, id_language, "K", true, 0.1, 5, 45);
                }
            }
        }
    }
}
