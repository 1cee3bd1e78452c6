/*
 * Exposes one call of CalcBox.CalcRecuInc to COM clients through a property bag and a module
 * class. A caller fills the input properties on a RecuBoxWrapperCalculationData instance and
 * passes it to RecuBoxCalculationModule.Calculate. Calculate packs those values into fixed
 * positional arrays, calls CalcRecuInc once, and writes the returned code back onto the same
 * object. When that code lies in 1..500, it also writes the matching row of the output tables. The
 * data object is the only state the two share. HexType decides both which input slots are filled
 * and which output columns are read, so it must be set before Calculate runs.
 */
using System;
using System.Runtime.InteropServices;

namespace RecuBox.WrapperClasses.Interfaces
{
    /// <summary>
    /// Property contract shared by COM callers and Calculate. Inputs are read from an instance and
    /// outputs are written back into the same instance, so one object carries a whole calculation
    /// round trip. The fixed Guid gives the interface a stable COM identity.
    /// </summary>
    [Guid("674B6757-24A2-47CE-921F-278D495BBAD0")]
    public interface IRecuBoxWrapperCalculationData
    {
        #region General parameters
        /// <summary>
        /// Placed unchanged in slot 0 of the string array given to CalcRecuInc; a null here reaches
        /// that slot as null.
        /// </summary>
        string Password { get; set; }
        /// <summary>
        /// Only tested against zero. Any nonzero value switches string slots 1 and 2 on; zero
        /// leaves both at "0".
        /// </summary>
        int AdressParameter { get; set; }
        /// <summary>
        /// Read only when AdressParameter is nonzero, and then copied into string slot 2.
        /// </summary>
        string CustomerPathForCliedataAndDatabase { get; set; }

