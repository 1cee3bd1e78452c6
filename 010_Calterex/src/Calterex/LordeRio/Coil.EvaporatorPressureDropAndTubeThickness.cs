/*
 * Estimates refrigerant-side pressure drops for an evaporator and picks tube wall thicknesses from
 * fixed tables. The three pressure-drop methods share one recipe: build the flow geometry, compute
 * a Reynolds number, evaluate several friction-factor correlations, keep the largest, and multiply
 * it into a loss coefficient times dynamic pressure. The tube methods write
 * coil.tubeDiameterInternal, and the two-phase method recomputes total.requiredSurface, which the
 * superheat method reads as its denominator. The manifold method stores its inlet velocity on the
 * coil. The thickness methods map coil type, tube diameter, tube type, finned length, fluid ID and
 * material to one default thickness or a list of allowed values.
 */
using System;

namespace Calterex.LordeRio
{
    public partial class Coil : LordeRio.Coil_Interface 
    {

        /// <summary>
        /// Returns the superheated-vapour pressure drop along the tubes, scaled by the share of
        /// surface the superheat zone needs. Only fluid, coil and total feed the result. It
        /// overwrites coil.tubeDiameterInternal as a side effect.
        /// </summary>
        private double SuperHeatingFluidSidedPTube(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Fluid fluid, defs.Coil coil, TotalInformationEvaporator total)
        {

            double dP = 0;
            double CoFSH = 0;
            double f1 = 0;
            double f2 = 0;
            double f21 = 0;
            double fs = 0;
            double f22 = 0;
            double f = 0;
            double f23 = 0;
            // The apex angle is kept in degrees here and turned back into a half-angle in radians
            // wherever it is used.
            double apexAngle = Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;

            double roughness = 0;

            // Base wall roughness in metres, chosen by material ID; any other ID leaves it at 0,
            // so only the groove term below can add roughness.
            if (coil.tubeMaterialID == 2) roughness = (0.0015 * Math.Pow(10, -3));
            if (coil.tubeMaterialID == 1) roughness = (0.04 * Math.Pow(10, -3));
            if (coil.tubeMaterialID == 6) roughness = (0.08 * Math.Pow(10, -3));

            //Calculate the internal diameter
            coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2 * coil.tubeThickness;

            //Internal groove diameter
            double grooveInDiam = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;

            // Distance between grooves
            double distanceGroov;
            // A smooth tube (grooveHeight 0) makes both diameters equal, and the groove spacing
            // collapses to 0.
            if (grooveInDiam == coil.tubeDiameterInternal)
            {
                distanceGroov = 0;
            }
            else
            {
                // Half the groove pitch in mm, measured at the mean of the inner and groove-root
                // diameters. Example: 9 mm inner, 8.6 mm root, 60 grooves gives 17.6 * (pi/60) / 4
                // ≈ 0.230 mm.
                distanceGroov = ((coil.tubeDiameterInternal + grooveInDiam) * 1000 * (pi / coil.tubeGrooved.grooveCount) / 4);
            }

            double slotMinDtst = distanceGroov - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 180 / 2.0);
            double slotMaxDst = distanceGroov + coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 180 / 2.0);


            //Calculat internal flow diameter
            double flowArea = Math.Pow(1000, 2) * (Math.Pow((coil.tubeDiameterInternal + grooveInDiam), 2) * pi / 16.0);

