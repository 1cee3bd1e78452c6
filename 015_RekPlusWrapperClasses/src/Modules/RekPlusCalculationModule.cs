/*
 * Bridges COM callers to the recuperator calculators: Calculate copies inputs from an
 * IRekPlusWrapperCalculationData into a fresh Recuperator, runs either RekCalculatorCombi or
 * RekCalculator on it depending on the combi flag, then copies results, status and messages back
 * into the same data object. No state survives between calls, since the model and both calculators
 * are created inside Calculate and the model is disposed at its end. The bypass code exists only
 * after solve_bypassWidth runs on the model, so that call must stay ahead of the bypassCode read.
 */
using RekPlus.WrapperClasses.Data;
using RekPlus.WrapperClasses.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace RekPlus.WrapperClasses.Modules
{
    [Guid("8F1FDEBA-CBAE-46F5-BB69-6D782F8FD181")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class RekPlusCalculationModule : IRekPlusWrapperCalculationModule
    {
        /// <summary>
        /// Reads inputs from data and writes results back into the same object. Relative and
        /// absolute humidity are both passed in; the enthalpy, face velocity
        /// and package height, length, D and F fields are never read here. Exceptions are caught
        /// and written to the console. The caller then sees status 4 and the exception message in
        /// errors, along with any fields already copied.
        /// </summary>
        public void Calculate(IRekPlusWrapperCalculationData data)
        {
            // Both calculators are built on every call; only the one chosen by data.combi touches
            // the model.
            Recuperator RekModel = new Recuperator();
            RekCalculator Rek1 = new RekCalculator();
            RekCalculatorCombi Rek1_Combi = new RekCalculatorCombi();

            // Input copying happens outside the try block, so an exception here reaches the caller
            // instead of being turned into status 4.
            RekModel.si = data.si;
            RekModel.type = data.type;
            RekModel.altitude = data.altitude;
            RekModel.airPressure = data.airPressure;
            RekModel.packageWidth = data.packageWidth;
            RekModel.uiAirVolume_supply = data.uiAirVolume_supply;
            RekModel.airVolume_supplyIn = data.airVolume_supplyIn;
            RekModel.stdAirVolume_supplyIn = data.stdAirVolume_supplyIn;
            RekModel.temperature_supplyIn = data.temperature_supplyIn;
            RekModel.uiAbsHumidity_supply = data.uiAbsHumidity_supply;
            RekModel.absHumidity_supplyIn = data.absHumidity_supplyIn;
            RekModel.relHumidity_supplyIn = data.relHumidity_supplyIn;

            RekModel.uiAirVolume_exhaust = data.uiAirVolume_exhaust;
            RekModel.airVolume_exhaustIn = data.airVolume_exhaustIn;
            RekModel.stdAirVolume_exhaustIn = data.stdAirVolume_exhaustIn;
            RekModel.temperature_exhaustIn = data.temperature_exhaustIn;
            RekModel.uiAbsHumidity_exhaust = data.uiAbsHumidity_exhaust;
            RekModel.absHumidity_exhaustIn = data.absHumidity_exhaustIn;
            RekModel.relHumidity_exhaustIn = data.relHumidity_exhaustIn;

            // Convert.ToByte throws OverflowException for values below 0 or above 255, for example
            // 256, and since this runs before the try the caller gets the exception.
            RekModel.bypassBlindedSite = Convert.ToByte(data.bypassBlindedSite);
            RekModel.bypassMountingEdgeSize = Convert.ToByte(data.bypassMountingEdgeSize);

            // Only non-blank strings are reset; null or whitespace-only values are kept and later
            // messages append to them, with a null treated as empty by string concatenation.
            if (!String.IsNullOrWhiteSpace(data.warnings))
            {
                data.warnings = "";
            }
            if (!String.IsNullOrWhiteSpace(data.errors))
            {
                data.errors = "";
            }

            // run the calculations!
            try
            {
                // The chosen calculator receives RekModel; everything below reads status, results
                // and messages from that same object.
                if (data.combi)
                    Rek1_Combi.process(RekModel);
                else
                    Rek1.process(RekModel);

                // Status is copied for every outcome, but results are copied only for status 1 or
                // 2; for 0, 3, 4 or any other value, data keeps whatever output fields it already
                // held.
                data.status = RekModel.status;
                if (RekModel.status < 3 && RekModel.status > 0)
                {
                    // The input fields are written back as well, so after a status 1 or 2 run they
                    // hold the model's values rather than exactly what the caller supplied.
                    data.airVolume_supplyIn = RekModel.airVolume_supplyIn;
                    data.stdAirVolume_supplyIn = RekModel.stdAirVolume_supplyIn;
                    data.relHumidity_supplyIn = RekModel.relHumidity_supplyIn;
                    data.absHumidity_supplyIn = RekModel.absHumidity_supplyIn;
                    data.faceAirVelocity_supplyIn = RekModel.faceAirVelocity_supplyIn;
                    data.enthalpy_supply_In = RekModel.enthalpy_supplyIn;

                    data.airVolume_exhaustIn = RekModel.airVolume_exhaustIn;
                    data.stdAirVolume_exhaustIn = RekModel.stdAirVolume_exhaustIn;
                    data.relHumidity_exhaustIn = RekModel.relHumidity_exhaustIn;
                    data.absHumidity_exhaustIn = RekModel.absHumidity_exhaustIn;
                    data.faceAirVelocity_exhaustIn = RekModel.faceAirVelocity_exhaustIn;
                    data.enthalpy_exhaust_In = RekModel.enthalpy_exhaustIn;

                    data.packageHeight = RekModel.packageHeight;
                    data.packageLength = RekModel.packageLength;
                    data.packageD = RekModel.packageD;
                    data.packageF = RekModel.packageF;

                    // bypassCode is read only after solve_bypassWidth runs on the model; an
                    // exception thrown here leaves the fields above already copied and the ones
                    // below untouched, and the catch sets status 4.
                    RekModel.solve_bypassWidth();
                    data.bypassCode = RekModel.bypassCode;

                    data.faceAirVelocity_supplyOut = RekModel.faceAirVelocity_supplyOut;
                    data.faceAirVelocity_exhaustOut = RekModel.faceAirVelocity_exhaustOut;

                    data.pressureDrop_supplyOut = RekModel.pressureDrop_supplyOut;
                    data.pressureDrop_exhaustOut = RekModel.pressureDrop_exhaustOut;

                    data.exchangeEfficiencyWet_supply = RekModel.exchangeEfficiencyWet_supply;
                    data.exchangeEfficiencyWet_exhaust = RekModel.exchangeEfficiencyWet_exhaust;

                    data.exchangeEfficiencyDry_supply = RekModel.exchangeEfficiencyDry_supply;
                    data.exchangeEfficiencyDry_exhaust = RekModel.exchangeEfficiencyDry_exhaust;

                    data.exchangeEfficiencyWet_supply_net = RekModel.exchangeEfficiencyWet_supply_net;
                    data.exchangeEfficiencyWet_exhaust_net = RekModel.exchangeEfficiencyWet_exhaust_net;
                    data.latentEfficiency_supply = RekModel.latentEfficiency_supply;
                    data.latentEfficiency_exhaust = RekModel.latentEfficiency_exhaust;

                    data.temperature_supplyOut = RekModel.temperature_supplyOut;
                    data.temperature_exhaustOut = RekModel.temperature_exhaustOut;
                    data.temperatureCond_exhaustIn = RekModel.temperatureCond_exhaustIn;
                    data.temperatureCond_supplyIn = RekModel.temperatureCond_supplyIn;

                    data.absHumidity_supplyOut = RekModel.absHumidity_supplyOut;
                    data.relHumidity_supplyOut = RekModel.relHumidity_supplyOut;
                    data.absHumidity_exhaustOut = RekModel.absHumidity_exhaustOut;
                    data.relHumidity_exhaustOut = RekModel.relHumidity_exhaustOut;

                    data.enthalpy_supplyOut = RekModel.enthalpy_supplyOut;
                    data.enthalpy_exhaustOut = RekModel.enthalpy_exhaustOut;

                    data.heatRecoveryWet_supplyOut = RekModel.heatRecoveryWet_supply;
                    data.heatRecoveryWet_exhaustOut = RekModel.heatRecoveryWet_exhaust;

                    data.condensation_supplyOut = RekModel.condensation_supplyOut;
                    data.condensation_exhaustOut = RekModel.condensation_exhaustOut;
                    data.condensation_exhaustOut_gkg = RekModel.condensation_exhaustOut_gkg;
                    data.condensation_supplyOut_gkg = RekModel.condensation_supplyOut_gkg;

                    data.airVolume_supplyOut = RekModel.airVolume_supplyOut;
                    data.airVolume_exhaustOut = RekModel.airVolume_exhaustOut;
                    data.airVolume_supplyIn_kgh = RekModel.airVolume_supplyIn_kgh;
                    data.airVolume_exhaustIn_kgh = RekModel.airVolume_exhaustIn_kgh;
                }

                // Messages are joined with ". " after each one, so warnings A and B become "A. B.
                // "; status 1 adds no text.
                if (RekModel.status == 2)
                {
                    foreach (Message wm in RekModel.warnings)
                    {
                        data.warnings += wm.content;
                        data.warnings += ". ";
                    }
                }
                else if (RekModel.status == 4)
                {
                    // Errors are collected the same way when the calculator reports status 4; a
                    // caught exception instead appends only its own message.
                    foreach (Message em in RekModel.errors)
                    {
                        data.errors += em.content;
                        data.errors += ". ";
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception including the stack trace goes to the console, while data
                // only receives the message text.
                Console.WriteLine("Process exception:\n" + ex.ToString());
                data.status = 4;
                data.errors += ex.Message;
                data.errors += ". ";
            }

            // Reached after both a normal run and a caught exception; the model is not reused
            // after this.
            RekModel.Dispose();
        }
    }
}
