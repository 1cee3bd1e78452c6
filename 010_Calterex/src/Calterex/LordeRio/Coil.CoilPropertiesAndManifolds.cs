/*
 * Turns user coil input and database geometry rows into a fully dimensioned coil, picks standard
 * manifold pipes from ascending size lists by allowed fluid velocity, and sums tube and manifold
 * pressure drops for condensers. DetermineCoilProperties fills the geometry, tube diameters and
 * circuit count that the manifold methods read. GetManifoldPropertiesCondenser then sets the
 * manifold inner diameters and circuit coefficient that dPFluidCondenser uses, so the three must
 * run in that order. Geometry rows and circuit coefficients are kept in CoilDatabaseCache and
 * ManifoldCache, which persist between calls and are keyed only by the fields they compare.
 */
using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;

namespace Calterex.LordeRio
{
    #region Coil

    /// <summary>
    /// This programm is CALTEREX coil calculation module.
    /// </summary>
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Sizes condenser inlet and outlet manifolds from the copper list and looks up the circuit
        /// coefficient. In automatic mode (either diameter -1) it finds the inner diameter that
        /// keeps the volumetric flow mf/rho at 5 m/s at the inlet and 0.76 m/s at the outlet, the
        /// same limits GetManifoldSizeMm uses for condensers. In that mode both sides are re-sized
        /// even if only one of them was -1. Otherwise each given outer diameter must match a list
        /// entry within 1e-6 m.
        /// </summary>
        private void GetManifoldPropertiesCondenser(defs.Fluid fluid, defs.Coil coil)
        {
            // Condensers always size against the copper list, whatever manifoldMaterialID holds.
            List<ManifoldData> Manifolds = ManifoldsCopper;
            int N;

            if ((coil.manifoldInletDiameter == -1) || (coil.manifoldOutletDiameter == -1))
            {
                // Required diameter comes from area = V/velocity and d = sqrt(4A/pi). With mf 0.5
                // kg/s and an inlet density of 50 kg/m³, V is 0.01 m³/s, A is 0.002 m² and iv is
                // about 0.0505 m. Rounding to 8 decimals keeps the comparison below stable.
                double iv = Math.Round(Math.Sqrt((fluid.mf / fluid.i.rho) * (4 / (pi * 5))), 8);
                double ov = Math.Round(Math.Sqrt((fluid.mf / fluid.o.rho) * (4 / (pi * 0.76))), 8);
                N = Manifolds.Count;
                for (int i = 0; i < N; i++)
                {
                    // The list is in ascending order, so the first entry whose inner diameter
                    // reaches the requirement is the smallest one that fits. When none does, the
                    // last and largest entry is taken instead of failing.
                    if ((Manifolds[i].InnerDiameter >= iv) || i == (N - 1))
                    {
                        coil.manifoldInletThickness = Manifolds[i].Thickness;
                        coil.manifoldInletInnerDiameter = Manifolds[i].InnerDiameter;
                        coil.manifoldInletDiameter = Manifolds[i].OuterDiameter;
                        break;
                    }
                }
                for (int i = 0; i < N; i++)
                {
                    if ((Manifolds[i].InnerDiameter >= ov) || i == (N - 1))
                    {
                        coil.manifoldOutletThickness = Manifolds[i].Thickness;
                        coil.manifoldOutletInnerDiameter = Manifolds[i].InnerDiameter;
                        coil.manifoldOutletDiameter = Manifolds[i].OuterDiameter;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Manifolds.Count; i++)
                {
                    // Exact match on outer diameter. An unmatched diameter leaves thickness and
                    // inner diameter as they were, so only an inner diameter still at 0 is
                    // reported as unsupported below.
                    if (Math.Abs(coil.manifoldInletDiameter - Manifolds[i].OuterDiameter) < .000001)
                    {
                        coil.manifoldInletThickness = Manifolds[i].Thickness;
                        coil.manifoldInletInnerDiameter = Manifolds[i].InnerDiameter;
                        coil.manifoldInletDiameter = Manifolds[i].OuterDiameter;
                        break;
                    }
                }
                for (int i = 0; i < Manifolds.Count; i++)
                {
                    if (Math.Abs(coil.manifoldOutletDiameter - Manifolds[i].OuterDiameter) < .000001)
                    {
                        coil.manifoldOutletThickness = Manifolds[i].Thickness;
                        coil.manifoldOutletInnerDiameter = Manifolds[i].InnerDiameter;
                        coil.manifoldOutletDiameter = Manifolds[i].OuterDiameter;
                        break;
                    }
                }
                // Reached only in the explicit-diameter branch; the automatic branch takes the
                // last entry when none fits.
                if (coil.manifoldInletInnerDiameter == 0)
                    throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);
                if (coil.manifoldOutletInnerDiameter == 0)
                    throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);
            }
            // Inner diameters are recomputed as outer diameter minus twice the wall thickness,
            // replacing whatever the list entry stored, on both paths.
            coil.manifoldInletInnerDiameter = coil.manifoldInletDiameter - 2 * coil.manifoldInletThickness;
            coil.manifoldOutletInnerDiameter = coil.manifoldOutletDiameter - 2 * coil.manifoldOutletThickness;