        #endregion
        #region Input variables
        /// <summary>
        /// Inputs in this region map one to one onto double slots 1 to 19. HexType takes slot 0 and
        /// slot 20 stays zero. The supply, second supply, extract and second extract triples fill
        /// slots 1-3, 4-6, 7-9 and 10-12, so the array order differs from the declaration order
        /// here.
        /// </summary>
        float SupplyAirFlow { get; set; }
        float SupplyTemperature { get; set; }
        float SupplyRelativeHumidity { get; set; }
        float ExtractAirFlow { get; set; }
        float ExtractTemperature { get; set; }
        float ExtractRelativeHumidity { get; set; }
        float SecondSupplyAirFlow { get; set; }
        float SecondSupplyTemperature { get; set; }
        float SecondSupplyRelativeHumidity { get; set; }
        float SecondExtractAirFlow { get; set; }
        float SecondExtractTemperature { get; set; }
        float SecondExtractRelativeHumidity { get; set; }
        /// <summary>
        /// Integer codes such as this one are widened to whole-valued doubles, here in slot 13.
        /// </summary>
        int AirFlowType { get; set; }
        float MaximumPressureDrop { get; set; }
        int MinimumTypeRequiredEfficiency { get; set; }
        float MinimumRequiredEfficiency { get; set; }
        /// <summary>
        /// Declared among the inputs but acts as the layout selector. Exactly 1 chooses the first
        /// layout in Calculate; every other value, 0 included, chooses the second.
        /// </summary>
        int HexType { get; set; }
        int CalculationType { get; set; }
        int NumberOfParallelUnits { get; set; }
        /// <summary>
        /// Last common slot, 19. Nothing in Calculate substitutes a default when it is left at 0.
        /// </summary>
        float AtmosphericPressure { get; set; }
        #endregion
        #region Variables per HexType
        /// <summary>
        /// This region holds fields for both layouts, and only those of the active HexType are
        /// copied. For example, setting Diameter has no effect when HexType is 1.
        /// </summary>
        int Series { get; set; }
        int TemperatureRange { get; set; }
        int PlateMaterial { get; set; }
        /// <summary>
        /// When HexType is 1, the height and width floats go to slots 24 and 25. In the other
        /// layout the same slots take HeightMax and WidthMax.
        /// </summary>
        float HeatExchangerHeight { get; set; }
        float HeatExchangerWidth { get; set; }
        int FinSpacing { get; set; }
        int SealingType { get; set; }
        int OptionAZ { get; set; }
        int OptionAR { get; set; }
        int OptionAE { get; set; }
        int OptionAF { get; set; }
        int OptionCD { get; set; }
        int OptionNS { get; set; }
        int OptionTV { get; set; }
        int OptionXS { get; set; }
        int ByPassType { get; set; }
        float ByPassWidth { get; set; }
        int ByPassSide { get; set; }
        int ShaftPosition { get; set; }
        int ShaftLength { get; set; }
        int ShaftShape { get; set; }
        int ShaftShapeDimension { get; set; }
        int DamperMaterial { get; set; }
        /// <summary>
        /// Used only when HexType is not 1. It goes into slot 21, the slot that Series occupies in
        /// the other layout.
        /// </summary>
        int Diameter { get; set; }
        int RotaryMaterial { get; set; }
        int HeightMax { get; set; }
        int WidthMax { get; set; }
        int HeightMin { get; set; }
        int WidthMin { get; set; }
        int WellHeight { get; set; }
        int CasingType { get; set; }
        int SpecialDimensionCasing { get; set; }
        int LateralCovers { get; set; }
        int CasingMaterial { get; set; }
        int PurgingSector { get; set; }
        int Drive { get; set; }
        int OptionMC_RC { get; set; }
        int RevolutionPerMinute { get; set; }
        int Configuration { get; set; }
        int HeightFixed { get; set; }
        int WidthFixed { get; set; }
        int DriveBelt { get; set; }
        int RotorInSector { get; set; }
        /// <summary>
        /// Copied in both layouts but to different slots: 51 when HexType is 1, 49 otherwise.
        /// </summary>
        float PressureDifference { get; set; }
        #endregion
        #region Output variables
        /// <summary>
        /// Always overwritten with the calculator's return value. The remaining outputs are written
        /// only when that value lies between 1 and 500.
        /// </summary>
        int ErrorCode { get; set; }
        float SupplyOutletAirTemperature { get; set; }
        float SupplyOutletAirRelativeHumidity { get; set; }
        float SupplyAirVelocity { get; set; }
        float SupplyAirPressureDrop { get; set; }
        float SupplyAirPressureDropInStandardConditions { get; set; }
        float CondensationOnSupplySide { get; set; }
        float FrostedSurfaceOnSupplySide { get; set; }
        float ExhaustOutletAirTemperature { get; set; }
        float ExhaustOutletAirRelativeHumidity { get; set; }
        float ExhaustAirVelocity { get; set; }
        float ExhaustAirPressureDrop { get; set; }
        float ExhaustExhaustAirPressureDropInStandardConditions { get; set; }
        float CondensationOnExhaustSide { get; set; }
        float FrostedSurfaceOnExhaustSide { get; set; }
        /// <summary>
        /// Written only when HexType is 1, from column 15. TotalHRScapacity takes column 15 in the
        /// other layout.
        /// </summary>
        float HRScapacity { get; set; }
        float Effectiveness { get; set; }
        float TemperatureRatio { get; set; }
        float DryEffectiveness { get; set; }
        float DryTemperatureRatio { get; set; }
        float EnergyEfficiency { get; set; }
        /// <summary>
        /// Truncated from a double, from column 21 when HexType is 1 and column 39 otherwise, so a
        /// value of 2.9 arrives as 2.
        /// </summary>
        int ClassOfHeatRecovery { get; set; }
        float MaxDifferentialPressure { get; set; }
        float DryEffectivenessBalanced { get; set; }
        float ErP_ThermalEfficiency { get; set; }
        float FrostStartingTemperature { get; set; }
        /// <summary>
        /// Declared double, so, like ByPassVelocity, it is copied without narrowing to float.
        /// </summary>
        double BypassFlowrateToAvoidFrosting { get; set; }
        double MixOutletTemperatureWithTheBypassFlowrateToAvoidFrosting { get; set; }
        /// <summary>
        /// Read from column 28 when HexType is 1 and from column 34 otherwise.
        /// </summary>
        float TotalPrice { get; set; }
        float OverallExternalLength { get; set; }
        float ExternalHeight { get; set; }
        float ByPassLength { get; set; }
        double ByPassVelocity { get; set; }
        float Weight { get; set; }
        /// <summary>
        /// Second-side outputs come from columns 70 upward, a block separate from the first-side
        /// columns.
        /// </summary>
        float SecondSupplyOutletAirTemperature { get; set; }
        float SecondSupplyOutletAirRelativeHumidity { get; set; }
        float SecondSupplyAirVelocity { get; set; }
        float SecondSupplyAirPressureDrop { get; set; }
        float SecondSupplyAirPressureDropInStandardConditions { get; set; }
        float SecondCondensationOnSupplySide { get; set; }
        float SecondExhaustOutletAirTemperature { get; set; }
        float SecondExhaustOutletAirRelativeHumidity { get; set; }
        float SecondExhaustAirVelocity { get; set; }
        float SecondExhaustAirPressureDrop { get; set; }
        float SecondExhaustExhaustAirPressureDropInStandardConditions { get; set; }
        float SecondCondensationOnExhaustSide { get; set; }
        float SecondHRScapacity { get; set; }
        float SecondEffectiveness { get; set; }
        float SecondTemperatureRatio { get; set; }
        float SecondDryEffectiveness { get; set; }
        float SecondDryTemperatureRatio { get; set; }
        float TotalHRScapacity { get; set; }
        float SensibleCapacity { get; set; }
        float HumidityRatio { get; set; }
        float TemperatureEffectiveness { get; set; }
        float HumidityEffectiveness { get; set; }
        float HumidityTransfer { get; set; }
        float ExcessOfWater { get; set; }
        /// <summary>
        /// Truncated toward zero from column 23, and set only when HexType is not 1.
        /// </summary>
        int RiskOfFrost { get; set; }
        /// <summary>
        /// EATR and OACF come from columns 59 and 60 when HexType is 1, and from 55 and 56
        /// otherwise.
        /// </summary>
        float EATR { get; set; }
        float OACF { get; set; }
        float EATRwithoutPurging { get; set; }
        float EATRwithPurging { get; set; }
        float OACFwithoutPurging250Pa { get; set; }
        float OACFwithPurging250Pa { get; set; }
        float OACFwithoutPurging500Pa { get; set; }
        float OACFwithoutPurging750Pa { get; set; }
        float ExternalWidth { get; set; }
        float ExternalDepth { get; set; }
        float TemperatureEfficiency { get; set; }
        int DiameterOut { get; set; }
        int CodeOfWellheight { get; set; }
        float TemperatureEfficiencyBalanced { get; set; }
        float HumidityEfficencyBalanced { get; set; }
        float DrivePower { get; set; }
        float DriveCurrent { get; set; }
        float DriveVoltage { get; set; }
        float DrivePhaseNumber { get; set; }
        float SecondTotalHRScapacity { get; set; }
        float SecondSensibleCapacity { get; set; }
        float SecondHumidityRatio { get; set; }
        float SecondTemperatureEfficiency { get; set; }
        float SecondHumidityEfficency { get; set; }
        float SecondTemperatureEfficiencyBalanced { get; set; }
        float SecondHumidityEfficencyBalanced { get; set; }
        float SecondHumidityTransfer { get; set; }
        float SecondExcessOfWater { get; set; }
        /// <summary>
        /// Declared float although, once set, it holds a truncated whole number, unlike the int
        /// RiskOfFrost.
        /// </summary>
        float SecondRiskOfFrost { get; set; }
        float SecondThermalErpEfficiency { get; set; }
        /// <summary>
        /// The only string output; it is filled from the string table rather than the double table.
        /// </summary>
        string CommercialCode { get; set; }
        #endregion
    }
}

