/*
 * Plain data holder for one row of mixed text, integer and floating-point fields, with public get
 * and set and no validation or derived values.
 */
namespace PrineRix.MediaPadEvaporative
{
    /// <summary>
    /// Every member is an auto-property, so a new instance starts with null strings, zero numbers
    /// and false for WithDropletSeparator until a caller assigns them.
    /// </summary>
    internal class NormalizationDataRow
    {
        internal string Id { get; set; }
        internal string Model { get; set; }
        internal string PadMediaType { get; set; }
        internal string PadMedia { get; set; }
        internal int PadThickness { get; set; }
        internal double Afo { get; set; }
        internal double WeightDry { get; set; }
        internal double WeightWet { get; set; }
        internal double Width { get; set; }
        internal double Height { get; set; }
        internal double Length { get; set; }
        internal double RealWidth { get; set; }
        internal double RealHeight { get; set; }
        internal double RealLength { get; set; }
        internal double TotalWaterFlow { get; set; }
        internal string DropletModel { get; set; }
        internal bool WithDropletSeparator { get; set; }
        internal int N300 { get; set; }
        internal int N400 { get; set; }
        internal int N500 { get; set; }
        internal int N600 { get; set; }
        internal double Irrigation300 { get; set; }
        internal double Irrigation400 { get; set; }
        internal double Irrigation500 { get; set; }
        internal double Irrigation600 { get; set; }
        internal double TotalIrrigation { get; set; }
        internal int NumberOfCassettes { get; set; }
        internal double PumpConsumption { get; set; }
        internal string PumpConnection { get; set; }
        internal double PriceList { get; set; }
    }
}