            DataTable dtable = ds.Tables[dsIndexes.tbl_FactorCircuitCopper];
            // The factor table is keyed by the inlet manifold outer diameter in millimetres,
            // rounded to 3 decimals and formatted with the invariant culture so the filter uses a
            // dot as decimal separator. The second key is the tube diameter string from the
            // geometry row. Only the first matching row is read, and row[0] needs at least one
            // match.
            DataRow[] row = dtable.Select("DM=" + Math.Round(coil.manifoldInletDiameter * 1000, 3).ToString(CultureInfo.InvariantCulture) + " AND TubeDM='" + coil.geometryDiameter + "'");
            coil.circuitCoefficient = Convert.ToDouble(row[0]["Factor"]);
        }

        /// <summary>
        /// Returns the total condenser refrigerant pressure drop: the tube drop from
        /// dPTubeCondenser plus the manifold losses (connection, inlet and outlet dynamic losses,
        /// and circuit entry). When coilOutput is not null, the intermediate velocities, the mass
        /// flux and both drop parts are also copied into it; passing null skips that.
        /// </summary>
        private double dPFluidCondenser(defs.Fluid fluid, defs.Coil coil, defs.Coil coilOutput)
        {
            // Both are filled through the out parameters of dPManifoldCircuitConnection, so the
            // zero start values are never read.
            double  ackat = 0;
            double akdqv = 0;

            // manifold connection pressure drop
            dPManifoldCircuitConnection(fluid.mf, fluid.d.rho, fluid.o.rho,
                out akdqv, out ackat, fluid, coil);

            // Mean velocities in the inlet and outlet manifolds, mf / (rho · πD²/4), using the
            // inner diameters set by GetManifoldPropertiesCondenser.
            double vguc = fluid.mf / (pi * (Power(coil.manifoldInletInnerDiameter, 2) / 4) * fluid.i.rho);
            double qgc = fluid.mf / (pi * (Power(coil.manifoldOutletInnerDiameter, 2) / 4) * fluid.o.rho);

            // fluid mass flux inside the tube
            double uqsg = fluid.mf / (coil.circuitCount * pi * (Power(coil.tubeDiameterInternal, 2)) / 4);

            // manifold inlet and outlet reynolds numbers
            double dpg0 = 4 * (uqsg * coil.circuitCount * (pi * (Power(coil.tubeDiameterInternal, 2)) / 4)) /
                (pi * coil.manifoldInletInnerDiameter * fluid.i.mu);
            // The numerator reduces to 4·mf, because uqsg times the total tube flow area is the
            // mass flow. Each value is therefore Re = 4·mf/(π·D·mu) for that manifold.
            double dpq0 = 4 * (uqsg * coil.circuitCount * (pi * (Power(coil.tubeDiameterInternal, 2)) / 4)) /
                (pi * coil.manifoldOutletInnerDiameter * fluid.o.mu);

            // The loss coefficient falls slowly with Reynolds number: at Re 10000, 10000^-0.118 is
            // about 0.337, giving a coefficient of about 1.82.
            double bchig = 5.4 * Power((dpg0), -0.118);
            double bchiq = 5.4 * Power((dpq0), -0.118);

            // Sum of the outlet and inlet dynamic-pressure losses, each coefficient times rho·v²/2
            // for its own side.
            double vsch = (bchiq * fluid.o.rho * Power(qgc, 2) * 0.5 +
                bchig * fluid.i.rho * Power(vguc, 2) * 0.5);

            // Tube velocity from mass flux and inlet density. The circuit coefficient from the
            // copper factor table scales its dynamic pressure into the circuit entry loss.
            double tkd = uqsg / fluid.i.rho;
            double akch = coil.circuitCoefficient * Power(tkd, 2) * fluid.i.rho / 2;

            // Total manifold-side drop, reported separately from the tube drop when coilOutput is
            // given.
            double g0 = ackat + vsch + akch + akdqv;

            // The tube drop is split by the fractions of two-phase, superheating and subcooling
            // length held in fluid.r.
            double tdpmm = dPTubeCondenser(fluid.mf, fluid.r.tubeTwoPhaseRatio, fluid.r.tubeSuperHeatingRatio, fluid.r.tubeSubCoolingRatio,
                fluid, coil);

            // If needed extended returning of data

            if (coilOutput != null)
            {
                // Liquid and vapour velocities reuse the same mass flux with the densities from
                // fluid.b and fluid.d.
                coilOutput.tubeFluidVelocityLiquid = uqsg / fluid.b.rho;
                coilOutput.tubeFluidVelocityVapor = uqsg / fluid.d.rho;
                coilOutput.tubeMassFlux = uqsg;
                coilOutput.tubePressureDrop = tdpmm;
                coilOutput.manifoldPressureDrop = g0;
                coilOutput.manifoldInletFluidSpeed = vguc;
                coilOutput.manifoldOutletFluidSpeed = qgc;
            }

            return tdpmm + g0;
        }

        /// <summary>
        /// Copies CoilInput into coil, converting millimetre inputs to metres by dividing by 1000.
        /// It resolves the manifold mode, material and thickness defaults, and loads geometry
        /// constants from the database or from the cache. It then derives the surfaces, areas,
        /// hydraulic diameter and tube wall resistance. Missing thicknesses, geometries or
        /// grooved-tube rows end in a CalterexException.
        /// </summary>
        private void DetermineCoilProperties(CoilInput input, defs.Coil coil)
        {
            // Get user input coil type
            coil.type = (defs.CoilType)input.CoilType;

            // Process geometry data
            coil.geometryID = input.GeometryID;
            // Length arrives in millimetres; every length stored on coil here is in metres.
            coil.length = input.Length / 1000;

            // Process manifold and connection data
            coil.manifoldSetCount = input.ManifoldSetCount; // for now straight forward
            // Mode 1 takes manifold diameters from input. Mode 2 sets the set count and both
            // diameters to -1 for automatic sizing. Mode 0 keeps the set count but sizes the
            // diameters automatically. Any other mode keeps the input set count and leaves the
            // diameters as the coil already held them.
            coil.modeManifold = input.ModeManifold;
            if (input.ModeManifold == 1)
            {
                coil.manifoldSetCount = input.ManifoldSetCount;
                coil.manifoldInletDiameter = input.ManifoldInletDiameter / 1000;
                coil.manifoldOutletDiameter = input.ManifoldOutletDiameter / 1000;
            }
            else if (input.ModeManifold == 2)
            {
                coil.manifoldSetCount = -1;
                coil.manifoldInletDiameter = -1;
                coil.manifoldOutletDiameter = -1;
            }
            else if (input.ModeManifold == 0)
            {
                coil.manifoldSetCount = input.ManifoldSetCount;
                coil.manifoldInletDiameter = -1;
                coil.manifoldOutletDiameter = -1;
            }
            // Evaporators get material 2 unless 6 is requested. Condensers get 2 only when no
            // material (0) is given, and any other type with 0 gets 5. For example, an evaporator
            // asking for 5 ends up with 2, while a condenser asking for 5 keeps 5.
            if ((((coil.type == defs.CoilType.Evaporator) && (input.ManifoldMaterialID != 6)) ||
                ((coil.type == defs.CoilType.Condenser) && (input.ManifoldMaterialID == 0))))
            {
                coil.manifoldMaterialID = 2;
            }
            else if (input.ManifoldMaterialID == 0)
            {
                coil.manifoldMaterialID = 5;
            }
            else
            {
                coil.manifoldMaterialID = input.ManifoldMaterialID;
            }

            // Process tube properties
            coil.tubeMaterialID = input.TubeMaterialID;

            // A count of 0 is treated as one connection pipe, so the mass flow division in
            // GetManifoldSizeMm does not get 0 from this input.
            coil.ManifoldConnectionPipeCount = (input.ManifoldConnectionPipeCount == 0) ? 1 : input.ManifoldConnectionPipeCount;

            // Process fin properties
            if (input.GeometryID < 1000)
            {
                // Geometry IDs below 1000 let a thickness of 0 mean "look it up"; the lookup
                // returns millimetres, which are converted to metres here.
                if (input.TubeThickness == 0)
                    coil.tubeThickness = GetTubeThickness((int)input.CoilType, input.GeometryID, input.Length,
                        input.FldID) / 1000;
                else
                    coil.tubeThickness = input.TubeThickness / 1000;
                if (input.FinThickness == 0)
                {
                    double ft = GetFinThickness(input.GeometryID, input.RowCount,
                        (Material)input.FinMaterialID, input.FinDistance);
                    // GetFinThickness signals failure through the values -1 and -2. These are
                    // rounded before comparison so that small floating-point differences still
                    // match.
                    if (Math.Round(ft) == -1)
                        throw new CalterexException(Language.Message.FinThicknessNotFoundForDistance, 53);
                    if (Math.Round(ft) == -2)
                        throw new CalterexException(Language.Message.FinThicknessNotFoundForMaterial, 54);
                    coil.finThickness = ft / 1000;
                }
                else
                    coil.finThickness = input.FinThickness / 1000;
            }
            else
            {
                // the following is not yet supported
                if (input.TubeThickness == 0)
                    throw new Exception("Automatic fin tubethickness selection is not supported for the special geometries");
                coil.tubeThickness = input.TubeThickness / 1000;

                if (input.FinThickness == 0)
                    throw new Exception("Automatic fin thickness selection is not supported for the special geometries");
                coil.finThickness = input.FinThickness / 1000;
            }
            coil.finMaterialID = input.FinMaterialID;
            coil.finDistance = input.FinDistance / 1000;

            // Process tube configuration
            coil.InputSurfaceReserve = input.SurfaceReserve;
            coil.tubeCount = input.TubeCount;
            coil.rowCount = input.RowCount;
            // Either the pass count or the circuit count is given, and the other follows from the
            // total tube count tubeCount·rowCount. For 20 tubes in 4 rows with 8 passes, there are
            // 10 circuits.
            if (input.ModePassOrCircuit == 1)
            {
                coil.passCount = input.PassCount;
                coil.circuitCount = (coil.tubeCount * coil.rowCount) / coil.passCount;
            }
            else
            {
                coil.circuitCount = input.CircuitCount;
                coil.passCount = (coil.tubeCount * coil.rowCount) / coil.circuitCount;
            }

            //Set material information
            Materials = DatabaseSetMaterialInformation();
            coil.tubeK = Materials[coil.tubeMaterialID].k;
            coil.finK = Materials[coil.finMaterialID].k;

            // Process additional heat transfer characteristics
            coil.foulingFactorInside = input.FldFoulingFactor;
            coil.foulingFactorOutside = input.AirFoulingFactor;
            coil.stepCount = input.StepCount;
            coil.givenVDIratio = input.VDIRatioGiven;
            coil.c1 = input.C1;
            coil.c2 = input.C2;

            // Process distributor
            coil.modeDistributor = input.ModeDistributor;
            coil.distributorNozzleOrificeNumber = input.DistributorNozzleOrificeNumber;
            coil.distributorTubeOuterDiameter = input.DistributorTubeOuterDiameter;

            // Get values from database, or from the cache when the geometry is unchanged
            if (CoilDatabaseCache.geometryID != coil.geometryID)
            {
                // On a new geometry ID, the row is read from the geometry table, and exactly one
                // row must match or the geometry is reported as unsupported. The cache is keyed by
                // geometry ID alone, so a later call with the same ID skips this query.
                DataRow[] _DataRow = ds.Tables[dsIndexes.tbl_Geometry].Select("GeometryID='" + coil.geometryID + "'");
                if (_DataRow.Length != 1)
                    throw new CalterexException(Language.Message.GeometryNotSupported, 11);
                coil.tubeDiameterExternal = Convert.ToDouble(_DataRow[0]["D0"]) / 1000;
                coil.finFactor = Convert.ToDouble(_DataRow[0]["FinFactor"]);
                coil.geometryName = _DataRow[0]["GeometryName"].ToString();
                coil.geometryCode = _DataRow[0]["Geometry"].ToString();
                string s = _DataRow[0]["GeometryType"].ToString();
                // Geometry type C maps to corrugated fins, L to louvered, and any other code to
                // flat.
                if (s == "C") coil.finPattern = defs.FinPattern.corrugated;
                else if (s == "L") coil.finPattern = defs.FinPattern.louvered;
                else coil.finPattern = defs.FinPattern.flat;
                coil.finCreaseCount = Convert.ToInt32(_DataRow[0]["FinCreaseCount"]);
                coil.TRandETableType = (TRandETableType)Convert.ToInt32(_DataRow[0]["TR_and_E_TableID"]);
                coil.geometryDiameter = _DataRow[0]["Diameter"].ToString();
                coil.geometryBIYFactor = Convert.ToDouble(_DataRow[0]["BIYFactor"]);
                coil.geometryBIYFactorTwoPhase = Convert.ToDouble(_DataRow[0]["BIYFactorTwoPhase"]);
                coil.modelID = Convert.ToInt32(_DataRow[0]["ModelID"]);
                coil.tubeBendCoefficient = Convert.ToDouble(_DataRow[0]["BendCoefficient"]);
                // The Vallavio flag only holds for heaters and coolers. The raw database flag is
                // cached separately, so a later coil of another type reusing the cache applies its
                // own type check.
                coil.VallavioCertified = ((coil.type == defs.CoilType.Heater) || (coil.type == defs.CoilType.Cooler)) &&
                    (Convert.ToInt32(_DataRow[0]["IsVallavio"]) == 1);
                if ((coil.type == defs.CoilType.Condenser) || (coil.type == defs.CoilType.Evaporator))
                    coil.tubeIsGrooved = ReadIsGrooved(_DataRow[0]);
                // Pitches and the LR/HR base lengths are stored in metres. LR and HR are later
                // increased by the coil length and height, after the cache has taken the
                // unincreased values.
                coil.XT = Convert.ToDouble(_DataRow[0]["BST"]) / 1000; // BST[geometry.ID]
                coil.XL = Convert.ToDouble(_DataRow[0]["BSL"]) / 1000; // BSL[geometry.ID]
                coil.LR = Convert.ToDouble(_DataRow[0]["LR"]) / 1000; // LR[geometry.ID]
                coil.HR = Convert.ToDouble(_DataRow[0]["HR"]) / 1000; // HR[geometry.ID]
                // Only the exact code st means staggered tubes; anything else is inline.
                if (_DataRow[0]["LamelDesign"].ToString() == "st") coil.tubePattern = defs.TubePattern.staggered;
                else
                {
                    coil.tubePattern = defs.TubePattern.inline;
                }
                coil.heatTransferCoefficientID = Convert.ToInt32(_DataRow[0]["HeatTransferID"]);

                if ((coil.type == defs.CoilType.Evaporator) ||
                    (coil.type == defs.CoilType.Cooler) || (coil.type == defs.CoilType.Heater) ||
                    (coil.type == defs.CoilType.Condenser))
                {
                    // Corrugation data is optional for most geometries, but a corrugated geometry
                    // (type C) without a corrugation row is rejected.
                    DataRow[] _DataRowC = ds.Tables[dsIndexes.tbl_Corrugation].Select("GeometryID='" +
                        coil.geometryID.ToString() + "'");
                    if (_DataRowC.Length > 0)
                    {
                        coil.finWaveHeight = Convert.ToDouble(_DataRowC[0]["WaveHeight"]);
                        coil.finWaveProjectedLength = Convert.ToDouble(_DataRowC[0]["Projectedfinlength"]);
                    }
                    else if (_DataRow[0]["GeometryType"].ToString() == "C")
                        throw new CalterexException(Language.Message.GeometryNotSupportedForEvap, 46);
                }
                // The cache is filled before the geometric section below adds to LR and HR. It
                // therefore keeps the raw database values, and the additions are not repeated on
                // cache hits.
                CoilDatabaseCache.geometryID = coil.geometryID;
                CoilDatabaseCache.tubeDiameterExternal = coil.tubeDiameterExternal;
                CoilDatabaseCache.finFactor = coil.finFactor;
                CoilDatabaseCache.geometryName = coil.geometryName;
                CoilDatabaseCache.geometryCode = coil.geometryCode;
                CoilDatabaseCache.finPattern = coil.finPattern;
                CoilDatabaseCache.geometryDiameter = coil.geometryDiameter;
                CoilDatabaseCache.geometryBIYFactor = coil.geometryBIYFactor;
                CoilDatabaseCache.geometryBIYFactorTwoPhase = coil.geometryBIYFactorTwoPhase;
                CoilDatabaseCache.modelID = coil.modelID;
                // Raw database flags are cached here without the coil-type check, which is applied
                // when they are read back below.
                CoilDatabaseCache.VallavioCertified = Convert.ToInt32(_DataRow[0]["IsVallavio"]) == 1;
                CoilDatabaseCache.tubeIsGrooved = ReadIsGrooved(_DataRow[0]);
                CoilDatabaseCache.XT = coil.XT;
                CoilDatabaseCache.XL = coil.XL;
                CoilDatabaseCache.LR = coil.LR;
                CoilDatabaseCache.HR = coil.HR;
                CoilDatabaseCache.tubePattern = coil.tubePattern;
                CoilDatabaseCache.heatTransferCoefficientID = coil.heatTransferCoefficientID;
                CoilDatabaseCache.tubeBendCoefficient = coil.tubeBendCoefficient;
                CoilDatabaseCache.finWaveHeight = coil.finWaveHeight;
                CoilDatabaseCache.finWaveProjectedLength = coil.finWaveProjectedLength;
                CoilDatabaseCache.TRandETableType = coil.TRandETableType;
                CoilDatabaseCache.finCreaseCount = coil.finCreaseCount;
            }
            else
            {
                // On a cache hit, the same fields the miss path stored are copied back, with the
                // coil-type conditions applied to the Vallavio and grooved flags.
                coil.tubeDiameterExternal = CoilDatabaseCache.tubeDiameterExternal;
                coil.finFactor = CoilDatabaseCache.finFactor;
                coil.geometryName = CoilDatabaseCache.geometryName;
                coil.geometryCode = CoilDatabaseCache.geometryCode;
                coil.finPattern = CoilDatabaseCache.finPattern;
                coil.geometryDiameter = CoilDatabaseCache.geometryDiameter;
                coil.geometryBIYFactor = CoilDatabaseCache.geometryBIYFactor;
                coil.geometryBIYFactorTwoPhase = CoilDatabaseCache.geometryBIYFactorTwoPhase;
                coil.modelID = CoilDatabaseCache.modelID;
                coil.VallavioCertified = ((coil.type == defs.CoilType.Heater) || (coil.type == defs.CoilType.Cooler)) &&
                    CoilDatabaseCache.VallavioCertified;
                coil.tubeIsGrooved = ((coil.type == defs.CoilType.Condenser) || (coil.type == defs.CoilType.Evaporator)) &&
                    CoilDatabaseCache.tubeIsGrooved;
                coil.XT = CoilDatabaseCache.XT;
                coil.XL = CoilDatabaseCache.XL;
                coil.LR = CoilDatabaseCache.LR;
                coil.HR = CoilDatabaseCache.HR;
                coil.tubePattern = CoilDatabaseCache.tubePattern;
                coil.heatTransferCoefficientID = CoilDatabaseCache.heatTransferCoefficientID;
                coil.tubeBendCoefficient = CoilDatabaseCache.tubeBendCoefficient;
                coil.finWaveHeight = CoilDatabaseCache.finWaveHeight;
                coil.finWaveProjectedLength = CoilDatabaseCache.finWaveProjectedLength;
                coil.TRandETableType = CoilDatabaseCache.TRandETableType;
                coil.finCreaseCount = CoilDatabaseCache.finCreaseCount;
            }

            // Grooved condenser and evaporator tubes take their inner and outer diameters and
            // groove geometry from a per-type table. They do not use external diameter minus wall
            // thickness.
            if (((coil.type == defs.CoilType.Condenser) || (coil.type == defs.CoilType.Evaporator)) && coil.tubeIsGrooved)
            {
                int j;
                if (coil.type == defs.CoilType.Condenser) j = dsIndexes.tbl_TubeGroovedCond;
                else
                {
                    j = dsIndexes.tbl_TubeGroovedEvap;
                }
                // Rows are matched by tube diameter string and by wall thickness in millimetres
                // rounded to 3 decimals with the invariant culture, so the thickness must already
                // be set above.
                DataRow[] _DataRow = ds.Tables[j].Select("TubeDiameter='" + coil.geometryDiameter +
                    "' AND TubeThickness=" + Math.Round(coil.tubeThickness * 1000, 3).ToString(CultureInfo.
                    InvariantCulture));
                if (_DataRow.Length > 0)
                {
                    coil.tubeGrooved = new defs.GroovedTubes();
                    coil.tubeDiameterInternal = Convert.ToDouble(_DataRow[0]["Dint"]) / 1000;
                    coil.tubeDiameterExternal = Convert.ToDouble(_DataRow[0]["Dext"]) / 1000;
                    coil.tubeGrooved.grooveDistance = Convert.ToDouble(_DataRow[0]["grooveDistance"]) / 1000;
                    coil.tubeGrooved.grooveHeight = Convert.ToDouble(_DataRow[0]["grooveHeight"]) / 1000;
                    coil.tubeGrooved.grooveCount = Convert.ToDouble(_DataRow[0]["grooveCount"]);
                    coil.tubeGrooved.TipDiameter = Convert.ToDouble(_DataRow[0]["TipDM"]) / 1000;
                    coil.tubeGrooved.tubeThickness = Convert.ToDouble(_DataRow[0]["TubeThickness"]) / 1000;
                    coil.tubeGrooved.tubeDiameterHydraulicFluidSide = Convert.ToDouble(_DataRow[0]["Dhydr"]) / 1000;
                    coil.tubeGrooved.actualPerimeter = Convert.ToDouble(_DataRow[0]["actPer"]) / 1000;
                    // Flow area is stored in mm², hence the division by 1,000,000 to get m².
                    coil.tubeGrooved.flowArea = Convert.ToDouble(_DataRow[0]["flowArea"]) / 1000000;
                    coil.tubeGrooved.apexSin = Convert.ToDouble(_DataRow[0]["apexSin"]);
                    coil.tubeGrooved.apexCos = Convert.ToDouble(_DataRow[0]["apexCos"]);
                    coil.tubeGrooved.helix = Convert.ToDouble(_DataRow[0]["helix"]);
                    coil.tubeGrooved.helixCos = Convert.ToDouble(_DataRow[0]["helixCos"]);
                    coil.tubeGrooved.helixSecant = Convert.ToDouble(_DataRow[0]["helixSecant"]);
                }
                else
                {
                    // No row for this diameter and thickness means that thickness has no
                    // grooved-tube data for that coil type.
                    if (coil.type == defs.CoilType.Condenser)
                        throw new CalterexException(Language.Message.TubeThicknessNotSupportedForCondensers, 46);
                    if (coil.type == defs.CoilType.Evaporator)
                        throw new CalterexException(Language.Message.TubeThicknessNotSupportedForEvap, 46);
                }
            }

            #region Geometrical calculations
            // TH (the depth) is rows times the longitudinal pitch, and LH (the height) is tubes
            // per row times the transverse pitch.
            coil.TH = coil.rowCount * coil.XL;
            coil.LH = coil.tubeCount * coil.XT;
            coil.LR = coil.LR + coil.length;
            coil.HR = coil.HR + coil.LH;
            // An even number of passes gives position 0 and an odd number gives 1. For 3 passes,
            // Floor gives 3 and 3 % 2 is 1.
            coil.manifoldPosition = ((Math.Floor(coil.passCount) % 2) == 0) ? 0 : 1;
            coil.circuitLength = coil.passCount * coil.length;
            coil.depth = coil.TH;
            coil.height = coil.LH;
            // Fins per coil length, not rounded. For example, 1 m with 2.5 mm spacing gives 400.
            coil.finCount = coil.length / coil.finDistance;
            coil.faceAreaTotal = coil.length * coil.height;
            // Free flow area is the face area minus the fin edges and the tube cross-sections,
            // plus the fin-tube overlap that both of those terms subtracted.
            coil.faceAreaMinimal = (coil.height * coil.length) - coil.finThickness * coil.height * coil.finCount - coil.tubeDiameterExternal * coil.length * coil.tubeCount + coil.tubeDiameterExternal * coil.finThickness * coil.finCount * coil.tubeCount;
            coil.tubeLengthTotal = coil.length * coil.tubeCount * coil.rowCount;
            // Smooth tubes derive the inner diameter here; grooved tubes already have it from the
            // groove table.
            if (!coil.tubeIsGrooved) coil.tubeDiameterInternal = coil.tubeDiameterExternal - (2 * coil.tubeThickness);
            coil.tubeSurfaceExternal = pi * coil.tubeDiameterExternal * coil.tubeCount * coil.rowCount * coil.length;
            // Fin plate area (height × depth, less the tube holes) counted on both faces of every
            // fin.
            coil.finSurfaceTotal = (coil.height * coil.depth - (pi * Power(coil.tubeDiameterExternal, 2) * coil.tubeCount * coil.rowCount / 4)) * (2 * (coil.length / coil.finDistance));
            // surfaceReserve is a percentage: a value of 10 removes 10 % of the fin surface.
            coil.finSurfaceWithoutReserve = coil.finSurfaceTotal * (1 - (coil.surfaceReserve / 100));
            coil.surfaceAreaTotal = coil.tubeSurfaceExternal + coil.finSurfaceTotal; // Important for friction factor calculation
            coil.surfaceRatio = coil.finSurfaceTotal / coil.tubeSurfaceExternal;
            coil.surfaceAreaWithoutReserve = coil.tubeSurfaceExternal + coil.finSurfaceWithoutReserve;
            // Air-side hydraulic diameter is 4·Amin·depth divided by the total surface.
            coil.tubeDiameterHydraulicAirSide = (4 * coil.faceAreaMinimal * coil.depth) / coil.surfaceAreaTotal; // Important for friction factor calculation
            // Conduction resistance of a cylindrical wall, ln(do/di)/(2π·k·L), over the total tube
            // length.
            coil.tubeResistance = (Math.Log(coil.tubeDiameterExternal / coil.tubeDiameterInternal)) / (2 * pi * coil.tubeK * coil.tubeLengthTotal); // U2
            // Maps six listed external diameters, within a 0.01 mm tolerance, to the diameter used
            // for the tube and hole areas below. Any other diameter leaves the value at -1.
            double tubediameterFin = -1;
            if (Math.Abs(coil.tubeDiameterExternal - .0132) < .00001) tubediameterFin = .0127;
            else if (Math.Abs(coil.tubeDiameterExternal - .0165) < .00001) tubediameterFin = .015875;
            else if (Math.Abs(coil.tubeDiameterExternal - .01002) < .00001) tubediameterFin = .009525;
            else if (Math.Abs(coil.tubeDiameterExternal - .00838) < .00001) tubediameterFin = .0079375;
            else if (Math.Abs(coil.tubeDiameterExternal - .0125) < .00001) tubediameterFin = .012;
            else if (Math.Abs(coil.tubeDiameterExternal - .0155) < .00001) tubediameterFin = .015;
            // Per tube and row: both faces of a pitch-sized fin plate for every fin, plus the bare
            // tube surface over the coil length, minus the two hole faces per fin.
            double surfaceFin = (coil.XT * coil.XL * 2 * coil.finCount);
            double surfaceTube = pi * tubediameterFin * coil.length;
            double surfaceHoleOfFins = pi * (Power(tubediameterFin, 2) * 2 * coil.finCount) / 4;
            // total surface area (m²) per coil
            coil.surfaceExchange = (surfaceFin + surfaceTube - surfaceHoleOfFins) * coil.tubeCount * coil.rowCount;
            #endregion
        }

        
        /// <summary>
        /// Ten steel pipe sizes as outer diameter and wall thickness pairs, in ascending
        /// outer-diameter order. The selection loops return the first fit, so this order matters.
        /// The limits 60.3 and 89.9 in GetManifoldSizeMm use the same millimetre values.
        /// </summary>
        static List<ManifoldData> FillSteelManifolds()
        {
            List<ManifoldData> mans = new List<ManifoldData>();
            mans.Add(new ManifoldData(21.3, 2.6));
            mans.Add(new ManifoldData(26.9, 2.6));
            mans.Add(new ManifoldData(33.2, 3.2));
            mans.Add(new ManifoldData(42.2, 3.2));
            mans.Add(new ManifoldData(48.3, 3.2));
            mans.Add(new ManifoldData(60.3, 3.6));
            mans.Add(new ManifoldData(76.1, 3.6));
            mans.Add(new ManifoldData(89.9, 4.0));
            mans.Add(new ManifoldData(114.3, 4.5));
            mans.Add(new ManifoldData(139.7, 5.0));
            return mans;
        }
        // A missing IsGrooved column or a DBNull value is treated as a smooth tube.
        private static bool ReadIsGrooved(DataRow row)
        {
            // Any exception while reading or converting the value, including text that is not a
            // boolean, also yields false.
            try
            {
                return Convert.ToBoolean(row["IsGrooved"]);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Thirteen copper sizes in ascending order. The 92 mm entry is skipped when
        /// GetManifoldSizeMm sizes non-condenser coils, and GetManifoldProperties refuses it for
        /// heaters and coolers.
        /// </summary>
        static List<ManifoldData> FillCopperManifolds()
        {
            List<ManifoldData> mans = new List<ManifoldData>();
            mans.Add(new ManifoldData(12.7, 1.0));
            mans.Add(new ManifoldData(15.88, 1.0));
            mans.Add(new ManifoldData(19.0, 1.0));
            mans.Add(new ManifoldData(22.0, 1.2));
            mans.Add(new ManifoldData(28.0, 1.2));
            mans.Add(new ManifoldData(35.0, 1.5));
            mans.Add(new ManifoldData(42.0, 1.5));
            mans.Add(new ManifoldData(54.0, 1.5));
            mans.Add(new ManifoldData(66.0, 2.0));
            mans.Add(new ManifoldData(80.0, 2.3));
            mans.Add(new ManifoldData(92.0, 2.5));
            mans.Add(new ManifoldData(105.0, 2.8));
            mans.Add(new ManifoldData(133.0, 3.0));
            return mans;
        }
        /// <summary>
        /// Eight stainless steel sizes in ascending order, used when the manifold material ID is 6.
        /// </summary>
        static List<ManifoldData> FillStainlessSteelManifolds()
        {
            List<ManifoldData> mans = new List<ManifoldData>();
            mans.Add(new ManifoldData(21.3, 2.0));
            mans.Add(new ManifoldData(26.9, 2.0));
            mans.Add(new ManifoldData(33.7, 2.0));
            mans.Add(new ManifoldData(42.4, 2.6));
            mans.Add(new ManifoldData(48.3, 2.6));
            mans.Add(new ManifoldData(60.3, 3.0));
            mans.Add(new ManifoldData(76.1, 3.0));
            mans.Add(new ManifoldData(88.9, 4.0));
            return mans;
        }
        /// <summary>
        /// Returns the outer diameter of the smallest manifold in the material's list whose mean
        /// velocity stays within the allowed limit, or -1 when none does. Mass flow is split over
        /// the manifold sets and, except for condensers, over the connection pipes.
        /// </summary>
        private double GetManifoldSizeMm(defs.Fluid fluid, defs.Coil coil, bool OutletManifold)
        {
            // There can be more than one connection pipe connected to a manifold
            if (coil.type == defs.CoilType.Condenser) coil.ManifoldConnectionPipeCount = 1;
            // For condensers, the pipe count has just been forced to 1 on the coil itself, and the
            // next line recomputes the flow per set without it. Otherwise, 2 kg/s over 2 sets and
            // 2 pipes gives 0.5 kg/s.
            double tmf = fluid.mf / coil.ManifoldConnectionPipeCount / coil.manifoldSetCount;
            if (coil.type == defs.CoilType.Condenser) tmf = fluid.mf / coil.manifoldSetCount;

            double V = 0;
            double fv = 0;

            // First get volume at inlet, calculate velocities, keep allowble speed in mind

            if (fluid.IsMixture)
            {
                FluidMixtures fm = new FluidMixtures();
                // Mixture density is taken at the mean of the inlet and outlet temperatures,
                // converted from °C to K.
                double dens = fm.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio,
                    ((fluid.i.T + fluid.o.T) / 2) + 273.15, FluidMixtures.Variable.rho);
                V = tmf / dens;
            }
            else
                V = tmf / fluid.i.rho;

            // Outlet sizing always uses the outlet density, replacing the inlet or mixture value.
            if (OutletManifold) V = tmf / fluid.o.rho;
            List<ManifoldData> manifolds;
            // Condensers always use the copper list, whatever their material.
            if ((coil.manifoldMaterialID == 2) || (coil.type == defs.CoilType.Condenser))
            {
                manifolds = ManifoldsCopper;
                int N = manifolds.Count;
                for (int i = 0; i < N; i++)
                {
                    // Outwardly diameter
                    double od = Math.Round(manifolds[i].OuterDiameter * 1000, 5);
                    // Mean velocity is volumetric flow divided by the inner cross-section. For
                    // example, 0.005 m³/s through a 0.051 m bore gives about 2.45 m/s.
                    fv = V / (pi * (Power(manifolds[i].InnerDiameter, 2) / 4)); // uses volume
                    double fvAllow = 0;
                    if (coil.type == defs.CoilType.Condenser)
                    {
                        if (!OutletManifold) fvAllow = 5;
                        else fvAllow = .76;
                    }
                    else
                    {
                        // The 92 mm size is never chosen for non-condenser copper manifolds; the
                        // loop moves on to the larger bores.
                        if (od == 92) continue;
                        // The allowed velocity rises with size. Above 54 mm, fluid ID 0 gets the
                        // higher limits, while other fluids stay at 1.8 m/s.
                        if (od <= 54) fvAllow = 1.5;
                        else if (od <= 80)
                        {
                            if (fluid.ID == 0) fvAllow = 2.0;
                            else fvAllow = 1.8;
                        }
                        else
                        {
                            if (fluid.ID == 0) fvAllow = 2.4;
                            else fvAllow = 1.8;
                        }
                    }
                    // The first fit wins because the list is ascending. If even the largest bore
                    // is too fast, the method falls through to -1.
                    if (fv <= fvAllow)
                    {
                        return manifolds[i].OuterDiameter;
                    }
                }
                return -1;
            }
            else
            {
                manifolds = new List<ManifoldData>();
                // Material 5 selects steel and 6 stainless steel. Any other ID leaves the list
                // empty, and the method returns -1 without looping.
                if (coil.manifoldMaterialID == 5)
                    manifolds = ManifoldsSteel;
                else if (coil.manifoldMaterialID == 6)
                    manifolds = ManifoldsStainlessSteel;
                int N = manifolds.Count;
                for (int i = 0; i < N; i++)
                {
                    double od = Math.Round(manifolds[i].OuterDiameter * 1000, 5);
                    fv = V / (pi * (Power(manifolds[i].InnerDiameter, 2) / 4));
                    // The start value 1 is always replaced by one of the branches below, whose
                    // limits follow the steel sizes 60.3 and 89.9 mm.
                    double fvAllow = 1;
                    if (od <= 60.3) fvAllow = 1.5;
                    else if (od <= 89.9)
                    {
                        if (fluid.ID == 0) fvAllow = 2.0;
                        else fvAllow = 1.8;
                    }
                    else
                    {
                        if (fluid.ID == 0) fvAllow = 2.4;
                        else fvAllow = 1.8;
                    }
                    if (fv <= fvAllow)
                    {
                        return manifolds[i].OuterDiameter;
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// Looks up the thickness and inner diameter for the inlet and outlet manifold outer
        /// diameters in the material's list and writes them to coilOutput, so coilOutput must not
        /// be null. Automatic sizing runs first whenever the mode or a -1 diameter asks for it. A
        /// diameter not in the list, or a material ID other than 2, 5 or 6, leaves coilOutput's
        /// inner diameter unchanged, and a 0 there raises the not-supported exception.
        /// </summary>
        private void GetManifoldProperties(defs.Fluid fluid, defs.Coil coil, defs.Coil coilOutput)
        {
            // Select manifold standardised diameter and thickness
            List<ManifoldData> Manifolds = new List<ManifoldData>();
            if (coil.manifoldMaterialID == 2)
                Manifolds = ManifoldsCopper;
            else if (coil.manifoldMaterialID == 5)
                Manifolds = ManifoldsSteel;
            else if (coil.manifoldMaterialID == 6)
                Manifolds = ManifoldsStainlessSteel;

            if ((coil.modeManifold == 0) || (coil.modeManifold == 2) || (coil.manifoldInletDiameter == -1) ||
                (coil.manifoldOutletDiameter == -1))
            {
                // Runs before the lookup loops, so they match the diameters it leaves on coil.
                AutomaticManifoldCalculations(fluid, coil, coilOutput);
            }

            for (int i = 0; i < Manifolds.Count; i++)
            {
                // For heaters and coolers, a 0.092 m match sets the inner diameter to 0 and does
                // not break. With no other equal entry it stays 0 and the check below throws, so
                // that size is refused for them.
                if (Math.Abs(coil.manifoldInletDiameter - Manifolds[i].OuterDiameter) < .000001)
                {
                    coilOutput.manifoldInletThickness = Manifolds[i].Thickness;
                    coilOutput.manifoldInletInnerDiameter = Manifolds[i].InnerDiameter;

                    // Second condition is temporary for air cooler use
                    if (((coil.type == defs.CoilType.Heater) || (coil.type == defs.CoilType.Cooler)) &&
                        Math.Abs(coil.manifoldInletDiameter - .092) < .000001)
                        coilOutput.manifoldInletInnerDiameter = 0;
                    else
                        break;
                }
            }
            // Same lookup and the same 0.092 m refusal for the outlet side.
            for (int i = 0; i < Manifolds.Count; i++)
            {
                if (Math.Abs(coil.manifoldOutletDiameter - Manifolds[i].OuterDiameter) < .000001)
                {
                    coilOutput.manifoldOutletThickness = Manifolds[i].Thickness;
                    coilOutput.manifoldOutletInnerDiameter = Manifolds[i].InnerDiameter;

                    // Second condition is temporary for air cooler use
                    if (((coil.type == defs.CoilType.Heater) || (coil.type == defs.CoilType.Cooler)) &&
                        Math.Abs(coil.manifoldOutletDiameter - .092) < .000001)
                        coilOutput.manifoldOutletInnerDiameter = 0;
                    else
                        break;
                }
            }
            // These checks read the coilOutput values set above, not the coil's own inner
            // diameters.
            if (coilOutput.manifoldInletInnerDiameter == 0)
                throw new CalterexException(Language.Message.ManiFoldInDiameterNotSupported, 9);
            if (coilOutput.manifoldOutletInnerDiameter == 0)
                throw new CalterexException(Language.Message.ManifoldOutDiameterNotSupported, 10);

            //Get circuit coefficient which is needed for two phase pressure drop calculation

            if (ManifoldCache.manifoldMaterialID != coil.manifoldMaterialID ||
                ManifoldCache.manifoldInletDiameter != coil.manifoldInletDiameter ||
                ManifoldCache.geometryDiameter != coil.geometryDiameter)
            {
                // When the material, inlet diameter or tube diameter differs from the cached key,
                // the key is replaced and the coefficient the coil currently holds is stored. When
                // all three match, the cached coefficient is copied into coil.circuitCoefficient
                // instead.
                ManifoldCache.manifoldMaterialID = coil.manifoldMaterialID;
                ManifoldCache.manifoldInletDiameter = coil.manifoldInletDiameter;
                ManifoldCache.geometryDiameter = coil.geometryDiameter;
                ManifoldCache.circuitCoefficient = coil.circuitCoefficient;
            }
            else
            {
                coil.circuitCoefficient = ManifoldCache.circuitCoefficient;
            }
        }
    }

    #endregion
}
