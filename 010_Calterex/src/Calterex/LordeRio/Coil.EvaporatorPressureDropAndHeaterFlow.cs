/*
 * Sizes evaporator outlet manifolds from standard tube tables, then totals the evaporator
 * fluid-side pressure drop (tubes, manifold, circuit entry, distributor). Separately computes an
 * air-side thermal resistance for an evaporator coil from fin- and geometry-specific heat-transfer
 * correlations. Two heater solvers take either the fluid inlet or the fluid outlet temperature as
 * known and iterate a guess of the other one through HeaterStepByStep until the mass flow it
 * produces matches the requested flow. The air, fluid and coil objects are changed in place and
 * shared between passes, so manifold diameters are reset to -1 before each pass for manifold modes
 * 0 and 2 to force re-sizing.
 */
#region "Includes"
using System;
using System.Collections.Generic;
#endregion

#region "Calterex Coils object definition"

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Returns 1 / (h·E·At·tubeCount·finCount·rowCount), where h is the air convection
        /// coefficient from a j-factor style correlation and E the surface efficiency of one fin
        /// cell. Later blocks overwrite earlier ones, so the last matching correlation wins.
        /// </summary>
        private double AirDPEvaporator(defs.Condensation Condensation, defs.Air air, defs.Coil coil, double Tevaporation_K)
        {
            // Air mass flux through the minimum free-flow area; every correlation below is built
            // on it.
            double Gair = air.mf / coil.faceAreaMinimal;
            double EquipmentFactor = 0.0;
            double Dhf, ReD, Nf, Pln, Ps, Nj, Npckless, Ref, Po1, htextended;
            // Dry ripple-fin correlation, used only above freezing and for the listed geometry
            // IDs; all other cases fall to the wavy-fin branch.
            if (Tevaporation_K > 273.15 && (coil.geometryID == 1073 || coil.geometryID == 1074 || coil.geometryID == 54 || coil.geometryID == 37 ||
                coil.geometryID == 68 || coil.geometryID == 49))
            {//Rips fin
                // Collar diameter: tube outside diameter plus two fin thicknesses, used as the
                // Reynolds length scale in all later branches.
                Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                ReD = Gair * Dhf / air.i.mu;	//Re Dh
                htextended = coil.finDistance / coil.tubeDiameterExternal;
                EquipmentFactor = 0.213262 * Math.Pow(ReD, -0.51507) * Math.Pow(coil.rowCount, 0.09891) *
                    Math.Pow(coil.surfaceAreaTotal / (Math.PI * coil.tubeDiameterExternal * coil.tubeLengthTotal), 0.600543) *
                    Math.Pow((coil.finThickness / coil.XL), 0.072448);
            }
            else
            {//Other fins
                Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                ReD = Gair * Dhf / air.i.mu;	//Re Dh
                // Nf is the wave height over projected wave length; it is raised to negative
                // powers below, so a zero wave height gives an infinite factor.
                Nf = coil.finWaveHeight / coil.finWaveProjectedLength;
                Nj = 1.77 - 9.43 * Nf;
                Npckless = 0.229 - 1.43 * Nf;
                Pln = -0.166 - 1.08 * Nf;
                Ps = -0.174 * Math.Log(0.5 * coil.rowCount);
                Ref = -1.29 * Math.Pow(coil.XL / coil.XT, Nj) * Math.Pow(Dhf / coil.tubeDiameterHydraulicAirSide, Npckless) *
                    Math.Pow(coil.rowCount, Pln) * Math.Pow(coil.finDistance / coil.XT, Ps);//Friction factor
                Po1 = -0.0545 - 0.0538 * Nf - 0.302 * Math.Pow(coil.rowCount, -0.24) * Math.Pow(coil.finDistance / coil.XL, -1.3) *
                    Math.Pow(coil.XL / coil.XT, 0.379) * Math.Pow(coil.XL / coil.tubeDiameterHydraulicAirSide, -1.35) * Math.Pow(Nf, -0.256);//Colburn factor
                EquipmentFactor = 0.0646 * Math.Pow(ReD, Po1) * Math.Pow(Dhf / coil.tubeDiameterHydraulicAirSide, Ref) * Math.Pow(coil.finDistance / coil.XT, -1.03) *
                    Math.Pow(coil.XL / Dhf, 0.432) * Math.Pow(Nf, -0.692) * Math.Pow(coil.rowCount, -0.737);
            }
            // For fins that are not corrugated and not geometry 68 or 49, this correlation
            // replaces whichever factor the branch above produced.
            if (!(coil.finPattern == defs.FinPattern.corrugated || coil.geometryID == 68 || coil.geometryID == 49))//Chapman Air Heat & Dehumidification Systems
            {
                // This Reynolds number uses the bare tube diameter, not the collar diameter used
                // elsewhere.
                double Ree = Gair * coil.tubeDiameterExternal / air.i.mu;
                double Fce = Math.Pow(Ree, -0.4) * Math.Pow((4.0 / pi) * (coil.XL / coil.tubeDiameterHydraulicAirSide) *
                    (coil.XT / coil.tubeDiameterExternal) * (coil.faceAreaMinimal / coil.faceAreaTotal), -0.15);
                EquipmentFactor = 0.0014 + 0.2618 * Fce;
            }
            // Divides h later, so 1.0 leaves staggered coils uncorrected.
            double Fcs = 1.0;//Correction factor for tube row adjustment
            if (coil.tubePattern == defs.TubePattern.inline)
            {//Refrigerant R.433 Bonilla 2010.
                if (coil.geometryID == 1073 || coil.geometryID == 1074 || coil.geometryID == 49 || coil.geometryID == 68)
                {
                    // Stepped by row count for the listed geometries, e.g. rowCount 3 gives 1.8
                    // and four or more rows give 1.9.
                    if (coil.rowCount <= 2) Fcs = 1.65;
                    else if (coil.rowCount == 3) Fcs = 1.7999999999999998;
                    else Fcs = 1.90;
                }
                else
                {
                    // Otherwise the correction is a ratio of two functions of the longitudinal and
                    // transverse pitch-to-diameter ratios.
                    double nL = coil.XL / coil.tubeDiameterExternal;
                    double nth = coil.XT / coil.tubeDiameterExternal;
                    double Ntot = (0.25 + Math.Exp(-0.55 * nL)) * Math.Pow(nth, 0.25) * Math.Pow(nL, 0.212);
                    double hD = 0.61 * Math.Pow(nth, 0.091) * Math.Pow(nL, 0.0534) /
                        (1.0 - 2.0 * Math.Exp(-1.09 * nL));
                    Fcs = hD / Ntot;
                }
            }
            // Colburn relation h = j·G·Cp/Pr^(2/3), scaled down by the row correction.
            double airConvectionCoefficient = EquipmentFactor * Gair * air.i.Cp / Power(air.i.Pr, 2.0 / 3.0) / Fcs;
            if (Tevaporation_K <= (273.15))
            {
                if (Condensation == defs.Condensation.Full)
                {//Frost, Rossi 2014. Takes into account the diameter of the collar. 			
                    Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                    ReD = Gair * Dhf / air.i.mu;	//Re Dh
                    if (air.i.T_K >= 278.15) airConvectionCoefficient *= 1.6 * Math.Pow(ReD, -0.096);
                    else if (273.15 <= air.i.T_K && air.i.T_K < 278.15) airConvectionCoefficient *= 1.7 * Math.Pow(ReD, -0.1);
                    else if (255.15 <= air.i.T_K && (air.i.T_K - 273.15) < 273.15) airConvectionCoefficient *= 1.7 * Math.Pow(ReD, -0.081);
                    else if (248.15 <= air.i.T_K && air.i.T_K < 255.15) airConvectionCoefficient *= 1.7 * Math.Pow(ReD, -0.077);
                    else if (air.i.T_K < 248.15) airConvectionCoefficient *= 1.7 * Math.Pow(ReD, -0.077);
                }
            }
            if (Tevaporation_K > (273.15))
            {
                // Wet-coil correlation above freezing that replaces h for every geometry except
                // 1073, 68 and 49; IDs 1074, 33, 34, 56 and 57 pass through here and are then
                // overwritten by the blocks below.
                if (Condensation == defs.Condensation.Full && coil.geometryID != 1073 && coil.geometryID != 68 && coil.geometryID != 49)
                {//Wet coils
                 // Chapter Condensate retention & Frost DC HVAC McQuiston
                    Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                    ReD = Gair * Dhf / air.i.mu;	//Re Dh
                    // The exponents m1..m4 take the logarithm of ReD, so ReD must be above 1 and
                    // not equal to it.
                    double m1 = -0.405 - 0.042 * coil.rowCount / Math.Log(ReD) +
                        0.158 * Math.Log(coil.rowCount * Math.Pow(coil.finDistance / Dhf, 0.41));
                    double m2 = -1.224 - 0.076 * Math.Pow(coil.XL / coil.tubeDiameterHydraulicAirSide, 1.42) / Math.Log(ReD);
                    double m3 = -0.083 + 0.058 * coil.rowCount / Math.Log(ReD);
                    double m4 = -5.735 + 1.21 * Math.Log(ReD / coil.rowCount);
                    double B1 = 0.086 * Math.Pow(ReD, m1) * Math.Pow(coil.rowCount, m2) * Math.Pow(coil.finDistance / Dhf, m3) *
                        Math.Pow(coil.finDistance / coil.tubeDiameterHydraulicAirSide, m4) * Math.Pow(coil.finDistance / coil.XT, -0.93);
                    airConvectionCoefficient = B1 * Gair * air.i.Cp / Math.Pow(air.i.Pr, 2.0 / 3.0) / Fcs;
                }
                // The extra inequality tests follow from geometryID == 1073, so this block runs
                // only for 1073.
                if (Condensation == defs.Condensation.Full && (coil.geometryID == 1073 && coil.geometryID != 49 && coil.geometryID != 68))
                {
                    ///Afify, 2019 
                    Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                    ReD = Gair * Dhf / air.i.mu;	//Re Dh
                    // Same wet correlation as the three blocks that follow; only the set of
                    // geometry IDs differs between them.
                    double m6 = 0.3745 - 1.554 * Power((coil.finDistance) / Dhf, 0.24) * Power(coil.XL / coil.XT, 0.12) *
                        Math.Pow(coil.rowCount, -0.19);
                    double B2 = 16.5 * Math.Pow(ReD, m6) * Math.Pow(coil.finDistance / Dhf, 1.352) * Power(coil.XL / coil.XT, 0.6795) *
                        Math.Pow(coil.rowCount, -1.291);
                    airConvectionCoefficient = B2 * Gair * air.i.Cp / Math.Pow(air.i.Pr, 2.0 / 3.0) / Fcs;
                }
                if (Condensation == defs.Condensation.Full && (coil.geometryID == 1074))
                {
                    //Afify, 2019
                    Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                    ReD = Gair * Dhf / air.i.mu;	//Re Dh
                    double m6 = 0.3745 - 1.554 * Power((coil.finDistance) / Dhf, 0.24) * Power(coil.XL / coil.XT, 0.12) *
                        Math.Pow(coil.rowCount, -0.19);
                    double B2 = 16.5 * Math.Pow(ReD, m6) * Math.Pow(coil.finDistance / Dhf, 1.352) * Power(coil.XL / coil.XT, 0.6795) *
                        Math.Pow(coil.rowCount, -1.291);
                    airConvectionCoefficient = B2 * Gair * air.i.Cp / Math.Pow(air.i.Pr, 2.0 / 3.0) / Fcs;
                }
                if (Condensation == defs.Condensation.Full && (coil.geometryID == 34 || coil.geometryID == 57))
                {
                    //Afify, 2019
                    Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                    ReD = Gair * Dhf / air.i.mu;	//Re Dh
                    double m6 = 0.3745 - 1.554 * Power((coil.finDistance) / Dhf, 0.24) * Power(coil.XL / coil.XT, 0.12) *
                        Math.Pow(coil.rowCount, -0.19);
                    double B2 = 16.5 * Math.Pow(ReD, m6) * Math.Pow(coil.finDistance / Dhf, 1.352) * Power(coil.XL / coil.XT, 0.6795) *
                        Math.Pow(coil.rowCount, -1.291);
                    airConvectionCoefficient = B2 * Gair * air.i.Cp / Math.Pow(air.i.Pr, 2.0 / 3.0) / Fcs;
                }
                if (Condensation == defs.Condensation.Full && (coil.geometryID == 33 || coil.geometryID == 56))
                {
                    //Afify, 2019
                    Dhf = coil.tubeDiameterExternal + 2 * coil.finThickness;
                    ReD = Gair * Dhf / air.i.mu;	//Re Dh
                    double m6 = 0.3745 - 1.554 * Power((coil.finDistance) / Dhf, 0.24) * Power(coil.XL / coil.XT, 0.12) *
                        Math.Pow(coil.rowCount, -0.19);
                    double B2 = 16.5 * Math.Pow(ReD, m6) * Math.Pow(coil.finDistance / Dhf, 1.352) * Power(coil.XL / coil.XT, 0.6795) *
                        Math.Pow(coil.rowCount, -1.291);
                    airConvectionCoefficient = B2 * Gair * air.i.Cp / Math.Pow(air.i.Pr, 2.0 / 3.0) / Fcs;
                }
            }
            // Fin efficiency from an equivalent circular fin: m = (R/r - 1)(1 +
            // 0.35·ln(R/r))·r·sqrt(2h/(k·t)), with r the tube radius and eta = tanh(m)/m.
            double m, eta;
            if (coil.tubePattern == defs.TubePattern.inline)
            {
                // Inline pitch ratio; the square root needs XL/XT ≥ 0.2, and the log on the next
                // line needs PS > 0.
                double PS = 1.28 * coil.XT / coil.tubeDiameterExternal * Math.Pow(coil.XL / coil.XT - 0.2, 0.5);
                double PSmod = (PS - 1) * (1 + 0.35 * Math.Log(PS));
                m = PSmod * coil.tubeDiameterExternal / 2 * Power(2 * airConvectionCoefficient / (coil.finK * coil.finThickness), 0.5);
            }
            else
            {
                // Staggered layout uses the diagonal pitch sqrt(XL² + XT²/4).
                double PD = Power(Power(coil.XL, 2) + Power(coil.XT, 2) / 4, 0.5);
                double PDmod = 1.27 * coil.XT / coil.tubeDiameterExternal * Power(PD / coil.XT - 0.3, 0.5);
                double PDmod1 = (PDmod - 1) * (1 + 0.35 * Math.Log(PDmod));
                m = PDmod1 * coil.tubeDiameterExternal / 2 * Math.Pow(2 * airConvectionCoefficient / (coil.finK * coil.finThickness), 0.5);
            }
            eta = Math.Tanh(m) / m;
            // Fin area of one cell: both faces of the XT·XL plate minus the tube hole.
            double Amin = 2.0 * (coil.XT * coil.XL - Math.Pow(coil.tubeDiameterExternal, 2) * pi / 4.0);
            // Adds the bare tube surface exposed between two fins to get the total cell area.
            double At = Amin + coil.tubeDiameterExternal * pi * (coil.finDistance - coil.finThickness);
            // Surface efficiency: only the fin part of the area is derated by eta.
            double E = 1.0 - Amin / At * (1.0 - eta);
            double A = coil.surfaceAreaTotal;
            return 1.0 / (airConvectionCoefficient * E * At * coil.tubeCount * coil.finCount * coil.rowCount);
        }

        /// <summary>
        /// Fills the outlet manifold diameter, thickness and inner diameter on coil from the copper
        /// (ID 2) or stainless steel (ID 6) table. Other material IDs keep the coil's current
        /// values.
        /// </summary>
        private void GetManifoldPropertiesEvaporator(defs.Fluid fluid, defs.Coil coil)
        {
            List<ManifoldData> Manifolds = new List<ManifoldData>();
            double velocity;
            int nd;
            if (coil.manifoldMaterialID == 2)
            {
                Manifolds = ManifoldsCopper;
                // Auto-sizing runs when either diameter is -1. It takes the first table entry, in
                // list order, whose velocity is within that entry's limit. If none qualifies, the
                // coil fields are left as they were.
                if (coil.manifoldInletDiameter == -1 || coil.manifoldOutletDiameter == -1)
                {
                    velocity = 0;
                    nd = Manifolds.Count;
                    for (int j = 0; j < nd; j++)
                    {
                        // Outer diameter in millimetres, rounded so that the exact comparisons
                        // below match table values.
                        double DiameterEvaluation = Math.Round((Manifolds[j].OuterDiameter) * 1000, 5);
                        //Separador
                        velocity = ((fluid.mf / coil.manifoldSetCount) / (Math.PI * (Math.Pow(Manifolds[j].InnerDiameter, 2) / 4) * (fluid.o.rho)));
                        // Diameters not listed keep a 1.0 limit.
                        double vCondition = 1.0;
                        if (DiameterEvaluation == 12.7) vCondition = 6.2;
                        else if (DiameterEvaluation == 15.88) vCondition = 7.1;
                        else if (DiameterEvaluation == 19) vCondition = 8.0;
                        else if (DiameterEvaluation == 22) vCondition = 8.9;
                        else if (DiameterEvaluation == 28) vCondition = 10.3;
                        else if (DiameterEvaluation == 35) vCondition = 12.1;
                        else if (DiameterEvaluation == 42) vCondition = 13.5;
                        else if (DiameterEvaluation == 54) vCondition = 13.5;
                        else if (DiameterEvaluation == 66) vCondition = 13.5;
                        else if (DiameterEvaluation == 80) vCondition = 13.5;
                        else if (DiameterEvaluation == 92) vCondition = 16.0;
                        else if (DiameterEvaluation == 105) vCondition = 16.0;
                        else if (DiameterEvaluation == 133) vCondition = 16.0;
                        if (velocity <= vCondition)
                        {

                            coil.manifoldOutletInnerDiameter = Manifolds[j].InnerDiameter;
                            coil.manifoldOutletThickness = Manifolds[j].Thickness;
                            coil.manifoldOutletDiameter = Manifolds[j].OuterDiameter;
                            break;
                        }
                    }
                }
                else
                {
                    //Excepci√≥n que salte si el dato de usuario es incoherenten con valores standar
                    for (int j = 0; j < Manifolds.Count; j++)
                    {
                        // User-given outlet diameter must match a table entry within 1e-6 to pick
                        // up its thickness and inner diameter.
                        if (Math.Abs(coil.manifoldOutletDiameter - Manifolds[j].OuterDiameter) < 1e-6)
                        {
                            coil.manifoldOutletThickness = Manifolds[j].Thickness;
                            coil.manifoldOutletInnerDiameter = Manifolds[j].InnerDiameter;
                            coil.manifoldOutletDiameter = Manifolds[j].OuterDiameter;
                            break;
                        };
                    }
                    // The exception is raised only when the inner diameter is still 0 after the
                    // search.
                    if (coil.manifoldOutletInnerDiameter == 0) throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported,10);
                }
            }

            else if (coil.manifoldMaterialID == 6)
            {
                // Same two paths as copper, with the stainless steel table and its own velocity
                // limits.
                Manifolds = ManifoldsStainlessSteel;
                if (coil.manifoldInletDiameter == -1 || coil.manifoldOutletDiameter == -1)
                {
                    velocity = 0;
                    nd = Manifolds.Count;
                    for (int j = 0; j < nd; j++)
                    {
                        // Outer diameter in millimetres, rounded so the exact comparisons against
                        // the stainless limits below can match.
                        double DiameterEvaluation = Math.Round((Manifolds[j].OuterDiameter) * 1000, 5);
                        //Separador
                        velocity = ((fluid.mf / coil.manifoldSetCount) / (Math.PI * (Math.Pow(Manifolds[j].InnerDiameter, 2) / 4) * (fluid.o.rho)));
                        double vCondition = 1.0;
                        if (DiameterEvaluation == 21.3) vCondition = 12.7;
                        else if (DiameterEvaluation == 26.9) vCondition = 12.0;
                        else if (DiameterEvaluation == 33.7) vCondition = 13.0;
                        else if (DiameterEvaluation == 42.4) vCondition = 14.7;
                        else if (DiameterEvaluation == 48.3) vCondition = 17.1;
                        else if (DiameterEvaluation == 60.3) vCondition = 16.8;
                        else if (DiameterEvaluation == 76.1) vCondition = 17.8;
                        else if (DiameterEvaluation == 88.9) vCondition = 22.1;
                        if (velocity <= vCondition)
                        {
                            coil.manifoldOutletInnerDiameter = Manifolds[j].InnerDiameter;
                            coil.manifoldOutletThickness = Manifolds[j].Thickness;
                            coil.manifoldOutletDiameter = Manifolds[j].OuterDiameter;
                            break;
                        }
                    }
                }
                else
                {
                    //Excepci√≥n que salte si el dato de usuario es incoherenten con valores standar
                    for (int j = 0; j < Manifolds.Count; j++)
                    {
                        // Same tolerance match of the user-given outlet diameter, against the
                        // stainless steel table.
                        if (Math.Abs(coil.manifoldOutletDiameter - Manifolds[j].OuterDiameter) < 1e-6)
                        {
                            coil.manifoldOutletThickness = Manifolds[j].Thickness;
                            coil.manifoldOutletInnerDiameter = Manifolds[j].InnerDiameter;
                            coil.manifoldOutletDiameter = Manifolds[j].OuterDiameter;
                            break;
                        };
                    }
                    if (coil.manifoldOutletInnerDiameter == 0) throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);
                }
            }
            // Inner diameter is always recomputed from outer diameter and wall thickness, e.g.
            // 0.028 and 0.0012 give 0.0256.
            coil.manifoldOutletInnerDiameter = coil.manifoldOutletDiameter - 2 * coil.manifoldOutletThickness;
        }

        //Separador
        private double dPFluidEvaporator(double dPDistributor, defs.Fluid fluid, defs.Coil coil, defs.Coil coilOutput)
        {
            // ksi_tp comes back from dPManifoldCircuitConnection and is added directly as a
            // pressure term.
            double ksi_tp = 0.0;
            double phi_lo2 = 0.0;
            dPManifoldCircuitConnection(fluid.mf, fluid.b.rho, fluid.o.rho,
                out phi_lo2, out ksi_tp, fluid, coil);
            double dPmanifold, GManifold;
            // Despite the name this is mf/(A·rho), a velocity in the outlet manifold; it is
            // squared with rho below as a dynamic pressure and reported as the outlet speed.
            GManifold = fluid.mf / (Math.PI * (Math.Pow(coil.manifoldOutletInnerDiameter, 2) / 4) * fluid.o.rho);
            double dPmanifold_inletFluid;
            double mfluid_vap_circuit = fluid.mf;
            // Mass flux per circuit tube: the whole flow split evenly over circuitCount tubes.
            double Gtube = mfluid_vap_circuit / (coil.circuitCount * Math.PI * Math.Pow(coil.tubeDiameterInternal, 2) / 4.0);
            // The numerator reduces to 4·mf, so this is the Reynolds number of the total flow in
            // the outlet manifold.
            double Retube = (4.0 * Gtube * coil.circuitCount * (Math.PI * Math.Pow(coil.tubeDiameterInternal, 2) / 4.0)) / (Math.PI * coil.manifoldOutletInnerDiameter * fluid.o.mu); ;
            // Loss coefficient from that Reynolds number; for example Re 10000 gives
            // 5.4·10000^-0.118 ≈ 1.82.
            double ktube = 5.4 * Math.Pow(Retube, -0.118);
            dPmanifold_inletFluid = ktube * fluid.o.rho * Math.Pow(GManifold, 2) * 0.5;
            double Vmin = Gtube / fluid.o.rho;

            // Circuit entry loss: circuitCoefficient times the dynamic pressure of the tube
            // velocity.
            double dP_init = coil.circuitCoefficient * Math.Pow(Vmin, 2) * fluid.o.rho / 2.0;
            dPmanifold = ksi_tp + dPmanifold_inletFluid + dP_init;
            double dP_totalTube = dPTubeEvap(fluid.mf, fluid.r.tubeTwoPhaseRatio, fluid.r.tubeSuperHeatingRatio, fluid, coil);
            // coilOutput may be null when only the number is needed; otherwise it receives the
            // tube and manifold results.
            if (coilOutput != null)
            {
                // Velocities from the same mass flux with liquid-state (b) and vapour-state (d)
                // density.
                coilOutput.tubeFluidVelocityLiquid = Gtube / fluid.b.rho;
                coilOutput.tubeFluidVelocityVapor = Gtube / fluid.d.rho;
                coilOutput.tubeMassFlux = Gtube;
                coilOutput.tubePressureDrop = dP_totalTube;
                coilOutput.manifoldPressureDrop = dPmanifold;
                // No inlet manifold speed is computed here, so -1 is stored.
                coilOutput.manifoldInletFluidSpeed = -1.0;
                coilOutput.manifoldOutletFluidSpeed =  GManifold;
            }

            // Total fluid-side drop: tube drop plus manifold drop plus the distributor drop passed
            // in.
            return dP_totalTube + dPmanifold + dPDistributor;
        }
        //Separador S-B-S
        private void HeaterFluidFlowInletTempSBS(defs.Air air, defs.Fluid fluid, defs.Coil coil, double? AirOutletTemperature_C)
        {
            StepByStepHeaterOutput SBSout = new StepByStepHeaterOutput();
            int step = (coil.stepCount == 0) ? 15 : coil.stepCount;
            // The target flow is saved first because HeaterStepByStep changes fluid.mf on each
            // pass.
            double massFlow_Input = fluid.mf;
            EstimationInformationWithFlow estimationInfo = new EstimationInformationWithFlow();
            double totalSurfaceArea;
            double totalSurfaceArea_Seebeck;
            //Assuming all fins are simetrical

            StepByStepTotalExternalArea(coil, out totalSurfaceArea, out totalSurfaceArea_Seebeck);
            // The step-by-step area is stored on the coil before the NTU estimate below reads it.
            coil.externalAreaTotal = totalSurfaceArea;

            double massFlowxCpAir = air.mf * air.i.Cp;
            double massFlowxCpFluid = fluid.mf * fluid.i.Cp;
            double Cmin = Math.Min(massFlowxCpAir, massFlowxCpFluid);
            double Cmax = Math.Max(massFlowxCpAir, massFlowxCpFluid);
            double X = Cmin / Cmax;

            double fluidOutputMaxPower = Cmin * (fluid.i.T - air.i.T);
            // Assumed convection coefficient used only for the first outlet temperature guess.
            double h_init = 35.0;
            double non = h_init * coil.externalAreaTotal / Cmin;
            // Counterflow effectiveness; for example NTU 2 with X 0.5 gives (1 - e^-1)/(1 -
            // 0.5·e^-1) ≈ 0.775.
            double pwrRatio = (1.0 - Math.Exp(-non * (1.0 - X))) / (1.0 - X * Math.Exp(-non * (1.0 - X)));

            // Capped below 1 so that the guessed outlet temperature stays short of the air inlet
            // temperature.
            if (pwrRatio >= 1.0) pwrRatio = 0.99;
            double fluidOutputPwr = pwrRatio * fluidOutputMaxPower;
            // Energy balance on the fluid: outlet T = inlet T - Q/(mf·Cp).
            fluid.o.T = (-fluidOutputPwr / (fluid.mf * fluid.i.Cp)) + fluid.i.T;

            // The outlet temperature has to lie between the air inlet and fluid inlet
            // temperatures.
            estimationInfo.Tmax = fluid.i.T;//Maximum possible value
            estimationInfo.Tmin = air.i.T;//Minimun posible value

            HeaterFluidFlow(air, fluid, coil);

            fluid.Tfreezing = Math.Round(FreezingPoint(fluid.ID, fluid.mixtureRatio), 6);
            // At most 100 passes; the last one throws instead of returning an unconverged result.
            for (int iterations = 100, k = 0; k < iterations; k++)
            {
                SBSout = HeaterStepByStep(ref air, ref fluid, ref coil, AirOutletTemperature_C);
                if (Math.Abs(massFlow_Input - fluid.mf) < 0.001) break;

                if (k == iterations - 1)
                { 
                // A guess pinned at the freezing point is reported as a freezing problem rather
                // than as non-convergence.
                if (fluid.o.T == fluid.Tfreezing)
                    throw new Exception("The temperature is below the freezing temperature for the selected fluid mixture");

                    throw new Exception("Maximum number of iterations reached");
                }

                // Resetting to -1 makes the next pass re-size the manifolds for the new flow.
                if (coil.modeManifold == 0 || coil.modeManifold == 2) { coil.manifoldInletDiameter = -1; coil.manifoldOutletDiameter = -1; }
                // Flow more than 5% short at this outlet temperature raises the lower bound to it;
                // flow more than 5% over lowers the upper bound.
                if (fluid.o.T > estimationInfo.Tmin && fluid.mf < massFlow_Input * 0.95)
                {//Equilibrate the temperature range, in case the mass flow changed
                    estimationInfo.Tmin = fluid.o.T;
                }
                else if (fluid.o.T < estimationInfo.Tmax && fluid.mf > massFlow_Input * 1.05)
                {//Equilibrate the temperature range, in case the mass flow changed
                    estimationInfo.Tmax = fluid.o.T;
                }
                //Generating an inital value of mass flow
                if (k == 0)
                {
                    double Tprom = ((fluid.o.T_K + fluid.i.T_K) / 2);
                    RefpropInterpolation.Result dummySaturated;
                    if (fluid.ID == 0)
                        dummySaturated = RefpropObject.TemperaturePhase(0, Tprom, 1);
                    else
                        dummySaturated = GetMixtureInformation(fluid.ID, Tprom, fluid.mixtureRatio);
                    double uncoveredSurface = 1.0 - SBSout.totalInfo.requiredSurface / coil.externalAreaTotal;//Percentage of surface uncovered by fluid flow
                    //NOTE: Heat balance
                    massFlowxCpAir = air.mf * air.i.Cp;
                    massFlowxCpFluid = fluid.mf * fluid.i.Cp;
                    Cmin = Math.Min(massFlowxCpAir, massFlowxCpFluid);
                    Cmax = Math.Max(massFlowxCpAir, massFlowxCpFluid);
                    X = Cmin / Cmax;
                    fluidOutputMaxPower = Cmin * (fluid.i.T - air.i.T);

                    // Second guess repeats the ε-NTU estimate with the overall U from the first
                    // step-by-step result instead of the assumed 35.
                    non = SBSout.totalInfo.U * coil.externalAreaTotal / Cmin;
                    pwrRatio = (1.0 - Math.Exp(-non * (1.0 - X))) / (1.0 - X * Math.Exp(-non * (1.0 - X)));

                    fluidOutputPwr = pwrRatio * fluidOutputMaxPower;

                    // The point just computed is stored before fluid.o.T is replaced, so the next
                    // pass has two points for the secant.
                    estimationInfo.TfluidOutlet = fluid.o.T;
                    estimationInfo.massFlow = fluid.mf;

                    fluid.o.T = (-fluidOutputPwr / (fluid.mf * fluid.i.Cp)) + fluid.i.T;
                }
                else//Generating smart ways of mass flow
                {
                    // Secant on T(mf) through the previous and current points, evaluated at the
                    // target flow. Previous (0.5, 60) and current (0.4, 55) give slope 50 and, for
                    // a target of 0.45, T = 57.5.
                    if (estimationInfo.massFlow != fluid.mf && estimationInfo.TfluidOutlet != fluid.o.T)
                    {
                        double tempDiff = estimationInfo.TfluidOutlet - fluid.o.T;
                        double massFlowDiff = estimationInfo.massFlow - fluid.mf;
                        double swapValue = fluid.o.T;

                        fluid.o.T = tempDiff / massFlowDiff * massFlow_Input + estimationInfo.TfluidOutlet - (tempDiff / massFlowDiff) * estimationInfo.massFlow;

                        estimationInfo.TfluidOutlet = swapValue;
                        estimationInfo.massFlow = fluid.mf;
                    }
                    else
                    {
                        // Equal flows or temperatures would divide by zero, so the outlet guess is
                        // nudged down by 0.05 instead.
                        estimationInfo.TfluidOutlet = fluid.o.T;
                        estimationInfo.massFlow = fluid.mf;
                        fluid.o.T = fluid.o.T - 0.05;
                    }
                }

                // A guess outside the bracket falls back to its midpoint.
                if (fluid.o.T > estimationInfo.Tmax || fluid.o.T < estimationInfo.Tmin)
                {
                    fluid.o.T = (estimationInfo.Tmin + estimationInfo.Tmax) / 2;
                }
                // The outlet guess is never allowed below the fluid's freezing point.
                if (fluid.o.T < fluid.Tfreezing) { fluid.o.T = fluid.Tfreezing; }
            }

            // Keeps the detailed result of the last step-by-step pass on the coil.
            coil.stepByStepHeaterDetails = SBSout;
        }
        //Separador S-B-S
        private void HeaterFluidFlowOutletTempSBS(defs.Air air, defs.Fluid fluid, defs.Coil coil, double? AirOutletTemperature_C)
        {
            StepByStepHeaterOutput SBSout = new StepByStepHeaterOutput();
            int step = (coil.stepCount == 0) ? 15 : coil.stepCount;
            double massFlow_Input = fluid.mf;
            EstimationInformationWithFlow estimationInfo = new EstimationInformationWithFlow();
            double totalSurfaceArea;
            double totalSurfaceArea_Seebeck;
            //Assuming all fins are simetrical
            StepByStepTotalExternalArea(coil, out totalSurfaceArea, out totalSurfaceArea_Seebeck);
            coil.externalAreaTotal = totalSurfaceArea;
            // First inlet guess is 5 degrees above the fixed outlet temperature.
            fluid.i.T = fluid.o.T + 5;
            estimationInfo.Tmax = 95;
            estimationInfo.Tmin = fluid.o.T; //Minimun posible value

            fluid.Tfreezing = Math.Round(FreezingPoint(fluid.ID, fluid.mixtureRatio), 6);
            for (int iterations = 100, k = 0; k < iterations; k++)
            {
                SBSout = HeaterStepByStep(ref air, ref fluid, ref coil, AirOutletTemperature_C);
                // Inlet enthalpy from the energy balance of the pass just run.
                fluid.i.H = fluid.o.H + coil.Q / fluid.mf;
                if (Math.Abs(massFlow_Input - fluid.mf) < 0.001) break;
                if (k == iterations - 1)
                { 
                if (fluid.o.T == fluid.Tfreezing)
                    throw new Exception("The temperature is below the freezing temperature for the selected fluid mixture");

                    throw new Exception("Maximum number of iterations reached");
                }

                if (coil.modeManifold == 0 || coil.modeManifold == 2) { coil.manifoldInletDiameter = -1; coil.manifoldOutletDiameter = -1; }

                // Adjusts the bracket: too little flow with an inlet guess below the air outlet
                // lowers the upper bound, and too much flow inside the bracket raises the lower
                // bound.
                if (fluid.i.T < air.o.T && fluid.mf < massFlow_Input * 0.95)
                {//Different sign due mass flow decreases increases outlet temp
                    estimationInfo.Tmax = fluid.i.T;
                }
                else if (fluid.i.T > estimationInfo.Tmin && fluid.i.T < estimationInfo.Tmax && fluid.mf > massFlow_Input * 1.05)
                {//Different sign due mass flow decreases increases outlet temp
                    estimationInfo.Tmin = fluid.i.T;
                }
                //Generating an inital value of mass flow
                if (k == 0)
                {
                    double Tprom = ((fluid.o.T_K + fluid.i.T_K) / 2);
                    RefpropInterpolation.Result dummySaturated;
                    if (fluid.ID == 0)
                        dummySaturated = RefpropObject.TemperaturePhase(0, Tprom, 1);
                    else
                        dummySaturated = GetMixtureInformation(fluid.ID, Tprom, fluid.mixtureRatio);

                    // The first point is stored and the inlet is raised by 5 to get a second
                    // point.
                    estimationInfo.TfluidInlet = fluid.i.T;
                    estimationInfo.massFlow = fluid.mf;
                    fluid.i.T = fluid.i.T + 5;
                }
                else//Generating smart ways of mass flow
                {
                    if (estimationInfo.massFlow != fluid.mf && estimationInfo.TfluidInlet != fluid.i.T)
                    {
                        if (k < 5)
                        {
                            double massFlowxCpAir = air.mf * air.i.Cp; // Cp of air has to be calculated at Ta
                            double massFlowxCpFluid = massFlow_Input * fluid.o.Cp; // Cp of fluid has to be calculated at Tc
                            double Cmin = Math.Min(massFlowxCpAir, massFlowxCpFluid);
                            double Cmax = Math.Max(massFlowxCpAir, massFlowxCpFluid);
                            double X = Cmin / Cmax;
                            double non = SBSout.totalInfo.U * coil.externalAreaTotal / Cmin;
                            double pwrRatio = (1.0 - Math.Exp(-non * (1.0 - X))) / (1.0 - X * Math.Exp(-non * (1.0 - X)));

                            if (pwrRatio > 0.99)
                                pwrRatio = 0.99;

                            // Solves mfCp·(Ti - To) = ε·Cmin·(Ti - Ta) for Ti at the target flow.
                            // Cmin ≤ mfCp and ε ≤ 0.99, so the denominator stays positive.
                            // Example: mfCp 2000, To 60, ε 0.5, Cmin 1000, Ta 20 give Ti =
                            // 110000/1500 ≈ 73.3.
                            fluid.i.T = ((massFlowxCpFluid * fluid.o.T) - (pwrRatio * Cmin * air.i.T)) / (massFlowxCpFluid - (pwrRatio * Cmin));
                        }
                        else
                        {
                            double tempDiff = estimationInfo.TfluidInlet - fluid.i.T;
                            double massFlowDiff = estimationInfo.massFlow - fluid.mf;
                            double swapValue = fluid.i.T;
                            // Later passes fit T ∝ mf^p through the last two points, T in kelvin so
                            // that both are positive. The two flows must differ.
                            double powerFactor = Math.Log((estimationInfo.TfluidInlet + 273.15) / fluid.i.T_K) / Math.Log(estimationInfo.massFlow / fluid.mf);
                            // Example: previous (70 °C, 0.5) and current (80 °C, 0.4) give p ≈
                            // -0.129, so a 0.45 target gives about 74.7 °C.
                            fluid.i.T = fluid.i.T_K * Power(massFlow_Input / fluid.mf, powerFactor) - 273.15;

                            estimationInfo.TfluidInlet = swapValue;
                            estimationInfo.massFlow = fluid.mf;
                        }
                    }
                    else
                    {
                        // Flows or temperatures that did not change give no slope, so the guess
                        // restarts 20 degrees above the air inlet temperature.
                        estimationInfo.TfluidInlet = fluid.i.T;
                        estimationInfo.massFlow = fluid.mf;
                        fluid.i.T = air.i.T + 20;
                    }
                }
                // Out-of-bracket guesses are pushed up by 5, and never left at or below the fixed
                // outlet temperature.
                if (fluid.i.T >= estimationInfo.Tmax || fluid.i.T <= estimationInfo.Tmin)
                {
                    fluid.i.T += 5;
                    if (fluid.i.T <= fluid.o.T) { fluid.i.T = fluid.o.T + 20; }
                }
                // The inlet guess is never allowed below the fluid's freezing point.
                if (fluid.i.T < fluid.Tfreezing) { fluid.i.T = fluid.Tfreezing; }
            }

            // Keeps the detailed result of the last step-by-step pass on the coil.
            coil.stepByStepHeaterDetails = SBSout;
        }
    }
}

#endregion
