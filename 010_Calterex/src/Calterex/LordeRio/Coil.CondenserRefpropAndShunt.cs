/*
 * Computes refrigerant properties for a condenser, solves a heating coil in shunt mode, and holds
 * shared static tables and air-property formulas. For the condenser, the temperature methods set
 * the dew, bubble, inlet and outlet temperatures and hand back the previous bubble temperature.
 * The property methods read those temperatures, query RefpropObject at each state, and keep the
 * results in the shared RefPropCacheCondenser so a repeat call with unchanged inputs skips the
 * lookups. ComputeShunt validates the input and checks the password, then ComputeShuntChecked
 * builds coil, air and fluid properties and runs an effectiveness-NTU iteration. That iteration
 * solves either the fluid mass flow (modes 1 and 3) or the fluid inlet temperature (mode 2), and
 * the results are written to the output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        #region Private Properties

        #endregion

        #region Refprop Calculation Functions

        /// <summary>
        /// Fills density, Cp, conductivity, viscosity, Prandtl number, enthalpy, pressure and
        /// surface tension for the dew (d), bubble (b), inlet (i) and outlet (o) states from the
        /// temperatures already on those states. Results are either computed or restored from
        /// RefPropCacheCondenser. The cache is a single shared slot, so it remembers only the last
        /// set of inputs.
        /// </summary>
        private void CondenserRefpropCalculations(LordeRio.Coil.defs.Fluid fluid, double tempTemperature)
        {
            // r, b and d are created when missing because the cache test below reads r and b, and
            // the lookups write into d. i and o are used without this check, so they must already
            // exist.
            if (fluid.r == null) fluid.r = new LordeRio.Coil.defs.FluidRefrigerant();
            if (fluid.b == null) fluid.b = new LordeRio.Coil.defs.FluidInOutlet();
            if (fluid.d == null) fluid.d = new LordeRio.Coil.defs.FluidInOutlet();

            // Cache hit only when the fluid ID and all four refrigerant temperatures exactly equal
            // the cached ones, and the current bubble temperature equals tempTemperature (the
            // bubble temperature from before the temperature methods overwrote it). Comparisons
            // are exact double equality, so a change of 1e-12 in any input forces a full
            // recompute.
            bool isCached = (fluid.ID == RefPropCacheCondenser.ID &&
                fluid.r.Tevaporation == RefPropCacheCondenser.r.Tevaporation &&
                fluid.r.Tcondensation == RefPropCacheCondenser.r.Tcondensation &&
                fluid.r.Tsubcooling == RefPropCacheCondenser.r.Tsubcooling &&
                fluid.r.Tsuperheating == RefPropCacheCondenser.r.Tsuperheating &&
                fluid.b.T == tempTemperature);

            if (isCached == false)
            {
                RefpropInterpolation.Result Temporary;

                // The dew-point lookup runs first because its pressure, d.P, is the pressure used
                // below for a superheated inlet.
                Temporary = RefpropObject.TemperaturePhase(fluid.ID, fluid.d.T_K, (int)RefpropInterpolation.Phase.DewPoint); //(T,x=1)
                fluid.d.rho = Temporary.rho;
                fluid.d.Cp = Temporary.Cp;
                fluid.d.k = Temporary.k;
                fluid.d.mu = Temporary.mu;
                fluid.d.Pr = Temporary.Pr;
                fluid.d.H = Temporary.H;
                fluid.d.P = Temporary.P;
                fluid.d.SurfaceTension = Temporary.SurfaceTension;

                // The bubble-point pressure b.P is kept because a subcooled outlet is evaluated at
                // it.
                Temporary = RefpropObject.TemperaturePhase(fluid.ID, fluid.b.T_K, (int)RefpropInterpolation.Phase.BubblePoint); //(T,x=0)
                fluid.b.rho = Temporary.rho;
                fluid.b.Cp = Temporary.Cp;
                fluid.b.k = Temporary.k;
                fluid.b.mu = Temporary.mu;
                fluid.b.Pr = Temporary.Pr;
                fluid.b.H = Temporary.H;
                fluid.b.P = Temporary.P;
                fluid.b.SurfaceTension = Temporary.SurfaceTension;

                // With zero superheat the inlet is saturated vapour, so it takes the dew-point
                // properties instead of a second lookup.
                if (fluid.r.Tsuperheating == 0)
                {
                    fluid.i.rho = fluid.d.rho;
                    fluid.i.Cp = fluid.d.Cp;
                    fluid.i.k = fluid.d.k;
                    fluid.i.mu = fluid.d.mu;
                    fluid.i.Pr = fluid.d.Pr;
                    fluid.i.H = fluid.d.H;
                    fluid.i.P = fluid.i.P;
                }
                else
                {
                    // With superheat the inlet is single-phase vapour, looked up by its own
                    // temperature at the dew-point pressure.
                    Temporary = RefpropObject.TemperaturePressure(fluid.ID, fluid.i.T_K, fluid.d.P);
                    fluid.i.rho = Temporary.rho;
                    fluid.i.Cp = Temporary.Cp;
                    fluid.i.k = Temporary.k;
                    fluid.i.mu = Temporary.mu;
                    fluid.i.Pr = Temporary.Pr;
                    fluid.i.H = Temporary.H;
                }

                // With zero subcooling the outlet is saturated liquid, so it takes the
                // bubble-point properties.
                if (fluid.r.Tsubcooling == 0)
                {
                    fluid.o.rho = fluid.b.rho;
                    fluid.o.Cp = fluid.b.Cp;
                    fluid.o.k = fluid.b.k;
                    fluid.o.mu = fluid.b.mu;
                    fluid.o.Pr = fluid.b.Pr;
                    fluid.o.H = fluid.b.H;
                    fluid.o.SurfaceTension = fluid.b.SurfaceTension;
                }
                else
                {
                    try
                    {
                        // A temperature-pressure lookup at the outlet temperature and bubble
                        // pressure; any failure here is reported as the outlet lying in the
                        // two-phase region.
                        Temporary = RefpropObject.TemperaturePressure(fluid.ID, fluid.o.T_K, fluid.b.P);
                        fluid.o.rho = Temporary.rho;
                        fluid.o.Cp = Temporary.Cp;
                        fluid.o.k = Temporary.k;
                        fluid.o.mu = Temporary.mu;
                        fluid.o.Pr = Temporary.Pr;
                        fluid.o.H = Temporary.H;
                        fluid.o.SurfaceTension = Temporary.SurfaceTension;
                    }
                    catch
                    {
                        // The original exception is discarded and replaced with error number 42,
                        // so callers see only this message.
                        throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                    }
                }

                // The cache's r, b and d are created on first use; its i and o are written without
                // this check.
                if (RefPropCacheCondenser.r == null) RefPropCacheCondenser.r = new LordeRio.Coil.defs.FluidRefrigerant();
                if (RefPropCacheCondenser.b == null) RefPropCacheCondenser.b = new LordeRio.Coil.defs.FluidInOutlet();
                if (RefPropCacheCondenser.d == null) RefPropCacheCondenser.d = new LordeRio.Coil.defs.FluidInOutlet();

                // The key fields (ID and the four temperatures) are stored together with the
                // computed properties, so the next call can compare against them.
                RefPropCacheCondenser.ID = fluid.ID;
                RefPropCacheCondenser.r.Tevaporation = fluid.r.Tevaporation;
                RefPropCacheCondenser.r.Tcondensation = fluid.r.Tcondensation;
                RefPropCacheCondenser.r.Tsubcooling = fluid.r.Tsubcooling;
                RefPropCacheCondenser.r.Tsuperheating = fluid.r.Tsuperheating;
                RefPropCacheCondenser.b.rho = fluid.b.rho;
                RefPropCacheCondenser.b.Cp = fluid.b.Cp;
                RefPropCacheCondenser.b.k = fluid.b.k;
                RefPropCacheCondenser.b.mu = fluid.b.mu;
                RefPropCacheCondenser.b.Pr = fluid.b.Pr;
                RefPropCacheCondenser.b.H = fluid.b.H;
                RefPropCacheCondenser.b.P = fluid.b.P;
                RefPropCacheCondenser.b.SurfaceTension = fluid.b.SurfaceTension;

                RefPropCacheCondenser.d.rho = fluid.d.rho;
                RefPropCacheCondenser.d.Cp = fluid.d.Cp;
                RefPropCacheCondenser.d.k = fluid.d.k;
                RefPropCacheCondenser.d.mu = fluid.d.mu;
                RefPropCacheCondenser.d.Pr = fluid.d.Pr;
                RefPropCacheCondenser.d.H = fluid.d.H;
                RefPropCacheCondenser.d.P = fluid.d.P;
                RefPropCacheCondenser.d.SurfaceTension = fluid.d.SurfaceTension;

                RefPropCacheCondenser.i.rho = fluid.i.rho;
                RefPropCacheCondenser.i.Cp = fluid.i.Cp;
                RefPropCacheCondenser.i.k = fluid.i.k;
                RefPropCacheCondenser.i.mu = fluid.i.mu;
                RefPropCacheCondenser.i.Pr = fluid.i.Pr;
                RefPropCacheCondenser.i.H = fluid.i.H;

                RefPropCacheCondenser.o.rho = fluid.o.rho;
                RefPropCacheCondenser.o.Cp = fluid.o.Cp;
                RefPropCacheCondenser.o.k = fluid.o.k;
                RefPropCacheCondenser.o.mu = fluid.o.mu;
                RefPropCacheCondenser.o.Pr = fluid.o.Pr;
                RefPropCacheCondenser.o.H = fluid.o.H;

                // Pcondensation is not computed in this method; it is copied through so a cache
                // hit can restore it.
                RefPropCacheCondenser.r.Pcondensation = fluid.r.Pcondensation;
            }
            else
            {
                // Cache hit: the properties are copied back from the cache onto the fluid, and no
                // RefpropObject call is made.
                fluid.b.rho = RefPropCacheCondenser.b.rho;
                fluid.b.Cp = RefPropCacheCondenser.b.Cp;
                fluid.b.k = RefPropCacheCondenser.b.k;
                fluid.b.mu = RefPropCacheCondenser.b.mu;
                fluid.b.Pr = RefPropCacheCondenser.b.Pr;
                fluid.b.H = RefPropCacheCondenser.b.H;
                fluid.b.P = RefPropCacheCondenser.b.P;
                fluid.b.SurfaceTension = RefPropCacheCondenser.b.SurfaceTension;

                fluid.d.rho = RefPropCacheCondenser.d.rho;
                fluid.d.Cp = RefPropCacheCondenser.d.Cp;
                fluid.d.k = RefPropCacheCondenser.d.k;
                fluid.d.mu = RefPropCacheCondenser.d.mu;
                fluid.d.Pr = RefPropCacheCondenser.d.Pr;
                fluid.d.H = RefPropCacheCondenser.d.H;
                fluid.d.P = RefPropCacheCondenser.d.P;
                fluid.d.SurfaceTension = RefPropCacheCondenser.d.SurfaceTension;

                fluid.i.rho = RefPropCacheCondenser.i.rho;
                fluid.i.Cp = RefPropCacheCondenser.i.Cp;
                fluid.i.k = RefPropCacheCondenser.i.k;
                fluid.i.mu = RefPropCacheCondenser.i.mu;
                fluid.i.Pr = RefPropCacheCondenser.i.Pr;
                fluid.i.H = RefPropCacheCondenser.i.H;

                fluid.o.rho = RefPropCacheCondenser.o.rho;
                fluid.o.Cp = RefPropCacheCondenser.o.Cp;
                fluid.o.k = RefPropCacheCondenser.o.k;
                fluid.o.mu = RefPropCacheCondenser.o.mu;
                fluid.o.Pr = RefPropCacheCondenser.o.Pr;
                fluid.o.H = RefPropCacheCondenser.o.H;

                fluid.r.Pcondensation = RefPropCacheCondenser.r.Pcondensation;
            }
        }

        /// <summary>
        /// Performs the same steps as CondenserRefpropCalculations, with the same cache key and the
        /// same shared RefPropCacheCondenser. Its result depends only on the temperatures already
        /// set on the fluid states.
        /// </summary>
        private void CondenserRefpropCalculationswithdT(LordeRio.Coil.defs.Fluid fluid, double tempTemperature)
        {
            if (fluid.r == null) fluid.r = new LordeRio.Coil.defs.FluidRefrigerant();
            if (fluid.b == null) fluid.b = new LordeRio.Coil.defs.FluidInOutlet();
            if (fluid.d == null) fluid.d = new LordeRio.Coil.defs.FluidInOutlet();

            bool isCached = (fluid.ID == RefPropCacheCondenser.ID &&
                fluid.r.Tevaporation == RefPropCacheCondenser.r.Tevaporation &&
                fluid.r.Tcondensation == RefPropCacheCondenser.r.Tcondensation &&
                fluid.r.Tsubcooling == RefPropCacheCondenser.r.Tsubcooling &&
                fluid.r.Tsuperheating == RefPropCacheCondenser.r.Tsuperheating &&
                fluid.b.T == tempTemperature);

            if (isCached == false)
            {
                RefpropInterpolation.Result Temporary;

                Temporary = RefpropObject.TemperaturePhase(fluid.ID, fluid.d.T_K, (int)RefpropInterpolation.Phase.DewPoint); //(T,x=1)
                fluid.d.rho = Temporary.rho;
                fluid.d.Cp = Temporary.Cp;
                fluid.d.k = Temporary.k;
                fluid.d.mu = Temporary.mu;
                fluid.d.Pr = Temporary.Pr;
                fluid.d.H = Temporary.H;
                fluid.d.P = Temporary.P;
                fluid.d.SurfaceTension = Temporary.SurfaceTension;

                Temporary = RefpropObject.TemperaturePhase(fluid.ID, fluid.b.T_K, (int)RefpropInterpolation.Phase.BubblePoint); //(T,x=0)
                fluid.b.rho = Temporary.rho;
                fluid.b.Cp = Temporary.Cp;
                fluid.b.k = Temporary.k;
                fluid.b.mu = Temporary.mu;
                fluid.b.Pr = Temporary.Pr;
                fluid.b.H = Temporary.H;
                fluid.b.P = Temporary.P;
                fluid.b.SurfaceTension = Temporary.SurfaceTension;

                if (fluid.r.Tsuperheating == 0)
                {
                    fluid.i.rho = fluid.d.rho;
                    fluid.i.Cp = fluid.d.Cp;
                    fluid.i.k = fluid.d.k;
                    fluid.i.mu = fluid.d.mu;
                    fluid.i.Pr = fluid.d.Pr;
                    fluid.i.H = fluid.d.H;
                    fluid.i.P = fluid.i.P;
                }
                else
                {
                    Temporary = RefpropObject.TemperaturePressure(fluid.ID, fluid.i.T_K, fluid.d.P);
                    fluid.i.rho = Temporary.rho;
                    fluid.i.Cp = Temporary.Cp;
                    fluid.i.k = Temporary.k;
                    fluid.i.mu = Temporary.mu;
                    fluid.i.Pr = Temporary.Pr;
                    fluid.i.H = Temporary.H;
                }

                if (fluid.r.Tsubcooling == 0)
                {
                    fluid.o.rho = fluid.b.rho;
                    fluid.o.Cp = fluid.b.Cp;
                    fluid.o.k = fluid.b.k;
                    fluid.o.mu = fluid.b.mu;
                    fluid.o.Pr = fluid.b.Pr;
                    fluid.o.H = fluid.b.H;
                    fluid.o.SurfaceTension = fluid.b.SurfaceTension;
                }
                else
                {
                    try
                    {
                        Temporary = RefpropObject.TemperaturePressure(fluid.ID, fluid.o.T_K, fluid.b.P);
                        fluid.o.rho = Temporary.rho;
                        fluid.o.Cp = Temporary.Cp;
                        fluid.o.k = Temporary.k;
                        fluid.o.mu = Temporary.mu;
                        fluid.o.Pr = Temporary.Pr;
                        fluid.o.H = Temporary.H;
                        fluid.o.SurfaceTension = Temporary.SurfaceTension;
                    }
                    catch
                    {
                        throw new CalterexException(Language.Message.CondenserOutletInTwoPhase, 42);
                    }
                }

                if (RefPropCacheCondenser.r == null) RefPropCacheCondenser.r = new LordeRio.Coil.defs.FluidRefrigerant();
                if (RefPropCacheCondenser.b == null) RefPropCacheCondenser.b = new LordeRio.Coil.defs.FluidInOutlet();
                if (RefPropCacheCondenser.d == null) RefPropCacheCondenser.d = new LordeRio.Coil.defs.FluidInOutlet();

                RefPropCacheCondenser.ID = fluid.ID;
                RefPropCacheCondenser.r.Tevaporation = fluid.r.Tevaporation;
                RefPropCacheCondenser.r.Tcondensation = fluid.r.Tcondensation;
                RefPropCacheCondenser.r.Tsubcooling = fluid.r.Tsubcooling;
                RefPropCacheCondenser.r.Tsuperheating = fluid.r.Tsuperheating;
                RefPropCacheCondenser.b.rho = fluid.b.rho;
                RefPropCacheCondenser.b.Cp = fluid.b.Cp;
                RefPropCacheCondenser.b.k = fluid.b.k;
                RefPropCacheCondenser.b.mu = fluid.b.mu;
                RefPropCacheCondenser.b.Pr = fluid.b.Pr;
                RefPropCacheCondenser.b.H = fluid.b.H;
                RefPropCacheCondenser.b.P = fluid.b.P;
                RefPropCacheCondenser.b.SurfaceTension = fluid.b.SurfaceTension;

                RefPropCacheCondenser.d.rho = fluid.d.rho;
                RefPropCacheCondenser.d.Cp = fluid.d.Cp;
                RefPropCacheCondenser.d.k = fluid.d.k;
                RefPropCacheCondenser.d.mu = fluid.d.mu;
                RefPropCacheCondenser.d.Pr = fluid.d.Pr;
                RefPropCacheCondenser.d.H = fluid.d.H;
                RefPropCacheCondenser.d.P = fluid.d.P;
                RefPropCacheCondenser.d.SurfaceTension = fluid.d.SurfaceTension;

                RefPropCacheCondenser.i.rho = fluid.i.rho;
                RefPropCacheCondenser.i.Cp = fluid.i.Cp;
                RefPropCacheCondenser.i.k = fluid.i.k;
                RefPropCacheCondenser.i.mu = fluid.i.mu;
                RefPropCacheCondenser.i.Pr = fluid.i.Pr;
                RefPropCacheCondenser.i.H = fluid.i.H;

                RefPropCacheCondenser.o.rho = fluid.o.rho;
                RefPropCacheCondenser.o.Cp = fluid.o.Cp;
                RefPropCacheCondenser.o.k = fluid.o.k;
                RefPropCacheCondenser.o.mu = fluid.o.mu;
                RefPropCacheCondenser.o.Pr = fluid.o.Pr;
                RefPropCacheCondenser.o.H = fluid.o.H;

                RefPropCacheCondenser.r.Pcondensation = fluid.r.Pcondensation;
            }
            else
            {
                fluid.b.rho = RefPropCacheCondenser.b.rho;
                fluid.b.Cp = RefPropCacheCondenser.b.Cp;
                fluid.b.k = RefPropCacheCondenser.b.k;
                fluid.b.mu = RefPropCacheCondenser.b.mu;
                fluid.b.Pr = RefPropCacheCondenser.b.Pr;
                fluid.b.H = RefPropCacheCondenser.b.H;
                fluid.b.P = RefPropCacheCondenser.b.P;
                fluid.b.SurfaceTension = RefPropCacheCondenser.b.SurfaceTension;

                fluid.d.rho = RefPropCacheCondenser.d.rho;
                fluid.d.Cp = RefPropCacheCondenser.d.Cp;
                fluid.d.k = RefPropCacheCondenser.d.k;
                fluid.d.mu = RefPropCacheCondenser.d.mu;
                fluid.d.Pr = RefPropCacheCondenser.d.Pr;
                fluid.d.H = RefPropCacheCondenser.d.H;
                fluid.d.P = RefPropCacheCondenser.d.P;
                fluid.d.SurfaceTension = RefPropCacheCondenser.d.SurfaceTension;

                fluid.i.rho = RefPropCacheCondenser.i.rho;
                fluid.i.Cp = RefPropCacheCondenser.i.Cp;
                fluid.i.k = RefPropCacheCondenser.i.k;
                fluid.i.mu = RefPropCacheCondenser.i.mu;
                fluid.i.Pr = RefPropCacheCondenser.i.Pr;
                fluid.i.H = RefPropCacheCondenser.i.H;

                fluid.o.rho = RefPropCacheCondenser.o.rho;
                fluid.o.Cp = RefPropCacheCondenser.o.Cp;
                fluid.o.k = RefPropCacheCondenser.o.k;
                fluid.o.mu = RefPropCacheCondenser.o.mu;
                fluid.o.Pr = RefPropCacheCondenser.o.Pr;
                fluid.o.H = RefPropCacheCondenser.o.H;

                fluid.r.Pcondensation = RefPropCacheCondenser.r.Pcondensation;
            }
        }

        #endregion

        #region General Calculation Functions

        /// <summary>
        /// Sets the condenser's state temperatures from the condensation, superheat and subcooling
        /// inputs, with no pressure losses. It returns the bubble temperature, the glide, the slope
        /// of dew pressure per kelvin, and the bubble temperature the fluid had before this call.
        /// </summary>
        private void CondenserFluidTempSensitiveCalculation(
            LordeRio.Coil.defs.Fluid fluid,
            out double TemperatureGlide_C,
            out double tempglidediff,
            out double dPperKelvin,
            out double tempTemperature)
        {
            // Example: Tcondensation 45 and Tsuperheating 10 give an inlet of 55 °C.
            fluid.i.T = fluid.r.Tcondensation + fluid.r.Tsuperheating; //Temperature at Compressor Exit, [C]
            fluid.d.T = fluid.r.Tcondensation; //Dew Point Temperature, [C]
            fluid.d.P = RefpropObject.TemperaturePhase(fluid.ID, fluid.d.T_K, (int)RefpropInterpolation.Phase.DewPoint).P; //Dew Point Pressure, [Pa]
            // The bubble temperature is looked up at the dew pressure. RefpropObject returns
            // kelvin, so 273.15 is subtracted to get °C.
            TemperatureGlide_C = RefpropObject.PressurePhase(fluid.ID, fluid.d.P, (int)RefpropInterpolation.Phase.BubblePoint).T - 273.15; //Bubble Point Temperature, [C]
            // Example: dew 45 °C and bubble 40 °C give a glide of 5; a pure refrigerant gives
            // about 0.
            tempglidediff = fluid.d.T - TemperatureGlide_C; // [C]
            double TempForIncT = fluid.d.T_K + 1;
            // A forward difference over 1 K. Example: a dew pressure of 1.70e6 Pa at T and 1.74e6
            // Pa at T+1 gives 4e4 Pa/K.
            dPperKelvin = (RefpropObject.TemperaturePhase(fluid.ID, TempForIncT, (int)RefpropInterpolation.Phase.DewPoint).P - fluid.d.P); //dP/dT; T=1 Kelvin, [Pa/K]
            // The old bubble temperature is saved before the overwrite; the property methods
            // compare it with the new one as part of their cache key.
            tempTemperature = fluid.b.T;
            fluid.b.T = TemperatureGlide_C; //Condensed Water Temperature Assumed by Bubble Point Temperature, [C]
            // Example: bubble 40 °C with Tsubcooling 3 gives an outlet of 37 °C.
            fluid.o.T = fluid.b.T - fluid.r.Tsubcooling; //Condenser Exit Temperature, [C]
        }

        /// <summary>
        /// Sets temperatures at the ends of the superheated (SH), two-phase (2P) and subcooled (SC)
        /// point arrays, subtracting a temperature loss for each section. Each array needs at least
        /// NrOfIntervals+1 elements, with non-null entries at 0 and NrOfIntervals.
        /// </summary>
        private void CondenserFluidTempSensitiveCalculationWithdK(
            int NrOfIntervals,
            PointInformation[] pointSH,
            PointInformation[] pointSC,
            PointInformation[] point2P,
            LordeRio.Coil.defs.Fluid fluid,
            double TempLossSH,
            double TempLossSC,
            double TempLoss2P,
            out double TemperatureGlide_C,
            out double tempglidediff,
            out double tempTemperature)
        {
            // The superheat section ends at condensation temperature minus its loss, and that
            // value becomes the dew temperature.
            pointSH[NrOfIntervals].fluid.T = fluid.r.Tcondensation - TempLossSH;
            point2P[0].fluid.T = pointSH[NrOfIntervals].fluid.T; //Dew Point Temperature, [C]
            fluid.d.T = point2P[0].fluid.T;
            fluid.d.P = RefpropObject.TemperaturePhase(fluid.ID, fluid.d.T_K, (int)RefpropInterpolation.Phase.DewPoint).P; //Dew Point Pressure, [Pa]
            // The glide is found at the reduced dew temperature's pressure, not at Tcondensation.
            TemperatureGlide_C = RefpropObject.PressurePhase(fluid.ID, fluid.d.P, (int)RefpropInterpolation.Phase.BubblePoint).T - 273.15; //Bubble Point Temperature, [C]
            tempglidediff = fluid.d.T - TemperatureGlide_C;
            // Example: dew 44.5, glide 4, TempLoss2P 1 and TempLossSC 0.2 give 44.5 - 4 - 1.2 =
            // 39.3 °C. Unlike the method above, the bubble temperature here comes from this
            // subtraction, not from TemperatureGlide_C.
            point2P[NrOfIntervals].fluid.T = point2P[0].fluid.T - tempglidediff - (TempLoss2P + TempLossSC);
            tempTemperature = fluid.b.T;
            // The previous bubble temperature is returned for the cache key before b.T is
            // replaced.
            fluid.b.T = point2P[NrOfIntervals].fluid.T; //Condensed Water Temperature Assumed by Bubble Point Temperature, [C]
            pointSC[0].fluid.T = point2P[NrOfIntervals].fluid.T;
            // Continuing the example with Tsubcooling 3: 39.3 - 3 = 36.3 °C at the condenser exit.
            pointSC[NrOfIntervals].fluid.T = fluid.b.T - fluid.r.Tsubcooling; //Condenser Exit Temperature, [C]
            fluid.o.T = pointSC[NrOfIntervals].fluid.T;
        }

        #endregion



        #region Public Methods

        /// <summary>
        /// <para>Calculates a heating coil in shunt mode for a forced air outlet temperature given in <c>input.AirTemperatureOutlet</c>.</para>
        /// </summary>
        /// <param name="ModeShunt">
        /// <para>Assign number "1" or "3" for 3-way valve or flow control: the fluid flow is calculated. Assign number "2" for a 2-way valve: the fluid inlet temperature is calculated.</para>
        /// </param>
        /// <param name="input">The CoilInput which is used by the data passing to the functions.</param>
        /// <param name="output">The CoilOutput which is used by the data passing out of the functions.</param>
        public void ComputeShunt(int ModeShunt, CoilInput input, CoilOutput output)
        {
            // Any exception from validation, the password check or the calculation lands in the
            // catch below.
            try
            {
                SingleCoilData coilData = new SingleCoilData();

                // Inputs are validated before the password check, so a malformed input reports its
                // validation error first.
                ValidateInputs(input, false);
                // A null password is passed as an empty string.
                VerifyPassword(input.Password == null ? "" : input.Password);
                ComputeShuntChecked(ModeShunt, input, output, coilData);
            }
            catch (Exception e)
            {

                // Errors are written to the output first. A non-CalterexException gets error
                // number 1000.
                output.ErrorDescription = e.Message;

                // Exact type comparison: only an exception whose runtime type is CalterexException
                // keeps its own number; any other type gets 1000.
                if (e.GetType() == typeof(CalterexException))
                    output.ErrorNumber = ((CalterexException)e).ErrorNumber;
                else
                    output.ErrorNumber = 1000;

                // The dialog title carries the library version from GetVersion.
                if (input.ErrorShowDialog == 1)
                    MessageBox.Show(e.Message, "Calterex.LordeRio.dll " + GetVersion().ToString());

                // Rethrown only when ErrorThrowException is 0. For any other value the exception
                // is swallowed, and the caller must read ErrorNumber and ErrorDescription from the
                // output.
                if (input.ErrorThrowException == 0)
                    throw;

            }
        }

        /// <summary>
        /// The steps ComputeShunt runs once the password is checked.
        /// </summary>
        private void ComputeShuntChecked(int ModeShunt, CoilInput input, CoilOutput output, SingleCoilData coilData)
        {
            // The coil is determined first; the air and fluid property steps both take it as an
            // argument.
            DetermineCoilProperties(input, coilData.coil);
            DetermineAirProperties(input, coilData.air, coilData.coil, false);
            DetermineFluidProperties(input, coilData.fluid, coilData.coil);

            // A LanguageID of 0 selects the default language for validation messages.
            int ShuntlanguageID = input.LanguageID == 0 ? Language.GetDefaultLanguageID() : input.LanguageID;

            // ModeShunt must be 1, 2 or 3; otherwise the error number is 1000.
            ValidateParameter(ModeShunt, Language.Message.ValidationModeShunt, ShuntlanguageID, "", new double[] { 1, 2, 3 }, 1000);
            // The air outlet temperature must be at least 0.001 K above the air inlet and at most
            // 200 °C. Both solvers depend on a positive air heat gain.
            ValidateParameter(input.AirTemperatureOutlet, Language.Message.ValidationAirOutletTemperature, ShuntlanguageID, "°C", true, coilData.air.i.T + 1e-3, 200, 1000);

            coilData.air.o.T = input.AirTemperatureOutlet;

            // Modes 1 and 3 share the solver that finds the fluid mass flow; mode 2 keeps the
            // given flow and finds the fluid inlet temperature.
            if (ModeShunt == 1 || ModeShunt == 3)
            {
                ShuntHeater3WayAndFlowControl(coilData.air, coilData.fluid, coilData.coil);
            }
            else if (ModeShunt == 2)
            {
                // Only mode 2 needs a given fluid flow, so only mode 2 checks that it lies between
                // 0.1 and 999 (error 35).
                ValidateParameter(coilData.fluid.mf, Language.Message.ValidationFluidVolumetricFlow, ShuntlanguageID, "m³/h", true, 1e-1, 999, 35);
                ShuntHeater2Way(coilData.air, coilData.fluid, coilData.coil);
            }

            GetManifoldProperties(coilData.fluid, coilData.coil, coilData.coil);
            // The fluid pressure drop uses the mass flow after the solver, which in modes 1 and 3
            // is the solved flow.
            coilData.fluid.dP = dPFluidNonRefrigerants(coilData.fluid.mf, coilData.fluid, coilData.coil, coilData.coil);
            coilData.coil.weight = CalculateDryWeight(coilData.coil);
            FinalizeAirProperties(coilData.air, coilData.coil);

            // The dry air pressure drop is computed on a copy of the input with zero inlet
            // humidity and the computed outlet temperature, so the caller's input is left
            // unchanged.
            if (input.ModeCalculateAirPressureDropDry == 1)
            {
                CoilInput Input = input.Copy();
                Input.ModeAirMoistureInlet = 0;
                Input.AirHumidityInlet = 0;
                Input.AirTemperatureOutlet = coilData.air.o.T;

                try
                {
                    output.AirPressureDropDry = ComputeAirPressureDrop(Input);
                }
                catch (Exception)
                {
                    // Any failure of the dry run becomes error 1019, and its original message is
                    // dropped.
                    throw new CalterexException(Language.Message.AirsidePressureDropErrorAtDry, 1019);
                }
            }

            SetOutputVariables(output, coilData);

            string outputNumber = ""; string outputDesc = "";

            // Warnings are gathered after the outputs are set; numbers and descriptions come back
            // as strings.
            GetWarningMessages(input.LanguageID, coilData.air, coilData.fluid, coilData.coil, null, ref outputNumber, ref outputDesc);

            output.WarningDescription = outputDesc;
            output.WarningNumber = outputNumber;
        }

        /// <summary>
        /// <para>Shunt Heater calculation for a 3 Way Control configuration.</para>
        /// </summary>
        private void ShuntHeater3WayAndFlowControl(Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil)
        {
            double Q = 0;
            double Qmax = 0;
            double NTU = 0;
            double Re = 0;
            double Cmin = 0;
            double Ratio_Cmin_Cmax = 0;
            double Q_W = 0;

            // The first guess for the fluid outlet temperature is 1 K below the inlet temperature.
            double T_StartingCondition = fluid.i.T - 1;
            // The air-side resistance is computed once, for dry conditions, because the air
            // temperatures do not change inside the loop.
            double PassingAirResistance = AirResistance(Coil.defs.Condensation.NoCondensation, air, coil);

            bool showTurbulenceWarning = false;

            int max_iter = 200;
            for (int i = 0; i < max_iter; i++)
            {
                // Example: air mf 1 kg/s, Cp 1006 and a rise of 20 K give Q = 20120 W.
                Q = air.mf * air.i.Cp * (air.o.T - air.i.T);   // constant value throughout the calculation
                // The mass flow that would carry Q with the guessed fluid temperature drop.
                // Example: Cp 4180 and a drop of 1 K give 20120/4180 ≈ 4.81 kg/s.
                Q_W = Q / (fluid.i.Cp * (fluid.i.T - T_StartingCondition));
                Re = CalculateFluidReynoldsNumber(Q_W, fluid.i.mu, coil);
                double PassingWaterResistance = WaterResistance(Q_W, Re, fluid, coil, ref showTurbulenceWarning);
                double UA = CalculateUA(PassingAirResistance, coil.tubeResistance, PassingWaterResistance);

                // Cmin and the capacity ratio come from the air capacity and the trial fluid
                // capacity; NTU and effectiveness follow from them.
                CalculateCMinimum(air.mf, air.i.Cp, Q_W, fluid.i.Cp, out Cmin, out Ratio_Cmin_Cmax);

                NTU = UA / Cmin;

                double EPS = CalculateEPS(NTU, Ratio_Cmin_Cmax);

                Qmax = Cmin * (fluid.i.T - air.i.T);

                // The effectiveness needed to move Q at the current Cmin. The loop ends when the
                // heat-exchanger effectiveness matches it.
                double EPS_Required = Q / Qmax;

                // Relative error in percent; below 0.1 % the trial flow is accepted.
                double err = Math.Abs((EPS - EPS_Required) / EPS_Required * 100);

                if (err < 0.1)
                {
                    break;
                }

                // The next outlet-temperature guess is the temperature the fluid would reach if it
                // gave up the heat the coil actually transfers (EPS times Qmax) at the current
                // trial flow.
                T_StartingCondition = fluid.i.T - Qmax * EPS / (Q_W * fluid.i.Cp);

                // Checked at the end of the last pass, so 200 passes without convergence raise
                // error 1018.
                if (i >= max_iter - 1) throw new CalterexException(Language.Message.ShuntCalculationOutRange, 1018);
            }

            // The converged trial flow becomes the fluid mass flow, and the volume flow follows
            // from the inlet density.
            fluid.mf = Q_W;   //Kg/s
            fluid.vf = fluid.mf / fluid.i.rho;   //m^3/s
            // The outlet temperature and enthalpy are recomputed from Q and the solved flow, not
            // from the last guess.
            fluid.o.T = fluid.i.T - Q / (fluid.mf * fluid.i.Cp);
            fluid.Re = Re;
            fluid.o.H = fluid.i.H - Q / fluid.mf;

            // A Kelvin difference equals the Celsius difference, so Qmax matches the value used in
            // the loop.
            coil.Qmax = Cmin * (fluid.i.T_K - air.i.T_K);
            coil.Q = Q;
            coil.Qs = coil.Q;
            coil.Ql = 0;
            coil.NTU = NTU;
            coil.Cmin = Cmin;

            coil.Condensation = Coil.defs.Condensation.NoCondensation;

            // Without condensation the humidity ratio is unchanged. Relative humidity is
            // recomputed because the outlet air is warmer.
            air.o.w = air.i.w;
            air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
            air.dP = AirdP(air, coil);
            air.o.H = air.i.H + coil.Q / air.mf;
            // Log-mean of the two end differences (fluid in vs air out, fluid out vs air in). Both
            // must be positive, and they must differ, for the logarithm and the division to give a
            // number.
            air.LMTD = ((fluid.i.T - air.o.T) - (fluid.o.T - air.i.T)) / Math.Log((fluid.i.T - air.o.T) / (fluid.o.T - air.i.T), Math.E);
            coil.globalExchangeCoefficient = (coil.Q / (coil.surfaceExchange * air.LMTD));
        }

        /// <summary>
        /// <para>Shunt Heater calculation for a 2 Way Control valve.</para>
        /// </summary>
        private void ShuntHeater2Way(Coil.defs.Air air, Coil.defs.Fluid fluid, Coil.defs.Coil coil)
        {
            double Cmin = 0;
            double NTU = 0;
            double EPS = 0;
            double Ratio_Cmin_Cmax;

            // fluidTin starts at -1 as a marker meaning no inlet temperature has been computed
            // yet.
            double fluidTun = -1;
            double fluidTin = -1;
            double preTun = 0;
            double Re = 0;
            double Q = 0;

            // The dry air-side resistance is fixed for the whole loop.
            double PassingAirResistance = AirResistance(Coil.defs.Condensation.NoCondensation, air, coil);

            bool showTurbulenceWarning = false;

            double den;
            double mu;
            double cp;
            double k;
            double H;
            double Pr;

            // Up to 2000 passes, each re-evaluating water properties at the latest
            // inlet-temperature estimate.
            int max_iter = 2000;
            for (int i = 0; i < max_iter; i++)
            {
                // On the first pass the inlet properties already on the fluid are used; later
                // passes look them up at the previous fluidTin converted to kelvin.
                if (i != 0) //By passing the refprop calling when fluidTin equals to -1
                {
                    WaterRefProp(RefPropCacheShunt, fluidTin + 273.15, out den, out mu, out cp, out k, out H, out Pr);
                    fluid.i.rho = den;
                    fluid.i.mu = mu;
                    fluid.i.Cp = cp;
                    fluid.i.k = k;
                    fluid.i.H = H;
                    fluid.i.Pr = Pr;
                }

                Re = CalculateFluidReynoldsNumber(fluid.mf, fluid.i.mu, coil);
                double PassingWaterResistance = WaterResistance(fluid.mf, Re, fluid, coil, ref showTurbulenceWarning);
                double UA = CalculateUA(PassingAirResistance, coil.tubeResistance, PassingWaterResistance);

                CalculateCMinimum(air.mf, air.i.Cp, fluid.mf, fluid.i.Cp, out Cmin, out Ratio_Cmin_Cmax);

                NTU = UA / Cmin;
                EPS = CalculateEPS(NTU, Ratio_Cmin_Cmax);
                Q = air.mf * air.i.Cp * (air.o.T - air.i.T);
                // From Q = EPS*Cmin*(Tin - Tair,in). Example: Q 20120 W, EPS 0.6, Cmin 1006 give
                // 20120/603.6 + 20 ≈ 53.3 °C.
                fluidTin = Q / (EPS * Cmin) + air.i.T; //(KgWater.K / Kgwater) : (KgWater/s . KgWater/Kelvin)
                // Outlet temperature from the energy balance on the fixed fluid flow.
                fluidTun = fluidTin - Q / (fluid.mf * fluid.i.Cp);

                // Converged when two consecutive inlet estimates differ by less than 0.1 K. The
                // first pass is compared against 0.
                double err = Math.Abs(fluidTin - preTun);

                if (err < 0.1)
                {
                    break;
                }
                preTun = fluidTin;

                // Error 1018 is raised if the 2000th pass still has not converged.
                if (i >= max_iter - 1) throw new CalterexException(Language.Message.ShuntCalculationOutRange, 1018);
            }

            fluid.i.T = fluidTin;
            fluid.o.T = fluidTun;
            fluid.Re = Re;

            coil.Qmax = Cmin * (fluid.i.T_K - air.i.T_K);
            // Q is recomputed as EPS times Qmax; at convergence this matches the air-side Q to
            // within the loop's tolerance.
            coil.Q = EPS * coil.Qmax;
            coil.Qs = coil.Q;
            coil.Ql = 0;
            coil.NTU = NTU;
            coil.Cmin = Cmin;

            coil.Condensation = Coil.defs.Condensation.NoCondensation;

            // The enthalpy drop per kilogram of fluid equals Q divided by the fluid mass flow.
            fluid.o.H = fluid.i.H - coil.Q / fluid.mf;
            air.o.w = air.i.w;
            air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
            air.dP = AirdP(air, coil);
            air.o.H = air.i.H + coil.Q / air.mf;
            // Same log-mean form as the 3-way solver; both end differences must be positive and
            // unequal.
            air.LMTD = ((fluid.i.T - air.o.T) - (fluid.o.T - air.i.T)) / Math.Log((fluid.i.T - air.o.T) / (fluid.o.T - air.i.T), Math.E);
            coil.globalExchangeCoefficient = (coil.Q / (coil.surfaceExchange * air.LMTD));
        }

        #endregion

        #region Private Global

        /// <summary>
        /// Static fields are shared by all Coil instances and are set up once by the type
        /// initializer; an exception thrown there surfaces as a TypeInitializationException.
        /// </summary>
        private static DataSet ds = null;
        private static TableIndexes dsIndexes = new TableIndexes();
        /// <summary>
        /// The material table is built once, when the type is initialized.
        /// </summary>
        private static MaterialProperties[] Materials = DatabaseSetMaterialInformation();
        /// <summary>
        /// Separate lock objects for the database cache and the licence work, shared across all
        /// instances and threads.
        /// </summary>
        private static object DatabaseCacheLockObject = new object();
        private static object LicenseLockObject = new object();
        private static bool HardDiskFeedBackFileChecked = false;

        #endregion

        #region Manifolds

        /// <summary>
        /// One manifold list per material, each filled once and shared by every Coil.
        /// </summary>
        static List<ManifoldData> ManifoldsCopper = FillCopperManifolds();
        static List<ManifoldData> ManifoldsSteel = FillSteelManifolds();
        static List<ManifoldData> ManifoldsStainlessSteel = FillStainlessSteelManifolds();

        #endregion

        #region Debug Heat Exchanger

        /// <summary>
        /// It is intended for internal use.
        /// </summary>
        public static partial class AirCalculationStepByStep
        {
            /// <summary>
            /// Takes T in kelvin, evaluates a fourth-degree polynomial in °C and multiplies by
            /// 1000. At 273.15 K only e remains, giving 1006.156.
            /// </summary>
            public static double Cp(double T)
            {
                double temp = T - 273.15;
                double a = 5.240699 * Power(10, -13), b = -2.979734 * Power(10, -10), c = 1.729630 * Power(10, -7), d = 1.010510 * Power(10, -5), e = 1.006156;
                return 1000 * (a * Power(temp, 4) + b * Power(temp, 3) + c * Power(temp, 2) + d * temp + e);
            }

            /// <summary>
            /// Second-degree polynomial in °C scaled by 1000. At 0 °C it returns 1836.9061.
            /// </summary>
            public static double CpVapor(double T)
            {
                double temp = T - 273.15;
                double a = 8.4026951 * Power(10, -8), b = 2.2325979 * Power(10, -4), c = 1.8369061;
                return 1000 * (a * Power(temp, 2) + b * temp + c);
            }

            /// <summary>
            /// Fourth-degree polynomial in °C divided by 1000. At 0 °C it returns 0.024534534.
            /// </summary>
            public static double k(double T)
            {
                double temp = T - 273.15;
                double a = 24.534534, b = 7.546417 * Power(10, -2), c = -3.988317 * Power(10, -5), d = 1.534342 * Power(10, -7), e = -2.194301 * Power(10, -10);
                return (e * Power(temp, 4) + d * Power(temp, 3) + c * Power(temp, 2) + b * temp + a) / 1000;
            }

            /// <summary>
            /// Fourth-degree polynomial in °C divided by 10^6. At 0 °C it returns about 1.706e-5.
            /// </summary>
            public static double mu(double T)
            {
                double temp = T - 273.15;
                double a = 17.060438, b = 4.828736 * Power(10, -2), c = -4.018442 * Power(10, -5), d = 8.690480 * Power(10, -8), e = -1.265626 * Power(10, -10);
                return (e * Power(temp, 4) + d * Power(temp, 3) + c * Power(temp, 2) + b * temp + a) / Power(10, 6);
            }

            /// <summary>
            /// Ideal-gas density of moist air with humidity ratio w. Example: 101325 Pa, 293.15 K
            /// and w 0 give about 1.204.
            /// </summary>
            public static double rho(double T, double Patmosphere, double w)
            {
                double constant_R = 8314.41;
                double Mair = 28.96;
                double Mwater = 18.02;

                // The factor (1+w)/(1+w*Mair/Mwater) adjusts dry-air density for the water vapour
                // carried per kilogram of dry air.
                return (Mair * Patmosphere / (constant_R * T)) * (1 + w) / (1 + w * Mair / Mwater);
            }

            /// <summary>
            /// Takes T in kelvin and picks a correlation branch by °C range.
            /// </summary>
            public static double PsaturationOfWater(double T)
            {
                double temp = T - 273.15;

                double constant1 = 7.9151;   //ASHRAE Fundamentals 2005, pag 6.2
                double constant2 = 2.6726;
                double constant3 = 8.625 * Power(10, -1);
                double constant4 = 1.7691542 * Power(10, 5);
                double constant5 = -4.320414 * Power(10, 3);
                double constant6 = +5.797855;
                double constant7 = 9.7648047 * Power(10, 3);
                double constant8 = -3.177 * Power(10, 3);
                double constant9 = 4.170295;

                // z is built from T in kelvin, not from temp.
                double z = 1 / T - (constant1 - constant2 * Math.Log10(T)) * Power(10, -3) - constant3 * T * Power(10, -6);

                double Logaritm_of_Psaturation_kPa = 0;

                // The two ranges use different coefficient sets. A temperature at or below -100
                // °C, or above 300 °C, leaves the exponent at 0.
                if (-100 < temp && temp <= 0)
                {
                    Logaritm_of_Psaturation_kPa = constant4 * Power(z, 2) + constant5 * z + constant6;
                }

                if (0 < temp && temp <= 300)
                {
                    Logaritm_of_Psaturation_kPa = constant7 * Power(z, 2) + constant8 * z + constant9;
                }

                // Ten to the computed exponent, times 100000. An exponent left at 0 therefore
                // returns 100000.
                return Math.Pow(10, Logaritm_of_Psaturation_kPa) * 100000;
            }

            /// <summary>
            /// Humidity ratio from relative humidity given in percent. Example: 50 %, a saturation
            /// pressure of 2339 Pa and 101325 Pa give about 0.00727.
            /// </summary>
            public static double w(double relativeHumidity, double Patmosphere, double PsaturationOfWater)
            {
                double Mair = 28.96;
                double Mwater = 18.02;

                // The vapour partial pressure is relativeHumidity/100 times the saturation
                // pressure; the denominator is the dry-air partial pressure.
                return (Mwater / Mair) * (relativeHumidity / 100) * PsaturationOfWater / (Patmosphere - (relativeHumidity / 100) * PsaturationOfWater);
            }

            public static double wSaturated(double Patmosphere, double PsaturationOfWater)
            {
                double Mair = 28.96;
                double Mwater = 18.02;

                // The same formula at 100 % humidity. The denominator reaches zero or goes
                // negative once the saturation pressure reaches the atmospheric pressure.
                return (Mwater / Mair) * PsaturationOfWater / (Patmosphere - (PsaturationOfWater));
            }
        }

        #endregion


        #region MaterialStepByStep
        /// <summary>
        /// A separate material table for the step-by-step calculations, built once, when the type
        /// is initialized.
        /// </summary>
        static MaterialProperties[] MaterialsStepByStep = DatabaseSetMaterialInformationStepByStep();
        #endregion

    }
}