            //Calculate total wetted perimeter
            double wettedPerim = 0;
            // Perimeter of one groove in mm: two flanks of length h/cos(apex/2) plus the spacing
            // minus h*tan(apex/2); it is then multiplied by the groove count.
            wettedPerim = 2 * coil.tubeGrooved.grooveHeight * 1000 / Math.Cos(apexAngle * pi / 180 / 2.0) + distanceGroov - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 180 / 2.0);
            wettedPerim = wettedPerim * coil.tubeGrooved.grooveCount;

            double totWetPrim;
            // The smooth branch yields a perimeter in metres rather than mm, but its hydraulic
            // diameter is replaced by the internal diameter a few lines below.
            if (coil.tubeDiameterInternal == grooveInDiam)
            {
                totWetPrim = pi * coil.tubeDiameterInternal;
            }
            else
            {
                totWetPrim = wettedPerim + coil.tubeGrooved.grooveCount * (distanceGroov - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 180 / 2.0));
            }

            // Standard 4A/P with the area in mm² and the perimeter in mm gives mm; dividing by
            // 1000 gives metres, the unit the roughness and Reynolds terms expect.
            double hydrDiameter = 4 * flowArea / totWetPrim / 1000;

            // For smooth tubes the hydraulic diameter is simply the internal diameter.
            if (coil.tubeGrooved.grooveHeight == 0) hydrDiameter = coil.tubeDiameterInternal;


            // Total flow section of all parallel circuits in m² (mm² divided by 1e6); the mass
            // flow is assumed split evenly over circuitCount.
            double totalArea = (coil.circuitCount) * flowArea / (Math.Pow(10, 6));

            // Mass flow divided by density gives the volume flow in m³/s; dividing by the total
            // area then gives the mean velocity in m/s.
            double avSpeed = fluid.mf / fluid.d.rho;

            double speed = avSpeed / totalArea;

            // A zero or negative Reynolds number makes the correlations below divide by zero or
            // take logs of non-positive values, so mf, rho and mu must be positive.
            double reTube = speed * hydrDiameter * fluid.d.rho / fluid.d.mu;

            double helixAngle;

            if (coil.tubeGrooved.grooveHeight != 0)
            {
                //Calculate roughness
                helixAngle = 36 * pi / 360;
                //%Ahadi et al (2015)
                helixAngle = Math.Acos(coil.tubeGrooved.helixCos);

                // Grooves add grooveHeight * sin⁴(helix) to the roughness, where the helix angle
                // comes from its cosine in radians. Example: a 0.2 mm groove at 18° adds about
                // 1.8e-6 m, giving 3.3e-6 m when the base is 1.5e-6 m.
                roughness = roughness + (coil.tubeGrooved.grooveHeight * 1000 * Math.Pow(Math.Sin(helixAngle), 4)) / 1000;
            }
            // Candidate friction factors: laminar 64/Re, Blasius and Mishra–Gupta. Later steps add
            // an iterated smooth-pipe form, a fully rough form and Colebrook; the largest of all
            // is used.
            f1 = 64 / reTube;
            f2 = 0.3164 / Math.Pow(reTube, 0.25);
            f21 = 0.0054 + 0.3964 / Math.Pow(reTube, 0.3);
            fs = 0.03;
            double f22Prev = 0.03;
            f22 = 0.03;
            f = 0.03;//Garnaik and Varma(2013) and Li et al(2009)
            int imax = 100;
            double j;
            // Fixed-point iteration of 1/√f = 2·log10(Re·√f), stopping once successive values
            // differ by less than 0.001 or after 100 passes. Example at Re 10000: 0.03 → 0.0238 →
            // 0.0246, then stop.
            for (int iter = 0; iter < imax; iter++)
            {
                j = 2 * (Math.Log10(reTube * Math.Pow(f, 0.5)));
                f = Math.Pow(1.0 / j, 2);
                if (Math.Abs(fs - f) < 0.001) break;
                fs = f;
            }

            //%Churchill(1973) equation
            f23 = 1 / Math.Pow((2 * Math.Log10(hydrDiameter / roughness) + 1.14), 2);

            //%Zigrang and Sylvester (1982)
            for (int iter = 0; iter < imax; iter++)
            {
                // Colebrook–White, 1/√f = −2·log10(2.51/(Re√f) + ε/(3.71·D)), iterated from 0.03
                // under the same tolerance and pass limit.
                j = 2.51 / (reTube * Math.Pow(f22, 0.5)) + roughness / (3.71 * hydrDiameter);
                f22 = Math.Pow(-2 * Math.Log10(j), -2);
                if (Math.Abs(f22Prev - f22) < 0.001) break;
                f22Prev = f22;

            }

            // The most conservative factor wins. Example: at Re 1000 the laminar 0.064 beats
            // Blasius at 0.056; at Re 10000, Blasius at 0.0316 beats the laminar 0.0064.
            dP = Math.Max(f1, f2);
            dP = Math.Max(dP, f21);
            dP = Math.Max(dP, f);
            dP = Math.Max(dP, f23);
            dP = Math.Max(dP, f22);            

            // Loss coefficient: pass friction plus one loss per pass plus 5, weighted by the
            // superheat share of the surface. Example: 4 passes, f 0.03, L 2 m, Dh 0.008 m gives
            // 30+3+1+5 = 39; at a 0.2 share that is 7.8.
            CoFSH = (coil.passCount * dP * coil.length / hydrDiameter + (coil.passCount - 1) + 1 + 5) * (total.SH.requiredSurface / total.requiredSurface); //no of u-bends, *5 coef of 5 velocity times can enter U-bend before flow separates

            // Pressure drop = coefficient × ½·rho·v², in Pa when the inputs are SI.
            dP = CoFSH * fluid.d.rho * speed * speed * 1 / 2.0;

            return dP;
        }

        /// <summary>
        /// Returns the two-phase tube pressure drop: a friction term weighted by the two-phase
        /// surface share, plus an acceleration term from the density change. It also resets
        /// total.TP.dPTubeArea and recomputes total.requiredSurface.
        /// </summary>
        private double TwoPhaseFluidSidedPTube(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Fluid fluid, defs.Coil coil, TotalInformationEvaporator total)
        {
            double dP = 0;
            total.TP.dPTubeArea = 0;
            double f1 = 0;
            double f2 = 0;
            double f21 = 0;
            double f22 = 0;
            double f23 = 0;
            double fs = 0;
            double f = 0;
            // Viscosity and density are taken from PressurePhase at the fluid pressure with phase
            // argument 1. They feed the viscosity ratio, gstar and the acceleration term.
            double v1 = RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).mu;
            double rho = RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).rho;



            coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2.0 * coil.tubeThickness;
            double apexAngle = Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;
            double roughness = 0;

            // Unlike the superheat method, the helix angle is read in degrees and converted to
            // radians in the roughness formula below.
            double helixAngle = coil.tubeGrooved.helix;
            //Internal groove diameter
            double grooveInDiam = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;


            //Internal groove diameter
            grooveInDiam = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;

            // Distance between grooves
            double distanceGroov = 0;
            if (grooveInDiam == coil.tubeDiameterInternal)
            {
                distanceGroov = 0;
            }
            else
            {
                distanceGroov = ((coil.tubeDiameterInternal + grooveInDiam) * 1000 * (pi / coil.tubeGrooved.grooveCount) / 4);
            }
            double slotMinDtst = distanceGroov - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 360);
            double slotMaxDst = distanceGroov + coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 360);


            //Calculate internal flow diameter
            double flowArea = Math.Pow(1000, 2) * (Math.Pow((coil.tubeDiameterInternal + grooveInDiam), 2) * pi / 16);


            //Calculate total wetted perimeter
            double wettedPerim = 0;
            wettedPerim = 2 * coil.tubeGrooved.grooveHeight * 1000 / Math.Cos(apexAngle * pi / 360) + distanceGroov - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 360);
            wettedPerim = wettedPerim * coil.tubeGrooved.grooveCount;

            double totWetPrim = 0;
            if (coil.tubeDiameterInternal == grooveInDiam)
            {
                totWetPrim = pi * coil.tubeDiameterInternal;
            }
            else
            {
                totWetPrim = wettedPerim + coil.tubeGrooved.grooveCount * (distanceGroov - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(apexAngle * pi / 360));
            }

            double hydrDiameter = 4 * flowArea / totWetPrim / 1000; //[m] checked

            if (coil.tubeGrooved.grooveHeight == 0) hydrDiameter = coil.tubeDiameterInternal;


            double totalArea = (coil.circuitCount * flowArea) / (Math.Pow(10, 6)); //; [m2]

            double avSpeedL3 = fluid.mf / fluid.d.rho; //; [m3/s]

            double speedL3 = avSpeedL3 / totalArea; // [m/s]
            double reTube = speedL3 * hydrDiameter * fluid.d.rho / fluid.d.mu; //  [-]

            //Calculate roughness

            if (coil.tubeMaterialID == 2) roughness = (0.0015 * Math.Pow(10, -3)); //%[Copper]
            if (coil.tubeMaterialID == 1) roughness = (0.04 * Math.Pow(10, -3));//%[mm DX UACIP carbon Steel]
            if (coil.tubeMaterialID == 6) roughness = (0.08 * Math.Pow(10, -3));//%[SS coils]

            if (coil.tubeGrooved.grooveHeight != 0)
            {

                // Same groove roughness rule as the superheat method: grooveHeight times the
                // fourth power of the sine of the helix angle, added to the material base.
                roughness = roughness + (coil.tubeGrooved.grooveHeight * 1000 * Math.Pow(Math.Sin(helixAngle * pi / 180), 4)) / 1000;
            }

            f1 = 64.0 / reTube;

            f2 = 0.3164 / Math.Pow(reTube, 0.25); // %Blangius equation- valid form Re<2e4

            f21 = 0.0054 + 0.3964 / Math.Pow(reTube, 0.3);// %Mishra and Gupta equation - valid for Re<1e5

            fs = 0.03; //%Initialising the iteration

            double f22Prev = 0.03; //%Initialising the iteration

            f22 = 0.03; //%Initialising the iteration

            f = 0.03;// %Initialising the iteration

            int imax = 100;
            double jj;

            // Same smooth-pipe fixed-point iteration as the superheat method, with the same 0.001
            // tolerance and 100-pass limit.
            for (int iteration = 0; iteration < imax; iteration++)
            {
                jj = 2 * (Math.Log10((reTube) * Math.Pow(f, 0.5)));
                f = Math.Pow(1 / jj, 2);
                if (Math.Abs(fs - f) < 0.001)
                    break;
                fs = f;
            }

            // %Churchill 1977 equation
            f23 = 1 / Math.Pow((2 * Math.Log10(hydrDiameter / roughness) + 1.14), 2);



            for (int iteration = 0; iteration < imax; iteration++)
            {
                jj = 2.51 / ((reTube) * Math.Pow(f22, 0.5)) + (roughness) / (3.71 * hydrDiameter);
                f22 = Math.Pow(-2 * Math.Log10(jj), -2);
                if (Math.Abs(f22Prev - f22) < 0.001) break;
                f22Prev = f22;
            }

            dP = Math.Max(f1, f2);
            dP = Math.Max(dP, f21);
            dP = Math.Max(dP, f);
            dP = Math.Max(dP, f23);
            dP = Math.Max(dP, f22);
            // The total surface is rebuilt from the two zones. The superheat method divides by
            // this same field, so its share uses whatever value was set here last.
            total.requiredSurface = total.TP.requiredSurface + total.SH.requiredSurface;
            // Like the superheat coefficient: each pass contributes f·L/Dh plus 1, then 5 is
            // added, and the sum is weighted by the two-phase surface share.
            double CoFTP = ((coil.passCount) * (dP * coil.length / hydrDiameter + 1) + 5) * (total.TP.requiredSurface / total.requiredSurface);

            // Mass flux G in kg/m²/s over all circuits, used both in the multiplier and in the
            // acceleration term.
            double vv1 = fluid.mf / totalArea; //%[kg/m2/s]
            double muRatio = v1 / fluid.d.mu;
            double gg = Math.Pow(vv1, 0.5) * muRatio;

            //% Kruise-Stewart
            double gstar = 62 * Math.Pow(v1, 1 / 6.0) * Math.Pow((GravityConstant), (1 / 6.0)) * Math.Pow(rho, 1 / 3.0) * Math.Pow((rho / fluid.d.rho), 1 / 10.0);
            // Ratio of √G times the viscosity ratio to the Kruise-Stewart reference flux gstar; it
            // scales the quality-dependent term of the multiplier.
            double Gratio = gg / gstar;
            double vf = 0;
            double intF = 0;
            double xv;
            // Ten midpoints from 0.05 to 0.95. The 0.96 limit leaves room for floating-point drift
            // after the repeated additions of 0.1.
            for (xv = 0.05; xv < 0.96; xv += 0.1)
            {
                vf = Math.Pow(xv, 0.7368421052631579) + Gratio * Math.Pow(xv, 0.7368421052631579) * Math.Pow((1 - xv), 0.5);
                // Each midpoint is weighted by 0.1, so intF approximates the integral of vf^2.375
                // over quality from 0 to 1 by the midpoint rule.
                intF = intF + (0.1 * Math.Pow(vf, 2.375));
            }


            // Friction part: coefficient × integral × G²/(2·rho). Acceleration part: G² times the
            // difference in specific volume between fluid.d.rho and the phase-1 density.
            dP = CoFTP * intF * Math.Pow(vv1, 2) / (fluid.d.rho * 2) +
                Math.Pow(vv1, 2) * (1 / fluid.d.rho - 1 / rho);



            return dP;
        }

        /// <summary>
        /// Returns the pressure drop in the inlet manifold, using fluid properties at point[0]. It
        /// also stores the manifold velocity in coil.manifoldOutletFluidSpeed.
        /// </summary>
        private double StepByStepEvapdPManifold(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            double dP;

            //Calculate inlet manifold velocity
            double totalFlow = fluid.mf;
            // The mass flow is split over the manifold sets and converted to velocity through a
            // circular bore. Example: 0.1 kg/s, 2 sets, rho 30, d 0.02 m gives about 5.3 m/s.
            double velocity = 4 * totalFlow / coil.manifoldSetCount / (point[0].fluid.rho * coil.manifoldOutletInnerDiameter * coil.manifoldOutletInnerDiameter * pi);
            // The computed velocity is written back to the coil for use outside this method.
            coil.manifoldOutletFluidSpeed = velocity;

            //Calculate reynolds number
            double Re = velocity * (coil.manifoldOutletInnerDiameter) * (point[0].fluid.rho) / (point[0].fluid.mu);

            //Calculate friction factors

            //%Hagan-Poiseulle equation- valid for all Re
            double f1 = (64.0 / (Re));

            // %Blangius equation- valid form Re<2e4
            double f2 = (0.3164 / (Math.Pow(Re, 0.25)));

            // %Mishra and Gupta equation - valid for Re<1e5
            double f21 = (0.0054 + 0.3964 / (Math.Pow(Re, 0.3)));

            double roughness = 0;

            // With any other material ID the roughness stays 0. The rough-pipe term then becomes
            // 1/∞² = 0, and Colebrook reduces to its smooth form.
            if (coil.tubeMaterialID == 2) roughness = (0.0015 * Math.Pow(10, -3));
            if (coil.tubeMaterialID == 1) roughness = (0.04 * Math.Pow(10, -3));
            if (coil.tubeMaterialID == 6) roughness = (0.08 * Math.Pow(10, -3));

            double fs = 0.03; //%Initialising the iteration
            double f22Prev = 0.03; //%Initialising the iteration
            double f22 = 0.03; //%Initialising the iteration
            double f = 0.03;// %Initialising the iteration
            int imax = 100;
            double j;
            for (int iteration = 0; iteration < imax; iteration++)
            {
                // Here the smooth-pipe iteration subtracts 0.8 inside the bracket (Prandtl's
                // form), unlike the two tube methods.
                j = 2 * (Math.Log10((Re) * Math.Pow(f, 0.5))) - 0.8;
                f = Math.Pow(1 / j, 2);
                if (Math.Abs(fs - f) < 0.001)
                    break;
                fs = f;
            }

            //%Churchill(1973) equation
            double f23 = 1 / (Math.Pow(2 * (Math.Log10(coil.manifoldOutletInnerDiameter / roughness)) + 1.14, 2));

            //%Zigrang and Sylvester (1982)
            for (int iteration = 0; iteration < imax; iteration++)
            {
                j = 2.51 / ((Re) * Math.Pow(f22, 0.5)) + (roughness) / (3.71 * coil.manifoldOutletInnerDiameter);
                f22 = Math.Pow(-2 * Math.Log10(j), -2);
                if (Math.Abs(f22Prev - f22) < 0.001)
                    break;
                f22Prev = f22;

            }


            // As in the tube methods, the largest of the six friction factors is used.
            dP = Math.Max(f1, f2);
            dP = Math.Max(dP, f21);
            dP = Math.Max(dP, f);
            dP = Math.Max(dP, f23);
            dP = Math.Max(dP, f22);

            // Manifold length is the coil height shared among the manifold sets plus 0.2 m.
            double manifoldLength = coil.height / coil.manifoldSetCount + 0.2;
            dP = manifoldLength * dP / coil.manifoldOutletInnerDiameter + 3; //Number of 180 deg bends assummed to be 2 (CRANE)
            // The coefficient (f·L/d + 3) is multiplied by ½·rho·v² at the inlet-point density.
            dP = dP * point[0].fluid.rho * velocity * velocity / 2.0;


            return dP;
        }

        /// <summary>
        /// Gets the possible tube thickness lin-spc for tubes in the 3 to 5 mm
        /// </summary>
        /// <param name="CoilType"></param>
        /// <param name="geometrySize"></param>
        /// <param name="tubeDiameter"></param>
        /// <param name="tubeType"></param>
        /// <param name="FinnedLength"></param>
        /// <returns></returns>
        public double GetTubeThickness(int CoilType, Coil.GeometrySize geometrySize, Coil.TubeDiameter tubeDiameter, Coil.TubeType tubeType, double FinnedLength)
        {
            // Passing FldID −1 matches none of the fluid-ID groups, so coil type 4 smooth tubes
            // get −1 through this overload.
            return GetTubeThickness(CoilType, geometrySize, tubeDiameter, tubeType, FinnedLength, -1);
        }

        /// <summary>
        /// Gets the possible tube thickness lin-spc for tubes in the 3 to 5 mm
        /// </summary>
        /// <param name="CoilType"></param>
        /// <param name="GeometryID"></param>
        /// <param name="FinnedLength"></param>
        /// <returns></returns>
        public double GetTubeThickness(int CoilType, int GeometryID, double FinnedLength)
        {
            // Resolves the geometry through the four-argument overload with FldID −1.
            return GetTubeThickness(CoilType, GeometryID, FinnedLength, -1);
        }

        /// <summary>
        /// This function will give the tube thickness that will be written to the wind file - If -1 is returned, then the included THK in the tube material will be used
        /// </summary>
        /// <param name="geometrySize"></param>
        /// <param name="tubeDiameter"></param>
        /// <param name="tubeType"></param>
        /// <returns></returns>
        public double GetTubeThickness(int CoilType, Coil.GeometrySize geometrySize, Coil.TubeDiameter tubeDiameter, Coil.TubeType tubeType, double FinnedLength, int FldID)
        {
            // −1 is the result for any coil type, diameter or fluid-ID combination the tables
            // below do not cover.
            double thickness = -1;

            #region Size Settings
            // tubeDiameter holds one enum value, so at most one flag is true and the order of the
            // else-if chains does not change the result.
            bool size_3_8_inch = (tubeDiameter == Coil.TubeDiameter._3x8inch);
            bool size_5_16_inch = (tubeDiameter == Coil.TubeDiameter._5x16inch);
            bool size_1_2_inch = (tubeDiameter == Coil.TubeDiameter._1x2inch);
            bool size_5_8_inch = (tubeDiameter == Coil.TubeDiameter._5x8inch);
            bool size_12mm = (tubeDiameter == Coil.TubeDiameter._12mm);
            bool size_15mm = (tubeDiameter == Coil.TubeDiameter._15mm);
            #endregion

            //DX & ATA
            if ((CoilType == 1) || (CoilType == 2) || (CoilType == 7))
            {
                // The limit is inclusive. Example: a 3/8 inch tube gets 0.3 at a finned length of
                // 6000 and 0.35 at 6001.
                if (FinnedLength <= 6000)
                {
                    #region Tube Diameter selection
                    if (size_5_16_inch) thickness = (0.28);
                    else if (size_3_8_inch) thickness = (0.3);
                    else if (size_12mm) thickness = (0.3);
                    else if (size_1_2_inch) thickness = (0.35);
                    else if (size_15mm) thickness = (0.36);
                    else if (size_5_8_inch) thickness = (0.4);
                    #endregion
                }
                else
                {
                    #region Tube Diameter selection
                    if (size_5_16_inch) thickness = (0.3);
                    else if (size_3_8_inch) thickness = (0.35);
                    else if (size_12mm) thickness = (0.35);
                    else if (size_1_2_inch) thickness = (0.4);
                    else if (size_15mm) thickness = (0.45);
                    else if (size_5_8_inch) thickness = (0.5);
                    #endregion
                }
            }
            //Flooded and Condensers
            else if ((CoilType == 3) || (CoilType == 6))
            {
                // For these coil types the grooved table differs from the smooth one for 3/8 inch,
                // 12 mm and the half-inch and larger sizes.
                if (tubeType == Coil.TubeType.Grooved)
                {
                    #region Tube Diameter selection
                    if (size_5_16_inch) thickness = (0.28);
                    else if (size_3_8_inch) thickness = (0.28);
                    else if (size_12mm) thickness = (0.32);
                    else if (size_1_2_inch) thickness = (0.4);
                    else if (size_15mm) thickness = (0.4);
                    else if (size_5_8_inch) thickness = (0.4);
                    #endregion
                }
                else
                {
                    #region Tube Diameter selection
                    if (size_5_16_inch) thickness = (0.28);
                    else if (size_3_8_inch) thickness = (0.3);
                    else if (size_12mm) thickness = (0.3);
                    else if (size_1_2_inch) thickness = (0.35);
                    else if (size_15mm) thickness = (0.36);
                    else if (size_5_8_inch) thickness = (0.4);
                    #endregion
                }
            }
            //5 bar horizontal coils
            else if (CoilType == 4)
            {
                // The grooved table for coil type 4 has no 15 mm or 5/8 inch entry, so those sizes
                // return −1.
                if (tubeType == Coil.TubeType.Grooved)
                {
                    #region Tube Diameter selection
                    if (size_5_16_inch) thickness = (0.26);
                    else if (size_3_8_inch) thickness = (0.3);
                    else if (size_12mm) thickness = (0.35);
                    else if (size_1_2_inch) thickness = (0.4);
                    #endregion
                }
                else
                {
                    #region Tube Diameter selection
                    // Smooth tubes on coil type 4 get a value only for the listed fluid IDs or the
                    // second group (34, 35); any other ID returns −1.
                    if ((FldID == 19) || (FldID == 20) || (FldID == 28) || (FldID == 29) || (FldID == 30) || (FldID == 32) || (FldID == 56))
                    {
                        if (FinnedLength <= 4000)
                        {
                            if (size_5_16_inch) thickness = (0.28);
                            else if (size_3_8_inch) thickness = (0.3);
                            else if (size_12mm) thickness = (0.35);
                            else if (size_1_2_inch) thickness = (0.35);
                            else if (size_15mm) thickness = (0.4);
                            else if (size_5_8_inch) thickness = (0.4);
                        }
                        else
                        {
                            if (size_5_16_inch) thickness = (0.28);
                            else if (size_3_8_inch) thickness = (0.3);
                            else if (size_12mm) thickness = (0.35);
                            else if (size_1_2_inch) thickness = (0.4);
                            else if (size_15mm) thickness = (0.4);
                            else if (size_5_8_inch) thickness = (0.4);
                        }
                    }
                    else if ((FldID == 34) || (FldID == 35)) //EEV Evaps normal
                    {
                        if (FinnedLength <= 4000)
                        {
                            if (size_5_16_inch) thickness = (0.3);
                            else if (size_3_8_inch) thickness = (0.4);
                            else if (size_12mm) thickness = (0.5);
                            else if (size_1_2_inch) thickness = (0.5);
                            else if (size_15mm) thickness = (0.5);
                            else if (size_5_8_inch) thickness = (0.5);
                        }
                        else
                        {
                            if (size_5_16_inch) thickness = (0.32);
                            else if (size_3_8_inch) thickness = (0.4);
                            else if (size_12mm) thickness = (0.5);
                            else if (size_1_2_inch) thickness = (0.5);
                            else if (size_15mm) thickness = (0.5);
                            else if (size_5_8_inch) thickness = (0.5);
                        }
                    }
                    #endregion
                }
            }
            else
                return thickness;
            // Both the fall-through branch and this line return the same variable, which is −1
            // unless a table entry matched.
            return thickness;
            
        }

        /// <summary>
        /// This function will give the tube thickness that will be written to the wind file - If -1 is returned, then the included THK in the tube material will be used
        /// </summary>
        /// <param name="CoilType"></param>
        /// <param name="GeometryID"></param>
        /// <param name="FinnedLength"></param>
        /// <param name="FldID"></param>
        /// <returns></returns>
        public double GetTubeThickness(int CoilType, int GeometryID, double FinnedLength, int FldID)
        {
            Coil.GeometrySize geometrySize;
            Coil.TubeDiameter tubeDiameter;
            Coil.FinType fintype;
            Coil.TubeType tubeType;

            // Looks up size, diameter, fin type and tube type from the geometry ID; the fin type
            // is not passed on.
            GetGeometryProperties(GeometryID, out geometrySize, out tubeDiameter, out fintype, out tubeType);

            return GetTubeThickness(CoilType, geometrySize, tubeDiameter, tubeType, FinnedLength, FldID);
        }

        /// <summary>
        /// This function will give the possible tube thickness lin-spc for tubes in the 3 to 5 mm. LIN 506 and THK 510
        /// These will be used in the drop down lists available in getting the tube thickness
        /// </summary>
        /// <param name="CoilType"></param>
        /// <param name="geometrySize"></param>
        /// <param name="tubeDiameter"></param>
        /// <param name="tubeType"></param>
        /// <param name="fintype"></param>
        /// <param name="FinnedLength"></param>
        /// <param name="FldID"></param>
        /// <param name="TubeMaterialID"></param>
        /// <param name="IsTurbulator"></param>
        /// <returns></returns>
        public double[] GetTubeThicknessValues(int CoilType, Coil.GeometrySize geometrySize, Coil.TubeDiameter tubeDiameter, Coil.TubeType tubeType, Coil.FinType fintype, double FinnedLength, int FldID, int TubeMaterialID, bool IsTurbulator)
        {
            // thicknessArray holds the full table for the diameter and material; thicknessArray1
            // receives its trimmed suffix.
            double[] thicknessArray1 = null;
            double[] thicknessArray = null;

            //SS Material
            if (TubeMaterialID == 5)
            {
                // Material 5 returns a fixed list at once, bypassing the fluid-ID-7 rule, the
                // material-8 rule and the trimming below.
                thicknessArray = new double[] { 0.3, 0.32, 0.35, 0.4, 0.45, 0.5, 0.635, 0.85 };        
    
                return thicknessArray;
            }
            #region Copper material
            // Each diameter branch picks a list by material; combinations without a list get {−1},
            // which the caller reads as "use the tube material's own thickness".
            if (tubeDiameter == Coil.TubeDiameter._3x8inch)
            {
                //Copper
                if (TubeMaterialID == 2)
                {
                    thicknessArray = new double[] { 0.3, 0.35, 0.4, 0.5, 0.635 };
                    if(FinnedLength >= 6000)
                        thicknessArray = new double[] { 0.3, 0.35, 0.4, 0.5, 0.635 };

                    // Fluid ID 6 replaces the copper list with its own values.
                    if(FldID == 6)
                        thicknessArray = new double[]{0.56, 0.68};
                }
                else if (TubeMaterialID == 1)
                {
                    if (tubeType == Coil.TubeType.Smooth)
                    {
                        if (FldID != 6)
                            thicknessArray = new double[2] { 0.6, 1 };
                        else
                            thicknessArray = new double[]{-1};
                    }else
                        thicknessArray = new double[]{-1};
                }
                else
                    thicknessArray = new double[]{-1};

             }
            else if (tubeDiameter == Coil.TubeDiameter._5x16inch)
            {
                //Copper
                if (TubeMaterialID == 2)
                {
                    thicknessArray = new double[] { 0.28, 0.30, 0.32, 0.35, 0.40, 0.50, 0.635 };     
                                    
                    if (FldID == 6)
                        thicknessArray = new double[] { 0.55, 0.9 };
                }
                else if (TubeMaterialID == 1)
                {
                    if (tubeType == Coil.TubeType.Smooth)
                    {
                        if (FldID != 6)
                            thicknessArray = new double[2] { 0.5, 1 };
                        else
                            thicknessArray = new double[] { -1 };
                    }
                    else
                        thicknessArray = new double[] { -1 };
                }
                else
                    thicknessArray = new double[] { -1 };
            }
            else if (tubeDiameter == Coil.TubeDiameter._1x2inch)
            {
                //Copper
                if (TubeMaterialID == 2)
                {
                    thicknessArray = new double[] { 0.30,0.35,0.40, 0.45, 0.50,0.635,0.90 };
                    if (FldID == 6)
                        thicknessArray = new double[] { 0.4,0.69, 0.9 };
                }
                else if (TubeMaterialID == 1)
                {
                    if (tubeType == Coil.TubeType.Smooth)
                    {
                        if (FldID != 6)
                            thicknessArray = new double[] { 1 };
                        else
                            thicknessArray = new double[] { -1 };
                    }
                    else
                        thicknessArray = new double[] { -1 };
                }
                else
                    thicknessArray = new double[] { -1 };
            }
            else if (tubeDiameter == Coil.TubeDiameter._5x8inch)
            {
                //Copper
                if (TubeMaterialID == 2)
                {
                    // 5/8 inch copper on coil type 4 or with fluid ID 6 gives {−1}; other
                    // materials get {−1} as well.
                    if (CoilType == 4)
                        thicknessArray = new double[] { -1 };
                    else
                    {
                        thicknessArray = new double[] { 0.30, 0.35, 0.40, 0.45, 0.5, 0.56, 0.635, 0.70, 1 };

                        if (FldID == 6)
                            thicknessArray = new double[] { -1 };
                    }
                }
                else
                    thicknessArray = new double[] { -1 };               
            }
            else if (tubeDiameter == Coil.TubeDiameter._12mm)
            {
                //Copper
                if (TubeMaterialID == 2)
                {
                    thicknessArray = new double[] {0.30, 0.32, 0.35, 0.40,0.45, 0.50, 0.635, 0.85 };

                    // The overrides run in sequence, so the last true one wins. Example: fluid ID
                    // 6, a turbulator and coil type 5 give {0.635, 0.85}.
                    if (FldID == 6)
                        thicknessArray = new double[] { 0.68, 0.85 };
                    if (IsTurbulator)
                        thicknessArray = new double[] { 0.35 };
                    if (CoilType == 5)//Condenser
                        thicknessArray = new double[] { 0.635, 0.85 };
                }
                else if (TubeMaterialID == 1 && tubeType == Coil.TubeType.Smooth && FldID != 6 && !IsTurbulator && CoilType != 5)
                    thicknessArray = new double[] { 1 };
                else if (geometrySize == GeometrySize.F32x28 && (tubeDiameter == Coil.TubeDiameter._12mm || tubeDiameter == Coil.TubeDiameter._15mm) &&
                    (fintype == Coil.FinType.Corrugated || fintype == Coil.FinType.Flat) && tubeType == Coil.TubeType.Smooth)
                    thicknessArray = new double[] { -1 }; //No tube_subtype is throwing errors
                else if (TubeMaterialID == 6) //FC tube
                {
                    if (tubeType == Coil.TubeType.Smooth)
                        thicknessArray = new double[] { 0.5, 0.7 };
                    else
                        thicknessArray = new double[] { -1 };
                }
                else if (TubeMaterialID == 8)
                {
                    if (CoilType == 5)
                        thicknessArray = new double[] { -1 };
                    else
                        thicknessArray = new double[] { -1 };
                }
                else
                    thicknessArray = new double[] { -1 };                         
            }
            else if (tubeDiameter == Coil.TubeDiameter._15mm)
            {
                //Copper
                if (TubeMaterialID == 2)
                {
                    thicknessArray = new double[] { 0.30, 0.35, 0.36, 0.40, 0.45, 0.50, 0.56, 0.635, 0.90 };

                    if (FldID == 6)
                    {
                        if (tubeType == Coil.TubeType.Smooth)
                            thicknessArray = new double[] { 0.85, 1.05 };
                        else if (tubeType == Coil.TubeType.Grooved)
                            thicknessArray = new double[] { 0.65 };
                    }
                    if (IsTurbulator)
                        thicknessArray = new double[] { 0.40 };
                    if (CoilType == 5)//Condenser
                        thicknessArray = new double[] { 0.635, 0.90 };

                }
                else if (TubeMaterialID == 6) //FC tube
                {
                    if (tubeType == Coil.TubeType.Smooth)
                        thicknessArray = new double[] { 0.5, 0.7 };
                    else
                        thicknessArray = new double[] { -1 };
                }
                else if (TubeMaterialID == 1)
                {
                    if (tubeType == Coil.TubeType.Smooth)
                    {
                        if (FldID != 6 && !IsTurbulator && CoilType != 5)
                            thicknessArray = new double[] { 1 };
                        else
                            thicknessArray = new double[] { -1 };
                    }
                    else
                        thicknessArray = new double[] { -1 };
                }
                else if (TubeMaterialID == 8)
                {
                    if (CoilType == 5)
                        thicknessArray = new double[] { -1 };
                    else
                        thicknessArray = new double[] { -1 };
                }
                else
                    thicknessArray = new double[]{-1};                                
            }
            else if (tubeDiameter == Coil.TubeDiameter._20mm)
            {
                thicknessArray = new double[] { 0.30, 0.35, 0.40, 0.45, 0.5, 0.56, 0.635, 0.9, 1.0, 1.25};
                if (TubeMaterialID == 8)
                {
                    if (CoilType == 5)
                        thicknessArray = new double[] { -1 };
                }
            }
            else if ((tubeDiameter == Coil.TubeDiameter._5mm) || (tubeDiameter == Coil.TubeDiameter._6mm) ||
                (tubeDiameter == Coil.TubeDiameter._6x35mm) || (tubeDiameter == Coil.TubeDiameter._6x5mm) ||
                (tubeDiameter == Coil.TubeDiameter._7mm) || (tubeDiameter == Coil.TubeDiameter._8mm) || (tubeDiameter == Coil.TubeDiameter._10mm))
            {
                thicknessArray = new double[] { 0.6, 0.7, 0.8, 0.9, 1 };
            }
            #endregion

            // Only diameters without any branch leave the array null; every branch above assigns
            // at least {−1}.
            if (thicknessArray == null)
                throw new Exception("The selected geometry is not supported for automatic tube thickness selection");
 
            //This is used to trim the first thickness array to start irom the minimu value of the second
            //Used S36xS28 copper with FC8,65 and SS probably applies to others
            if (TubeMaterialID == 8 && CoilType != 5 && tubeType == Coil.TubeType.Smooth)
                thicknessArray = new double[] { 0.5, 0.8, 1 };

            // Copper with fluid ID 7 always yields {−1}, whatever the table held.
            if ((TubeMaterialID == 2) && (FldID == 7))
                return thicknessArray =  new double[]{-1};
            
            ////Get the best thickness correlating to the selected diameter
            double thicknessFromDim = GetTubeThickness(CoilType, geometrySize, tubeDiameter, tubeType, FinnedLength, FldID);
              // A turbulator or coil types 1 and 2 set the minimum to −1, so the full list is
              // kept.
              if (IsTurbulator)
                thicknessFromDim = -1;
              //No thickness should be chosen for DX coils used as free-floating
              if (CoilType == 1 || CoilType == 2)
                  thicknessFromDim = -1;

            // Keeps the list from the first value at or above the default thickness onward.
            // Example: 3/8 inch copper, coil type 4 smooth, fluid ID 34, 3000 mm gives a default
            // of 0.4, so {0.3, 0.35, 0.4, 0.5, 0.635} becomes {0.4, 0.5, 0.635}.
            for (int i = 0; i < thicknessArray.Length; i++)
            {
                if (thicknessArray[i] >= thicknessFromDim)
                {
                    thicknessArray1 = new double[thicknessArray.Length - i];

                    for (int j = i; j < thicknessArray.Length; j++)
                    {
                        thicknessArray1[j - i] = thicknessArray[j];
                    }
                    break;
                }
            }
            // A {−1} table is returned as is, not as the trimmed copy.
            if (thicknessArray[0] == -1)
                return thicknessArray;
            return thicknessArray1; 
        }

        /// <summary>
        /// This function will give the possible tube thickness lin-spc for tubes in the 3 to 5 mm. LIN 506 and THK 510
        /// These will be used in the drop down lists available in getting the tube thickness
        /// </summary>
        /// <param name="CoilType"></param>
        /// <param name="GeometryID"></param>
        /// <param name="FinnedLength"></param>
        /// <param name="FldID"></param>
        /// <param name="TubeMaterialID"></param>
        /// <param name="IsTurbulator"></param>
        /// <returns></returns>
        public double[] GetTubeThicknessValues(int CoilType, int GeometryID, double FinnedLength, int FldID, int TubeMaterialID, bool IsTurbulator)
        {
            Coil.GeometrySize geometrySize;
            Coil.TubeDiameter tubeDiameter;
            Coil.FinType fintype;
            Coil.TubeType tubeType;

            // Resolves the geometry ID into size, diameter, fin type and tube type, then uses the
            // full overload.
            GetGeometryProperties(GeometryID, out geometrySize, out tubeDiameter, out fintype, out tubeType);

            return GetTubeThicknessValues(CoilType, geometrySize, tubeDiameter, tubeType, fintype, FinnedLength, FldID, TubeMaterialID, IsTurbulator);
        }
    }
}