namespace RecuBox.WrapperClasses.Interfaces
{
    /// <summary>
    /// Single-method contract. Calculate returns nothing and reports status and results through the
    /// properties of the data argument it receives.
    /// </summary>
    [Guid("9801BA8B-5854-447B-9B61-98C2C19F12D1")]
    public interface IRecuBoxWrapperCalculationModule
    {
        /// <summary>
        /// The same object serves as input and output, so the caller reads ErrorCode and the
        /// results from the instance it passed in.
        /// </summary>
        void Calculate(RecuBox.WrapperClasses.Interfaces.IRecuBoxWrapperCalculationData data);
    }
}

namespace RecuBox.WrapperClasses.Data
{
    /// <summary>
    /// Plain auto-property store with no validation or logic; each value defaults to 0 or null
    /// until set. With ClassInterfaceType.None, COM clients reach it only through
    /// IRecuBoxWrapperCalculationData.
    /// </summary>
    [Guid("CBC921B6-7821-421F-BE69-E4A5D353D487")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class RecuBoxWrapperCalculationData : RecuBox.WrapperClasses.Interfaces.IRecuBoxWrapperCalculationData
    {
        #region Implementation of IRecuBoxWrapperCalculationData.Input variables

        public string Password
        {
            get;
            set;

        }

        public int AdressParameter
        {
            get;
            set;

        }

        public string CustomerPathForCliedataAndDatabase
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing here checks ranges, so a negative flow or a humidity above 100 is passed to the
        /// calculator unchanged.
        /// </summary>
        public float SupplyAirFlow
        {
            get;
            set;

        }

        public float SupplyTemperature
        {
            get;
            set;

        }

        public float SupplyRelativeHumidity
        {
            get;
            set;
        }

        public float ExtractAirFlow
        {
            get;
            set;

        }

        public float ExtractTemperature
        {
            get;
            set;

        }

        public float ExtractRelativeHumidity
        {
            get;
            set;
        }

        public float SecondSupplyAirFlow
        {
            get;
            set;

        }

        public float SecondSupplyTemperature
        {
            get;
            set;
        }

        public float SecondSupplyRelativeHumidity
        {
            get;
            set;
        }

        public float SecondExtractAirFlow
        {
            get;
            set;
        }

        public float SecondExtractTemperature
        {
            get;
            set;
        }

        public float SecondExtractRelativeHumidity
        {
            get;
            set;
        }

        public int AirFlowType
        {
            get;
            set;
        }

        public float MaximumPressureDrop
        {
            get;
            set;
        }

        public int MinimumTypeRequiredEfficiency
        {
            get;
            set;
        }

        public float MinimumRequiredEfficiency
        {
            get;
            set;

        }

        /// <summary>
        /// Starts at 0, which sends Calculate into the non-1 layout unless it is set explicitly.
        /// </summary>
        public int HexType
        {
            get;
            set;

        }

        public int CalculationType
        {
            get;
            set;

        }

        public int NumberOfParallelUnits
        {
            get;
            set;

        }

        public float AtmosphericPressure
        {
            get;
            set;

        }

        #endregion
        #region Variables per HexType

        public int Series
        {
            get;
            set;

        }

        public int TemperatureRange
        {
            get;
            set;

        }

        public int PlateMaterial
        {
            get;
            set;

        }

        public float HeatExchangerHeight
        {
            get;
            set;

        }

        public float HeatExchangerWidth
        {
            get;
            set;

        }

        public int FinSpacing
        {
            get;
            set;

        }

        public int SealingType
        {
            get;
            set;

        }

        public int OptionAZ
        {
            get;
            set;

        }

        public int OptionAR
        {
            get;
            set;

        }

        public int OptionAE
        {
            get;
            set;

        }

        public int OptionAF
        {
            get;
            set;
        }

        public int OptionCD
        {
            get;
            set;

        }

        public int OptionNS
        {
            get;
            set;

        }

        public int OptionTV
        {
            get;
            set;

        }

        public int OptionXS
        {
            get;
            set;
        }

        public int ByPassType
        {
            get;
            set;

        }

        public float ByPassWidth
        {
            get;
            set;

        }

        public int ByPassSide
        {
            get;
            set;

        }

        public int ShaftPosition
        {
            get;
            set;
        }

        public int ShaftLength
        {
            get;
            set;

        }

        public int ShaftShape
        {
            get;
            set;

        }

        public int ShaftShapeDimension
        {
            get;
            set;

        }

        public int DamperMaterial
        {
            get;
            set;

        }

        public int Diameter
        {
            get;
            set;

        }

        public int RotaryMaterial
        {
            get;
            set;

        }

        public int HeightMax
        {
            get;
            set;

        }

        public int WidthMax
        {
            get;
            set;

        }

        public int HeightMin
        {
            get;
            set;

        }

        public int WidthMin
        {
            get;
            set;

        }

        public int WellHeight
        {
            get;
            set;

        }

        public int CasingType
        {
            get;
            set;

        }

        public int SpecialDimensionCasing
        {
            get;
            set;

        }

        public int LateralCovers
        {
            get;
            set;

        }

        public int CasingMaterial
        {
            get;
            set;

        }

        public int PurgingSector
        {
            get;
            set;

        }

        public int Drive
        {
            get;
            set;

        }

        public int OptionMC_RC
        {
            get;
            set;

        }

        public int RevolutionPerMinute
        {
            get;
            set;

        }

        public int Configuration
        {
            get;
            set;

        }

        public int HeightFixed
        {
            get;
            set;

        }

        public int WidthFixed
        {
            get;
            set;

        }

        public int DriveBelt
        {
            get;
            set;

        }

        public int RotorInSector
        {
            get;
            set;

        }

        public float PressureDifference
        {
            get;
            set;

        }

        #endregion
        #region Implementation of IRecuBoxWrapperCalculationData.Output variables

        /// <summary>
        /// Keeps its earlier value until Calculate runs. Afterwards it holds whatever CalcRecuInc
        /// returned, including values outside 1..500.
        /// </summary>
        public int ErrorCode
        {
            get;
            set;

        }

        /// <summary>
        /// Output properties are overwritten only by the Calculate branches that reach them.
        /// Anything a branch skips keeps the value from earlier use of the same instance.
        /// </summary>
        public float SupplyOutletAirTemperature
        {
            get;
            set;

        }

        public float SupplyOutletAirRelativeHumidity
        {
            get;
            set;
        }

        public float SupplyAirVelocity
        {
            get;
            set;

        }

        public float SupplyAirPressureDrop
        {
            get;
            set;

        }

        public float SupplyAirPressureDropInStandardConditions
        {
            get;
            set;
        }

        public float CondensationOnSupplySide
        {
            get;
            set;

        }

        public float FrostedSurfaceOnSupplySide
        {
            get;
            set;

        }

        public float ExhaustOutletAirTemperature
        {
            get;
            set;
        }

        public float ExhaustOutletAirRelativeHumidity
        {
            get;
            set;

        }

        public float ExhaustAirVelocity
        {
            get;
            set;

        }

        public float ExhaustAirPressureDrop
        {
            get;
            set;
        }

        public float ExhaustExhaustAirPressureDropInStandardConditions
        {
            get;
            set;

        }

        public float CondensationOnExhaustSide
        {
            get;
            set;
        }

        public float FrostedSurfaceOnExhaustSide
        {
            get;
            set;

        }

        public float HRScapacity
        {
            get;
            set;

        }

        public float Effectiveness
        {
            get;
            set;
        }

        public float TemperatureRatio
        {
            get;
            set;

        }

        public float DryEffectiveness
        {
            get;
            set;

        }

        public float DryTemperatureRatio
        {
            get;
            set;
        }

        public float EnergyEfficiency
        {
            get;
            set;

        }

        public int ClassOfHeatRecovery
        {
            get;
            set;

        }

        public float MaxDifferentialPressure
        {
            get;
            set;
        }

        public float DryEffectivenessBalanced
        {
            get;
            set;

        }

        public float ErP_ThermalEfficiency
        {
            get;
            set;

        }

        public float FrostStartingTemperature
        {
            get;
            set;
        }

        public double BypassFlowrateToAvoidFrosting
        {
            get;
            set;

        }

        public double MixOutletTemperatureWithTheBypassFlowrateToAvoidFrosting
        {
            get;
            set;}
        public float TotalPrice
        {
            get;
            set;

        }

        public float OverallExternalLength
        {
            get;
            set;
        }

        public float ExternalHeight
        {
            get;
            set;

        }

        public float ByPassLength
        {
            get;
            set;

        }

        public double ByPassVelocity
        {
            get;
            set;
        }

        public float Weight
        {
            get;
            set;

        }

        public float SecondSupplyOutletAirTemperature
        {
            get;
            set;

        }

        public float SecondSupplyOutletAirRelativeHumidity
        {
            get;
            set;
        }

        public float SecondSupplyAirVelocity
        {
            get;
            set;

        }

        public float SecondSupplyAirPressureDrop
        {
            get;
            set;

        }

        public float SecondSupplyAirPressureDropInStandardConditions
        {
            get;
            set;
        }

        public float SecondCondensationOnSupplySide
        {
            get;
            set;
        }

        public float SecondExhaustOutletAirTemperature
        {
            get;
            set;

        }

        public float SecondExhaustOutletAirRelativeHumidity
        {
            get;
            set;
        }

        public float SecondExhaustAirVelocity
        {
            get;
            set;

        }

        public float SecondExhaustAirPressureDrop
        {
            get;
            set;

        }

        public float SecondExhaustExhaustAirPressureDropInStandardConditions
        {
            get;
            set;

        }

        public float SecondCondensationOnExhaustSide
        {
            get;
            set;

        }

        public float SecondHRScapacity
        {
            get;
            set;

        }

        public float SecondEffectiveness
        {
            get;
            set;

        }

        public float SecondTemperatureRatio
        {
            get;
            set;

        }

        public float SecondDryEffectiveness
        {
            get;
            set;

        }

        public float SecondDryTemperatureRatio
        {
            get;
            set;

        }

        public float TotalHRScapacity
        {
            get;
            set;

        }

        public float SensibleCapacity
        {
            get;
            set;

        }


        public float HumidityRatio
        {
            get;
            set;

        }

        public float TemperatureEffectiveness
        {
            get;
            set;

        }

        public float HumidityEffectiveness
        {
            get;
            set;

        }

        public float HumidityTransfer
        {
            get;
            set;

        }

        public float ExcessOfWater
        {
            get;
            set;

        }

        public int RiskOfFrost
        {
            get;
            set;

        }

        public float EATR
        {
            get;
            set;

        }

        public float OACF
        {
            get;
            set;

        }

        public float EATRwithoutPurging
        {
            get;
            set;

        }

        public float EATRwithPurging
        {
            get;
            set;

        }
        public float OACFwithoutPurging250Pa
        {
            get;
            set;

        }

        public float OACFwithPurging250Pa
        {
            get;
            set;

        }

        public float OACFwithoutPurging500Pa
        {
            get;
            set;

        }

        public float OACFwithoutPurging750Pa
        {
            get;
            set;

        }

        public float ExternalWidth
        {
            get;
            set;

        }

        public float ExternalDepth
        {
            get;
            set;

        }

        public float TemperatureEfficiency
        {
            get;
            set;

        }

        public int DiameterOut
        {
            get;
            set;

        }

        public int CodeOfWellheight
        {
            get;
            set;

        }

        public float TemperatureEfficiencyBalanced
        {
            get;
            set;

        }

        public float HumidityEfficencyBalanced
        {
            get;
            set;

        }

        public float DrivePower
        {
            get;
            set;

        }

        public float DriveCurrent
        {
            get;
            set;

        }

        public float DriveVoltage
        {
            get;
            set;

        }

        public float DrivePhaseNumber
        {
            get;
            set;

        }

        public float SecondTotalHRScapacity
        {
            get;
            set;

        }

        public float SecondSensibleCapacity
        {
            get;
            set;

        }

        public float SecondHumidityRatio
        {
            get;
            set;

        }

        public float SecondTemperatureEfficiency
        {
            get;
            set;

        }

        public float SecondHumidityEfficency
        {
            get;
            set;

        }

        public float SecondTemperatureEfficiencyBalanced
        {
            get;
            set;

        }

        public float SecondHumidityEfficencyBalanced
        {
            get;
            set;

        }

        public float SecondHumidityTransfer
        {
            get;
            set;

        }

        public float SecondExcessOfWater
        {
            get;
            set;

        }

        public float SecondRiskOfFrost
        {
            get;
            set;

        }

        public float SecondThermalErpEfficiency
        {
            get;
            set;

        }

        /// <summary>
        /// Defaults to null. On a fresh instance it stays null after a call whose code falls
        /// outside 1..500.
        /// </summary>
        public string CommercialCode
        {
            get;
            set;

        }

        #endregion
     }
}

namespace RecuBox.WrapperClasses.Modules
{
    /// <summary>
    /// Holds no fields; every call builds its own CalcBox and arrays, so one instance can serve
    /// repeated Calculate calls.
    /// </summary>
    [Guid("22AF77A8-F620-4FC6-A20F-71C62D5962B2")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class RecuBoxCalculationModule : RecuBox.WrapperClasses.Interfaces.IRecuBoxWrapperCalculationModule
    {
        #region Implementation of IRecuBoxWrapperCalculationModule

        /// <summary>
        /// Works in four phases: allocate and default the positional arrays, copy inputs into them
        /// according to HexType, call CalcRecuInc once, then copy back a single result row. The
        /// return value serves both as status and as a 1-based row number. For a return of 3, row 2
        /// of each output table is read.
        /// </summary>
        public void Calculate(RecuBox.WrapperClasses.Interfaces.IRecuBoxWrapperCalculationData data)
        {
            // Holds a value only until the call below assigns the real one; it is not read before
            // that.
            int ErrorCode = -1;
            // Created anew on each call; the module keeps no reference to it afterwards.
            CalcBox objCalcBox = new CalcBox();

            // Each size is the top index plus one: 11 string slots (0-10), 91 input doubles
            // (0-90), 501 by 101 output doubles and 501 by 11 output strings, matching the
            // inclusive loop limits below.
            string[] strPswClie = new string[11];
            double[] dblInputDati = new double[91];
            double[,] dblOutput = new double[501, 101];
            string[,] strOutputCodCom = new string[501, 11];

            // A new string array starts with nulls, so unused slots get "0" here. Slots 1 and 2
            // keep that "0" when AdressParameter is zero.
            for (int i = 0; i <= 10; i++)
            {
                strPswClie[i] = "0";
            }

            // A new double array already holds zeros, so this loop and the next nested one leave
            // the values as they are. Slots skipped by the mapping below, such as 20, therefore
            // reach the calculator as 0.
            for (int i = 0; i <= 90; i++)
            {
                dblInputDati[i] = 0;
            }

            // Each row has columns 0-100; no column above 93 is read back below.
            for (int i = 0; i <= 500; i++)
            {
                for (int j = 0; j <= 100; j++)
                {
                    dblOutput[i, j] = 0;
                }
            }

            // Replaces the initial nulls with empty strings, so CommercialCode reads "" rather
            // than null from a row the calculator leaves untouched.
            for (int i = 0; i <= 500; i++)
            {
                for (int j = 0; j <= 10; j++)
                {
                    strOutputCodCom[i, j] = "";
                }
            }

            #region Assiging input
            // Slot 0 carries HexType as a double, so the calculator receives the same selector
            // that picks the branch below.
            dblInputDati[0] = data.HexType;
            dblInputDati[1] = data.SupplyAirFlow;
            dblInputDati[2] = data.SupplyTemperature;
            dblInputDati[3] = data.SupplyRelativeHumidity;
            dblInputDati[4] = data.SecondSupplyAirFlow;
            dblInputDati[5] = data.SecondSupplyTemperature;
            dblInputDati[6] = data.SecondSupplyRelativeHumidity;
            dblInputDati[7] = data.ExtractAirFlow;
            dblInputDati[8] = data.ExtractTemperature;
            dblInputDati[9] = data.ExtractRelativeHumidity;
            dblInputDati[10] = data.SecondExtractAirFlow;
            dblInputDati[11] = data.SecondExtractTemperature;
            dblInputDati[12] = data.SecondExtractRelativeHumidity;
            // Integer codes become whole-valued doubles, and float inputs widen to double exactly.
            dblInputDati[13] = data.AirFlowType;
            dblInputDati[14] = data.MaximumPressureDrop;
            dblInputDati[15] = data.MinimumTypeRequiredEfficiency;
            dblInputDati[16] = data.MinimumRequiredEfficiency;
            dblInputDati[17] = data.CalculationType;
            dblInputDati[18] = data.NumberOfParallelUnits;
            dblInputDati[19] = data.AtmosphericPressure;

            // Only a HexType equal to 1 takes this layout; any other value, including 0 and
            // negatives, takes the else branch. Both branches reuse slots 21-49 with different
            // meanings, so a slot number alone does not identify a field.
            if (data.HexType == 1)
            {
                dblInputDati[21] = data.Series;
                dblInputDati[22] = data.TemperatureRange;
                dblInputDati[23] = data.PlateMaterial;
                dblInputDati[24] = data.HeatExchangerHeight;
                dblInputDati[25] = data.HeatExchangerWidth;
                dblInputDati[26] = data.FinSpacing;
                // Slot 28 is skipped here and stays 0; the other layout puts WellHeight there.
                dblInputDati[27] = data.SealingType;
                dblInputDati[29] = data.OptionAZ;
                dblInputDati[30] = data.OptionAR;
                dblInputDati[31] = data.OptionAE;
                dblInputDati[32] = data.OptionAF;
                dblInputDati[33] = data.OptionCD;
                // Slots 34 and 36 are skipped in this layout and stay 0.
                dblInputDati[35] = data.OptionNS;
                dblInputDati[37] = data.OptionTV;
                dblInputDati[38] = data.OptionXS;
                dblInputDati[39] = data.ByPassType;
                dblInputDati[40] = data.ByPassWidth;
                dblInputDati[41] = data.ByPassSide;
                dblInputDati[42] = data.ShaftPosition;
                dblInputDati[43] = data.ShaftLength;
                dblInputDati[44] = data.ShaftShape;
                dblInputDati[45] = data.ShaftShapeDimension;
                dblInputDati[46] = data.DamperMaterial;
                // Slots 48 and 49 are fixed to 1 for this layout instead of coming from the data
                // object; slots 47 and 50 stay 0.
                dblInputDati[48] = 1;
                dblInputDati[49] = 1;
                // PressureDifference lands in slot 51 here, two positions beyond the slot 49 used
                // in the other layout.
                dblInputDati[51] = data.PressureDifference;
            }
            else
            {
                // Slot 22 stays 0 in this layout, because TemperatureRange is not copied.
                dblInputDati[21] = data.Diameter;
                dblInputDati[23] = data.RotaryMaterial;
                // These dimension limits are int properties, unlike the float HeatExchangerHeight
                // and HeatExchangerWidth that share slots 24 and 25 in the other layout.
                dblInputDati[24] = data.HeightMax;
                dblInputDati[25] = data.WidthMax;
                dblInputDati[26] = data.HeightMin;
                dblInputDati[27] = data.WidthMin;
                dblInputDati[28] = data.WellHeight;
                dblInputDati[29] = data.CasingType;
                dblInputDati[30] = data.SpecialDimensionCasing;
                dblInputDati[31] = data.LateralCovers;
                dblInputDati[32] = data.CasingMaterial;
                dblInputDati[33] = data.PurgingSector;
                dblInputDati[34] = data.Drive;
                dblInputDati[35] = data.OptionMC_RC;
                dblInputDati[36] = data.RevolutionPerMinute;
                dblInputDati[37] = data.Configuration;
                // Slot 38 is fixed to 1 here, between Configuration in 37 and HeightFixed in 39.
                dblInputDati[38] = 1;
                dblInputDati[39] = data.HeightFixed;
                dblInputDati[40] = data.WidthFixed;
                dblInputDati[41] = data.DriveBelt;
                dblInputDati[42] = data.RotorInSector;
                // Slots 43-48 stay 0. PressureDifference goes to 49, a slot the other layout fixes
                // to 1.
                dblInputDati[49] = data.PressureDifference;
            }

            // The password is copied on every call, whatever its content.
            strPswClie[0] = data.Password;

            // Example: AdressParameter 0 gives {Password, "0", "0", "0", ...}, while
            // AdressParameter 5 gives {Password, "1", path, "0", ...}. Slots 3-10 are never set
            // from the data object.
            if (data.AdressParameter != 0)
            {
                strPswClie[1] = "1";
                strPswClie[2] = data.CustomerPathForCliedataAndDatabase;
            }
            #endregion

            // The output arrays are passed by ref, so the reads below use whatever arrays these
            // variables hold after the call. The return value is both the status and a 1-based row
            // number into those arrays.
            ErrorCode = objCalcBox.CalcRecuInc(strPswClie, dblInputDati, ref dblOutput, ref strOutputCodCom);
            #region Assigning Output

            // Written before the range check, so a caller can inspect the code even when no
            // results follow.
            data.ErrorCode = ErrorCode;
            // Codes 1-500 select rows 0-499. Any other code, such as 0 or -1, writes nothing
            // further and leaves earlier outputs untouched. Row 500 of the 501 is never read. Both
            // operands are bool, so & gives the same result as && here.
            if (ErrorCode >= 1 & ErrorCode <= 500)
            {
                // Columns 1-5 hold the same supply-side values in both layouts, and column 0 is
                // never read. Each double narrows to float.
                data.SupplyOutletAirTemperature = (float)dblOutput[ErrorCode - 1, 1];
                data.SupplyOutletAirRelativeHumidity = (float)dblOutput[ErrorCode - 1, 2];
                data.SupplyAirVelocity = (float)dblOutput[ErrorCode - 1, 3];
                data.SupplyAirPressureDrop = (float)dblOutput[ErrorCode - 1, 4];
                data.SupplyAirPressureDropInStandardConditions = (float)dblOutput[ErrorCode - 1, 5];

                // Columns 6 and 7 are read only when HexType is 1; otherwise these two properties
                // keep their earlier values.
                if (data.HexType == 1)
                {
                    data.CondensationOnSupplySide = (float)dblOutput[ErrorCode - 1, 6];
                    data.FrostedSurfaceOnSupplySide = (float)dblOutput[ErrorCode - 1, 7];
                }

                // Columns 8-12 mirror columns 1-5 for the exhaust side, in both layouts.
                data.ExhaustOutletAirTemperature = (float)dblOutput[ErrorCode - 1, 8];
                data.ExhaustOutletAirRelativeHumidity = (float)dblOutput[ErrorCode - 1, 9];
                data.ExhaustAirVelocity = (float)dblOutput[ErrorCode - 1, 10];
                data.ExhaustAirPressureDrop = (float)dblOutput[ErrorCode - 1, 11];
                data.ExhaustExhaustAirPressureDropInStandardConditions = (float)dblOutput[ErrorCode - 1, 12];

                // From column 15 onward the columns mean different things per layout, so shared
                // properties read different columns. ClassOfHeatRecovery uses 21 or 39, TotalPrice
                // 28 or 34, Weight 43 or 35, ExternalHeight 32 or 31, EATR 59 or 55, and OACF 60
                // or 56. TemperatureRatio alone comes from column 17 in both.
                if (data.HexType == 1)
                {
                    data.CondensationOnExhaustSide = (float)dblOutput[ErrorCode - 1, 13];
                    data.FrostedSurfaceOnExhaustSide = (float)dblOutput[ErrorCode - 1, 14];
                    data.HRScapacity = (float)dblOutput[ErrorCode - 1, 15];
                    data.Effectiveness = (float)dblOutput[ErrorCode - 1, 16];
                    data.TemperatureRatio = (float)dblOutput[ErrorCode - 1, 17];
                    data.DryEffectiveness = (float)dblOutput[ErrorCode - 1, 18];
                    data.DryTemperatureRatio = (float)dblOutput[ErrorCode - 1, 19];
                    data.EnergyEfficiency = (float)dblOutput[ErrorCode - 1, 20];
                    // The int cast truncates toward zero, so 2.9 yields class 2 and -0.4 yields 0.
                    data.ClassOfHeatRecovery = (int)dblOutput[ErrorCode - 1, 21];
                    data.MaxDifferentialPressure = (float)dblOutput[ErrorCode - 1, 22];
                    data.DryEffectivenessBalanced = (float)dblOutput[ErrorCode - 1, 23];
                    data.ErP_ThermalEfficiency = (float)dblOutput[ErrorCode - 1, 24];
                    data.FrostStartingTemperature = (float)dblOutput[ErrorCode - 1, 25];
                    // Double properties take the value without narrowing, so columns 26, 27 and 35
                    // keep full precision.
                    data.BypassFlowrateToAvoidFrosting = dblOutput[ErrorCode - 1, 26];
                    data.MixOutletTemperatureWithTheBypassFlowrateToAvoidFrosting = dblOutput[ErrorCode - 1, 27];
                    data.TotalPrice = (float)dblOutput[ErrorCode - 1, 28];
                    // Columns 29, 30, 33 and 36-42 are skipped in this layout.
                    data.OverallExternalLength = (float)dblOutput[ErrorCode - 1, 31];
                    data.ExternalHeight = (float)dblOutput[ErrorCode - 1, 32];
                    data.ByPassLength = (float)dblOutput[ErrorCode - 1, 34];
                    data.ByPassVelocity = dblOutput[ErrorCode - 1, 35];
                    data.Weight = (float)dblOutput[ErrorCode - 1, 43];
                    data.EATR = (float)dblOutput[ErrorCode - 1, 59];
                    data.OACF = (float)dblOutput[ErrorCode - 1, 60];
                }
                else
                {
                    // In the non-1 layout, columns 15-25 and 27-40 are read in order, skipping 26,
                    // followed by 44-49 and 55-56.
                    data.TotalHRScapacity = (float)dblOutput[ErrorCode - 1, 15];
                    data.SensibleCapacity = (float)dblOutput[ErrorCode - 1, 16];
                    data.TemperatureRatio = (float)dblOutput[ErrorCode - 1, 17];
                    data.HumidityRatio = (float)dblOutput[ErrorCode - 1, 18];
                    data.TemperatureEffectiveness = (float)dblOutput[ErrorCode - 1, 19];
                    data.HumidityEffectiveness = (float)dblOutput[ErrorCode - 1, 20];
                    data.HumidityTransfer = (float)dblOutput[ErrorCode - 1, 21];
                    data.ExcessOfWater = (float)dblOutput[ErrorCode - 1, 22];
                    // Truncated to int, so a column value of 0.99 reads as 0.
                    data.RiskOfFrost = (int)dblOutput[ErrorCode - 1, 23];
                    data.EATRwithoutPurging = (float)dblOutput[ErrorCode - 1, 24];
                    data.EATRwithPurging = (float)dblOutput[ErrorCode - 1, 25];
                    data.OACFwithoutPurging250Pa = (float)dblOutput[ErrorCode - 1, 27];
                    data.OACFwithPurging250Pa = (float)dblOutput[ErrorCode - 1, 28];
                    data.OACFwithoutPurging500Pa = (float)dblOutput[ErrorCode - 1, 29];
                    data.OACFwithoutPurging750Pa = (float)dblOutput[ErrorCode - 1, 30];
                    data.ExternalHeight = (float)dblOutput[ErrorCode - 1, 31];
                    data.ExternalWidth = (float)dblOutput[ErrorCode - 1, 32];
                    data.ExternalDepth = (float)dblOutput[ErrorCode - 1, 33];
                    data.TotalPrice = (float)dblOutput[ErrorCode - 1, 34];
                    data.Weight = (float)dblOutput[ErrorCode - 1, 35];
                    data.TemperatureEfficiency = (float)dblOutput[ErrorCode - 1, 36];
                    // DiameterOut and CodeOfWellheight are truncated to int the same way.
                    data.DiameterOut = (int)dblOutput[ErrorCode - 1, 37];
                    data.CodeOfWellheight = (int)dblOutput[ErrorCode - 1, 38];
                    data.ClassOfHeatRecovery = (int)dblOutput[ErrorCode - 1, 39];
                    data.EnergyEfficiency = (float)dblOutput[ErrorCode - 1, 40];
                    data.TemperatureEfficiencyBalanced = (float)dblOutput[ErrorCode - 1, 44];
                    data.HumidityEfficencyBalanced = (float)dblOutput[ErrorCode - 1, 45];
                    data.DrivePower = (float)dblOutput[ErrorCode - 1, 46];
                    data.DriveCurrent = (float)dblOutput[ErrorCode - 1, 47];
                    data.DriveVoltage = (float)dblOutput[ErrorCode - 1, 48];
                    // Two assignments share this line: DrivePhaseNumber from column 49, then EATR
                    // from column 55.
                    data.DrivePhaseNumber = (float)dblOutput[ErrorCode - 1, 49];                    data.EATR = (float)dblOutput[ErrorCode - 1, 55];
                    data.OACF = (float)dblOutput[ErrorCode - 1, 56];                }
                // Second-side columns 70-74 and 76-80 are read in both layouts. They mirror
                // columns 1-5 and 8-12, offset by 69 and 68 respectively.
                data.SecondSupplyOutletAirTemperature = (float)dblOutput[ErrorCode - 1, 70];
                data.SecondSupplyOutletAirRelativeHumidity = (float)dblOutput[ErrorCode - 1, 71];
                data.SecondSupplyAirVelocity = (float)dblOutput[ErrorCode - 1, 72];
                data.SecondSupplyAirPressureDrop = (float)dblOutput[ErrorCode - 1, 73];
                data.SecondSupplyAirPressureDropInStandardConditions = (float)dblOutput[ErrorCode - 1, 74];
                // Column 75 is read only when HexType is 1, paralleling column 6. No second
                // frosted-surface value is read.
                if (data.HexType == 1)
                {
                    data.SecondCondensationOnSupplySide = (float)dblOutput[ErrorCode - 1, 75];
                }
                data.SecondExhaustOutletAirTemperature = (float)dblOutput[ErrorCode - 1, 76];
                data.SecondExhaustOutletAirRelativeHumidity = (float)dblOutput[ErrorCode - 1, 77];
                data.SecondExhaustAirVelocity = (float)dblOutput[ErrorCode - 1, 78];
                data.SecondExhaustAirPressureDrop = (float)dblOutput[ErrorCode - 1, 79];
                data.SecondExhaustExhaustAirPressureDropInStandardConditions = (float)dblOutput[ErrorCode - 1, 80];
                if (data.HexType == 1)
                {
                    data.SecondCondensationOnExhaustSide = (float)dblOutput[ErrorCode - 1, 81];
                    // This layout reads columns 81-86 and 88 and skips 87. SecondTemperatureRatio
                    // comes from 83 and SecondEffectiveness from 84, whereas the first side reads
                    // Effectiveness from 16 and TemperatureRatio from 17.
                    data.SecondHRScapacity = (float)dblOutput[ErrorCode - 1, 82];
                    data.SecondTemperatureRatio = (float)dblOutput[ErrorCode - 1, 83];
                    data.SecondEffectiveness = (float)dblOutput[ErrorCode - 1, 84];
                    data.SecondDryEffectiveness = (float)dblOutput[ErrorCode - 1, 85];
                    data.SecondDryTemperatureRatio = (float)dblOutput[ErrorCode - 1, 86];
                    data.SecondTemperatureEfficiencyBalanced = (float)dblOutput[ErrorCode - 1, 88];
                }
                else
                {
                    // Columns 82-93 are read contiguously; SecondTemperatureRatio comes from 84
                    // here, against 83 in the other layout.
                    data.SecondTotalHRScapacity = (float)dblOutput[ErrorCode - 1, 82];
                    data.SecondSensibleCapacity = (float)dblOutput[ErrorCode - 1, 83];
                    data.SecondTemperatureRatio = (float)dblOutput[ErrorCode - 1, 84];
                    data.SecondHumidityRatio = (float)dblOutput[ErrorCode - 1, 85];
                    data.SecondTemperatureEfficiency = (float)dblOutput[ErrorCode - 1, 86];
                    data.SecondHumidityEfficency = (float)dblOutput[ErrorCode - 1, 87];
                    data.SecondTemperatureEfficiencyBalanced = (float)dblOutput[ErrorCode - 1, 88];
                    data.SecondHumidityEfficencyBalanced = (float)dblOutput[ErrorCode - 1, 89];
                    data.SecondHumidityTransfer = (float)dblOutput[ErrorCode - 1, 90];
                    data.SecondExcessOfWater = (float)dblOutput[ErrorCode - 1, 91];
                    // Cast to int and then stored in a float property, so a column value of 1.7
                    // becomes 1.0.
                    data.SecondRiskOfFrost = (int)dblOutput[ErrorCode - 1, 92];
                    data.SecondThermalErpEfficiency = (float)dblOutput[ErrorCode - 1, 93];
                }
                // Read last and only inside the range check. Columns 1-10 of the string table are
                // ignored, and the "" default set earlier applies if this row was left untouched.
                data.CommercialCode = strOutputCodCom[ErrorCode - 1, 0];
            }

            #endregion
        }


        #endregion
    }
}
