// Stand-in for Calterex.Price.PriceInput of the maker's price library (see Price.cs): the members
// Calterex.Selection and its configurations set. Dimensions in mm.
using System;

namespace Calterex.Price
{
    [Serializable]
    public class PriceInput
    {
        public int CoilType { get; set; }
        public double Length { get; set; }
        public double TubeCount { get; set; }
        public double RowCount { get; set; }
        public double CircuitCount { get; set; }
        public double FinDistance { get; set; }
        public double FinThickness { get; set; }
        public int TubeMaterialID { get; set; }
        public double TubeThickness { get; set; }
        public int ManifoldMaterialID { get; set; }
        public double ManifoldDiameter { get; set; }
        public int ManifoldSetCount { get; set; }
        public int DistributorSetCount { get; set; }
        public double ManifoldConnectionPipeLength { get; set; }
        public double ManifoldOutConnectionPipeLength { get; set; }
        public int FrameMaterialID { get; set; }
        public int CoverInstalled { get; set; }
        public int CoverMaterialID { get; set; }
        public int OptionByPassCount { get; set; }
        public int OptionDrainPanInstalled { get; set; }
        public int OptionDrainPanMaterialID { get; set; }
        public double OptionDrainPanThickness { get; set; }
        public int OptionMiddleDrainPanInstalled { get; set; }
        public int OptionMiddleDrainPanMaterialID { get; set; }
        public double OptionMiddleDrainPanThickness { get; set; }
        public int OptionManifoldProtectionInstalled { get; set; }
        public int OptionManifoldProtectionMaterialID { get; set; }
        public double OptionManifoldProtectionThickness { get; set; }
        public double OptionManifoldProtectionHeight { get; set; }
        public double OptionManifoldProtectionWidth { get; set; }
        public int OptionCurveProtectionPlateInstalled { get; set; }
        public int OptionCurveProtectionPlateMaterialID { get; set; }
        public double OptionCurveProtectionPlateThickness { get; set; }
        public double OptionCurveProtectionPlateHeight { get; set; }
        public double OptionCurveProtectionPlateWidth { get; set; }
        public int OptionDrainPlugInstalled { get; set; }
        public int OptionAirVentsInstalled { get; set; }
        public int OptionDriftEliminatorInstalled { get; set; }
        public int OrderCount { get; set; }
        public int LanguageID { get; set; }
        public int ErrorShowDialog { get; set; }
        public int ErrorThrowException { get; set; }

        public PriceInput Copy()
        {
            return (PriceInput)MemberwiseClone();
        }
    }
}
