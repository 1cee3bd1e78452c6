using System;
using System.Linq;
using System.Runtime;

namespace Calterex.LordeRio
{
    /// <summary>
    /// This class is used for all methods used to calculate heat transfer inside coils (goemetrical values, heat transfer, pressure drop).
    /// </summary>
    public partial class Coil : Coil_Interface
    {
        #region Private sub-class: defs

        /// <summary>
        /// containing all subclasses
        /// </summary>
        internal partial class defs
        {
            #region Public sub-class: Coil
            /// <summary>
            /// Principal class defining a coil and all properties linked to coils
            /// </summary>
            [global::System.Serializable]
            public partial class Coil
            {
                #region coil output-varialbes
                /// <summary>
                /// for test
                /// </summary>
                public double Test1
                {
                    // The Test1 to Test16 values are plain doubles with no logic attached. They
                    // default to 0 until something assigns them, so a reader cannot tell an unset
                    // value from a computed zero.
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test2
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test3
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test4
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test5
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test6
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test7
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test8
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test9
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test10
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test11
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test12
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test13
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test14
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test15
                {
                    get;
                    set;
                }
                /// <summary>
                /// for test
                /// </summary>
                public double Test16
                {
                    get;
                    set;
                }
                /// <summary>
                /// For V-tubes, thermal exchange surface ratio used to calculate external surfaces with Hext consideration
                /// </summary>
                public bool givenVDIratio
                {
                    // This flag defaults to false. It has no link in this record to any stored
                    // ratio value.
                    get;
                    set;
                }
                /// <summary>
                /// Coefficient of the function (regression law) calculating Quis from:  Pmid
                /// </summary>
                public double c1
                {
                    // c1 and c2 are only stored here; nothing in this record checks them or keeps
                    // them consistent with each other.
                    get;
                    set;
                }
                /// <summary>
                /// Coefficient of the function (regression law) calculating Quis from:  Pmid
                /// </summary>
                public double c2
                {
                    get;
                    set;
                }
                /// <summary>
                /// Coil data for calculation of liquid subcooling
                /// </summary>
                public double[] variableArray
                {
                    // Array properties start as null, not empty. Callers must handle null before
                    // reading the length or indexing.
                    get;
                    set;
                }
                /// <summary>
                /// Coil data for calculation of liquid subcooling
                /// </summary>
                public double[,] variableMatrix
                {
                    // The matrix is also null until assigned. This record does not tie its
                    // dimensions to stepCount or to variableArray.
                    get;
                    set;
                }
                /// <summary>
                /// Stores number of elements created, each element is needed to loop within a matrix or an array of results
                /// </summary>
                public int stepCount
                {
                    // stepCount is a separate stored count. Nothing here keeps it in step with the
                    // lengths of the arrays or matrices it is used to loop over, so assign it
                    // together with them.
                    get;
                    set;
                }
                /// <summary>
                /// Output results of a dry cooler calulation sample matrix object for: Lstep, Pair, Pext, Text, Hw, Ha [W/(m²·K)], AirSpeed [m/s]
                /// </summary>
                public StepByStepCoolerOutput stepByStepCoolerDetails
                {
                    // The step-by-step detail objects are null by default. Usually only the one
                    // matching the exchanger kind being calculated is filled, so check for null
                    // before use.
                    get;
                    set;
                }
                /// <summary>
                /// Coil data for detailed step-by-step calculation Tf, Uf, Ug, Temp fext (temp t ext), pext (pressure extérieur)
                /// </summary>
                public StepByStepEvapOutput stepByStepEvapDetails
                {
                    get;
                    set;
                }
                /// <summary>
                /// Coil data for detailed step-by-step calculation TfIn, TfOut, Tpext (Tp ext), TpInt, HextNat[], HextCor[], Htube[], DPtube[], QtubeIso[], QtubeNoIso, PRuis[], 
                /// </summary>
                public StepByStepHeaterOutput stepByStepHeaterDetails
                {
                    get;
                    set;
                }
                /// <summary>
                /// Coil data for detailed step-by-step calculation TfIn [s,c,l], DPf[s,c,l], Tf[s,c,l], Uf[s,c,l], Uf[s,c,l], Ug[s,c,l], HeatTransferMode[s,c,l], Q[s,c,l], Hf[s,c,l], TpInt[s,c,l], Quis[s,c,l], Quif[s,c,l], Text[s,c,l]
                /// </summary>
                public StepByStepCondenserOutput stepByStepCondenserDetails
                {
                    get;
                    set;
                }

                #endregion

                #region geometry variables
                /// <summary>
                /// Distributor mode
                /// </summary>
                public int modeDistributor
                {
                    // This is a plain int code; the record accepts any value without validation.
                    get;
                    set;
                }
                /// <summary>
                /// Nozzle orifice number
                /// </summary>
                public string distributorNozzleOrificeNumber
                {
                    // The orifice number and tube diameter are kept as strings, so any numeric use
                    // must parse them and handle empty or malformed text.
                    get;
                    set;
                }
                /// <summary>
                /// Tube OD distributor
                /// </summary>
                public string distributorTubeOuterDiameter
                {
                    get;
                    set;
                }
                /// <summary>
                /// BPS factor
                /// </summary>
                public double bps
                {
                    // No default other than 0 is set here. A zero factor passes through unchanged
                    // into any calculation that uses it.
                    get;
                    set;
                }
                /// <summary>
                /// Value of the coefficient used to correct pressure drop due to end circuit connection singularities
                /// </summary>
                public double circuitCoefficient
                {
                    // The coefficient defaults to 0. If it is used as a multiplier, an unset value
                    // would cancel the pressure-drop contribution instead of leaving it unchanged.
                    get;
                    set;
                }
                /// <summary>
                /// Stores the required fin count per linear meter for a each single tube row to compensate for the fin dilatation
                /// </summary>
                public int finCreaseCount
                {
                    // This count is an int, unlike finCount, which is a double.
                    get;
                    set;
                }
                /// <summary>
                /// Number of tubes in parralell (tube count). Corresponds to the number of coil circuits in the condenser/evaporator.
                /// </summary>
                public double circuitCount
                {
                    // Although it describes a count of circuits, it is typed double, so fractional
                    // values are accepted. Round explicitly if an integer is needed.
                    get;
                    set;
                }
                /// <summary>
                /// Real length of each tube in a circuit
                /// </summary>
                public double circuitLength
                {
                    get;
                    set;
                }
                /// <summary>
                /// Minimal heat capacity used for NUT calculation
                /// </summary>
                public double Cmin
                {
                    // Cmin defaults to 0. Any ratio that divides by it needs a value set first.
                    get;
                    set;
                }
                /// <summary>
                /// Settigns for defining the heat exchanger condensing settings
                /// </summary>
                public Condensation Condensation
                {
                    // This is a reference-type setting that stays null until assigned. Because the
                    // class is marked Serializable, the Condensation type must be serializable
                    // too, or serializing this record fails.
                    get;
                    set;
                }
                /// <summary>
                /// Coil depth in meters
                /// </summary>
                public double depth
                {
                    // depth is in meters, while LDMax, LH and LR are in centimeters. Convert the
                    // units when combining them.
                    get;
                    set;
                }
                /// <summary>
                /// mean value for E
                /// </summary>
                public double E
                {
                    get;
                    set;
                }
                /// <summary>
                /// Total coil face area
                /// </summary>
                public double faceAreaTotal
                {
                    get;
                    set;
                }
                /// <summary>
                /// Minimal coil tube passage face area.
                /// </summary>
                public double faceAreaMinimal
                {
                    get;
                    set;
                }
                /// <summary>
                /// Number of fins
                /// </summary>
                public double finCount
                {
                    // finCount is typed double, so fractional values are possible.
                    get;
                    set;
                }
                /// <summary>
                /// Distance between adjacent fins
                /// </summary>
                public double finDistance
                {
                    get;
                    set;
                }
                /// <summary>
                /// Relationship between the apparent area of fins and the total exchange area
                /// </summary>
                public double finFactor
                {
                    get;
                    set;
                }
                /// <summary>
                /// Fin thermal conductivity
                /// </summary>
                public double finK
                {
                    get;
                    set;
                }
                /// <summary>
                /// Heat exchanger material id for finX (return from heat exchanger material method
                /// </summary>
                public int finMaterialID
                {
                    get;
                    set;
                }
                /// <summary>
                /// Info about the tube configuration (SQ / TR)
                /// </summary>
                public TubePattern tubePattern
                {
                    // This is the value-type or reference default until it is set; the record does
                    // not derive it from the geometry code.
                    get;
                    set;
                }
                /// <summary>
                /// Total exchange surface with fins
                /// </summary>
                public double finSurfaceTotal
                {
                    get;
                    set;
                }
                /// <summary>
                /// Total exchange surface (including fins) less a safety margin (1.1)
                /// </summary>
                public double finSurfaceWithoutReserve
                {
                    // Per its description, this is the total surface minus a safety margin of 1.1.
                    // For example, a total of 110 m² divided by 1.1 gives 100 m². The record does
                    // not recompute it when finSurfaceTotal changes.
                    get;
                    set;
                }
                /// <summary>
                /// Fin thickness
                /// </summary>
                public double finThickness
                {
                    get;
                    set;
                }
                /// <summary>
                /// Fouling factor (*10-4) for inner tube wall
                /// </summary>
                public double foulingFactorInside
                {
                    // Both fouling factors are stored scaled by 10^-4, so a stored 2 means
                    // 2·10^-4. Scale them before use in resistance sums.
                    get;
                    set;
                }
                /// <summary>
                /// Fouling factor (*10-4) for outer tube wall
                /// </summary>
                public double foulingFactorOutside
                {
                    get;
                    set;
                }
                /// <summary>
                /// Location of the fins : on inner (inter) or outer (extern) side of the heat exchanger tubing
                /// </summary>
                public double geometryBIYFactor
                {
                    // There are separate factors for single-phase and two-phase flow. Set both,
                    // because each defaults to 0 independently.
                    get;
                    set;
                }
                /// <summary>
                /// Location of the fins : on inner (inter) or outer (extern) side of the heat exchanger tubing
                /// </summary>
                public double geometryBIYFactorTwoPhase
                {
                    get;
                    set;
                }
                /// <summary>
                /// Code for DB
                /// </summary>
                public string geometryCode
                {
                    get;
                    set;
                }
                /// <summary>
                /// External diameter
                /// </summary>
                public string geometryDiameter
                {
                    // The diameter is stored as text, not a number. Parse it before doing
                    // arithmetic with it.
                    get;
                    set;
                }
                /// <summary>
                /// ID for DB
                /// </summary>
                public int geometryID
                {
                    // geometryID, geometryCode and geometryName identify the same database entry,
                    // but nothing here keeps them consistent with each other.
                    get;
                    set;
                }

                /// <summary>
                /// Name for DB
                /// </summary>
                public string geometryName
                {
                    get;
                    set;
                }
                /// <summary>
                /// Exchange coefficient on the outer tube surface (fins side)
                /// </summary>
                public double globalExchangeCoefficient
                {
                    get;
                    set;
                }
                /// <summary>
                /// Inner tube side heat transfer coefficient
                /// </summary>
                public double heatTransferCoefficientID
                {
                    get;
                    set;
                }
                /// <summary>
                /// Coil height in meters
                /// </summary>
                public double height
                {
                    get;
                    set;
                }
                /// <summary>
                /// mean value for H/R
                /// </summary>
                public double HR
                {
                    get;
                    set;
                }
                /// <summary>
                /// Heat exchanger certified by Vallavio
                /// </summary>
                public bool VallavioCertified
                {
                    get;
                    set;
                }
                /// <summary>
                /// Coil depth in cm (promecal)
                /// </summary>
                public double LDMax
                {
                    // LDMax is in centimeters, unlike depth, which is in meters.
                    get;
                    set;
                }
                /// <summary>
                /// Length of the coil
                /// </summary>
                public double length
                {
                    get;
                    set;
                }
                /// <summary>
                /// Inter-plates distance in cm (promecal)
                /// </summary>
                public double LH
                {
                    get;
                    set;
                }
                /// <summary>
                /// Fins length in cm (promecal)
                /// </summary>
                public double LR
                {
                    get;
                    set;
                }
                /// <summary>
                /// fluid speed input
                /// </summary>
                public double manifoldInletFluidSpeed
                {
                    get;
                    set;
                }
                /// <summary>
                /// fluid speed output
                /// </summary>
                public double manifoldOutletFluidSpeed
                {
                    get;
                    set;
                }
                /// <summary>
                /// Heat exchanger material id for manifold (return from heat exchanger material method
                /// </summary>
                public int manifoldMaterialID
                {
                    get;
                    set;
                }
                /// <summary>
                /// Inlet diameter
                /// </summary>
                public double manifoldInletDiameter
                {
                    // The outer diameter, inner diameter and thickness are stored independently.
                    // Nothing enforces the relation inner = outer − 2 × thickness. For example,
                    // outer 28, thickness 1 gives inner 26.
                    get;
                    set;
                }
                /// <summary>
                /// Inlet inner diameter
                /// </summary>
                public double manifoldInletInnerDiameter
                {
                    get;
                    set;
                }

                /// <summary>
                /// Thickness of the tube wall on fluid input side
                /// </summary>
                public double manifoldInletThickness
                {
                    get;
                    set;
                }
                /// <summary>
                /// Outlet diameter
                /// </summary>
                public double manifoldOutletDiameter
                {
                    // The same independence applies on the outlet side: nothing keeps the outlet
                    // inner diameter equal to the outlet diameter minus twice the thickness.
                    get;
                    set;
                }
                /// <summary>
                /// Outlet inner diameter
                /// </summary>
                public double manifoldOutletInnerDiameter
                {
                    get;
                    set;
                }
                /// <summary>
                /// Thickness of the tube wall on fluid output side
                /// </summary>
                public double manifoldOutletThickness
                {
                    get;
                    set;
                }
                /// <summary>
                /// Manifold pressure drop
                /// </summary>
                public double manifoldPressureDrop
                {
                    get;
                    set;
                }
                /// <summary>
                /// Number of independent manifold sets (parralel)
                /// </summary>
                public int manifoldSetCount
                {
                    // This is a plain int with no lower bound. A zero count is not rejected here.
                    get;
                    set;
                }
                /// <summary>
                /// Number of connection pipes between manifolds and circuits. Used for calculation on vapor compression refrigeration circuit pressure drop.
                /// </summary>
                public int ManifoldConnectionPipeCount
                {
                    get;
                    set;
                }
                /// <summary>
                /// Part of the circuit where the manifold is conected
                /// </summary>
                public int manifoldPosition
                {
                    get;
                    set;
                }
                /// <summary>
                /// 0 – 1 channel type
                /// ///1 – Axial
                /// ///2 – Helicoidal
                /// </summary>
                public int modeManifold
                {
                    // Codes 0, 1 and 2 are documented. Other values are not rejected by this
                    // record.
                    get;
                    set;
                }
                /// <summary>
                /// Heat exchanger NTU (Heat exchangersystem Number of Transfer Unit
                /// </summary>
                public double NTU
                {
                    get;
                    set;
                }
                /// <summary>
                /// Instantaneous frosting rate
                /// </summary>
                public double mFrost
                {
                    get;
                    set;
                }
                /// <summary>
                /// ExchangeerModel used
                /// </summary>
                public int modelID
                {
                    get;
                    set;
                }
                /// <summary>
                /// Cooling temperature glide (average value in the heat exchanger)
                /// </summary>
                public double coolingAverageCmpaCs
                {
                    get;
                    set;
                }
                /// <summary>
                /// Number of fluid/tube passes
                /// </summary>
                public double passCount
                {
                    // The pass count is a double, so fractional values are accepted.
                    get;
                    set;
                }
                /// <summary>
                /// Amount of heat to be exchanged (power in Watts).
                /// </summary>
                public double Q
                {
                    // Q is expressed in watts, as is Qmax. This record does not enforce Q ≤ Qmax.
                    get;
                    set;
                }
                /// <summary>
                /// Cold produced for frost extraction
                /// </summary>
                public double Qfrost
                {
                    get;
                    set;
                }
                /// <summary>
                /// Fluid input/output energy transfer rate
                /// </summary>
                public double Ql
                {
                    get;
                    set;
                }
                /// <summary>
                /// QMax theoretically possible for the heat exchanger (air-fluid input) W
                /// </summary>
                public double Qmax
                {
                    get;
                    set;
                }
                /// <summary>
                /// Heat flux exchanged
                /// </summary>
                public double Qs
                {
                    get;
                    set;
                }
                /// <summary>
                /// Number of coil rows in parralel (footprint)
                /// </summary>
                public double rowCount
                {
                    // The row count is a double, so fractional values are accepted.
                    get;
                    set;
                }
                /// <summary>
                /// Surface totale d'échange avec les ailettes
                /// </summary>
                public double surfaceAreaTotal
                {
                    get;
                    set;
                }
                /// <summary>
                /// Total exchange surface (including fins) less a safety margin (1.1)
                /// </summary>
                public double surfaceAreaWithoutReserve
                {
                    // This mirrors finSurfaceWithoutReserve under another name. Each value is set
                    // on its own, so keep them aligned if both are read.
                    get;
                    set;
                }
                /// <summary>
                /// Exchange surface of the finned surface meant for exchange with the outside air
                /// </summary>
                public double surfaceExchange
                {
                    get;
                    set;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
