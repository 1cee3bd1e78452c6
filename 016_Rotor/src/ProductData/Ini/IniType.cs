/*
 * Parses one whitespace-separated [TYPE] row of 33 fields into properties; most are kept as
 * normalised decimal strings and one is an int. A static constructor builds the shared layout.
 * ExtractFromString matches the row regex, then walks its capture groups with a running index in
 * the same order the regex defines them. One field is an alternation whose nested groups also get
 * numbers, so the walk jumps past them. IsSorbotherm derives its answer from the parsed Name
 * through the static name check.
 */
using System;
using System.Linq;
using Rotor.ProductData.Ini;

namespace Rotor.ProductData.Ini
{
  public class IniType : IniTableRow
  {
    #region Static Members

    public static ITableRowInformation TableRowInformation;

    /// <summary>
    /// Returns true if typeName is a valid sorbotherm type name.
    /// </summary>
    /// <param name="typeName"></param>
    /// <returns></returns>
    public static bool IsSorbothermType(string typeName)
    {
      // Exact, case-sensitive comparison against three names; null or any other spelling gives
      // false.
      return typeName == "S_12" || typeName == "S_18" || typeName == "S_20";
    }

    #endregion

    #region Public Constants

    public const string IniTableName = "[TYPE]";

    #endregion

    #region Public Properties

    public override ITableRowInformation GetTableRowInformation
    {
      get
      {
        return TableRowInformation;
      }
    }

    public string Name { get; private set; }

    public string DetailName { get; private set; }

    public string WheelType { get; private set; }

    public string WheelProfile { get; private set; }

    public int FactoryId { get; private set; }

    /// <summary>
    /// Recomputed on each read from Name, so it stays false until ExtractFromString has set a
    /// matching Name.
    /// </summary>
    public bool IsSorbotherm
    {
      get
      {
        return IsSorbothermType(Name);
      }
    }

    public string BladeHeight { get; private set; }

    public string BladeWidth { get; private set; }

    public string RotorDepth { get; private set; }

    public string FoilThickness { get; private set; }

    public string MaterialDensity { get; private set; }

    public string SpecificHeat { get; private set; }

    public string SorbentClassification { get; private set; }

    public string ActivePlating { get; private set; }

    public string Value { get; private set; }

    public string CorrectionFactorPressureDrop { get; private set; }

    public string CorrectionFactorCondensation { get; private set; }

    public string CorrectionFactorRWZ { get; private set; }

    public string CorrectionFactorRFZ { get; private set; }

    public string CorrectionFactorMaxRotationHumidity { get; private set; }

    public string WaveLength { get; private set; }

    public string WaveHeight { get; private set; }

    public string RotationSpeed { get; private set; }

    public string DisplayedRotationSpeed { get; private set; }

    public string OACF_D1 { get; private set; }

    public string EATR_D1 { get; private set; }

    public string OACF_D2 { get; private set; }

    public string EATR_D2 { get; private set; }

    public string CorrectionFactorFaceAirVelocityDisable { get; private set; }

    public string CorrectionFactorRotorPrice { get; private set; }

    public string CorrectionFactorRotorWeight { get; private set; }

    public string CustomSummerTemperatureEfficiency { get; private set; }

    public string MinRotorDiameter { get; private set; }

    public string MaxRotorDiameter { get; private set; }

    #endregion

    #region Contructors

    static IniType()
    {
      // No RowLength is set because the \s+ separators accept any run of whitespace, so rows are
      // not fixed width. Groups 1-15 are simple fields. Group 16 accepts a 4-digit value or the
      // 1.23 and 12.3 decimal forms (the same pattern as Pattern4DigitDecimal), and its nested
      // groups take numbers 17-19. Groups 20-36 follow.
      TableRowInformation = new DefaultTableRowInformation()
      {
        TableName = IniTableName,
        TableNameAfter = "[FORM]",
        RowRegex = new System.Text.RegularExpressions.Regex(@"([a-zA-Z0-9_]{4})\s+([a-zA-Z0-9_]+)\s+([a-zA-Z0-9_]+)\s+(\d+_\d+)\s+(\d+)\s+(\d+\.\d+)\s+(\d+\.\d+)\s+(\d{4})\s+(\d+\.\d+)\s+(\d{4})\s+(\d\.\d{2})\s+(\d{4})\s+(\d{4})\s+(\d\.\d{2})\s+(\d\.\d{2})\s+((\d{4})|(\d{1}\.\d{2})|(\d{2}\.\d{1}))\s+(\d\.\d{2})\s+(\d\.\d{2})\s+(\d{4})\s+(\d{4})\s+(\d{4})\s+(\d{4})\s+(\d{4})\s+(\d\.\d{2})\s+(\d\.\d{2})\s+([01])\s+(\d\.\d{2})\s+(\d\.\d{2})\s+([01])\s+(\d\.\d{2})\s+(\d\.\d{2})\s+(\d{5})\s+(\d{5})"),
        HasFixedLength = false,
        FirstDataRowIndex = 213
      };
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public IniType()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///   Extracts the data from the INI table row (SYNTAX: ini-file.htm#[X100]).
    ///   Throws exceptions if the data does not conform to the defined syntax.
    ///   Missing data will cause other methods that rely on this data to throw exceptions.
    /// </summary>
    /// <param name="s"></param>
    public override void ExtractFromString(string s)
    {
      // Unanchored match: any matching stretch of s is accepted. A failed match throws before any
      // property is assigned, so values from an earlier row stay in place.
      System.Text.RegularExpressions.Match m =
          TableRowInformation.RowRegex.Match(s);

      if (!m.Success)
      {
        throw new ArgumentException("String '" + s + ";' does not match the pattern for a [TYPE]");
      }

      // Starts at 1 because group 0 is the whole match.
      int groupIndex = 1;

      Name = m.Groups[groupIndex].Value; groupIndex++;
      DetailName = m.Groups[groupIndex].Value; groupIndex++;
      WheelType = m.Groups[groupIndex].Value; groupIndex++;
      WheelProfile = m.Groups[groupIndex].Value; groupIndex++;
      // The regex guarantees digits only, but int.Parse throws OverflowException for a digit run
      // beyond int range.
      FactoryId = int.Parse(m.Groups[groupIndex].Value); groupIndex++;
      // From here each value is normalised, e.g. "0.80" becomes "0.8" and "0450" becomes "450".
      BladeHeight = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      BladeWidth = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      RotorDepth = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      FoilThickness = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      MaterialDensity = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      SpecificHeat = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      SorbentClassification = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      ActivePlating = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      Value = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      CorrectionFactorPressureDrop = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      // Group 16 takes any of its three forms; "12.3" stays "12.3" and "0050" becomes "50".
      CorrectionFactorCondensation = VBNetValueToString(m.Groups[groupIndex].Value); groupIndex++;
      groupIndex += 3; // Skip groups 17-19, the alternatives nested in group 16.
      CorrectionFactorRWZ = VBNetValueToString(m.Groups[groupIndex].Value); // 20
      // Unlike the lines above, these pre-increment before reading because the previous line did
      // not advance the index; RFZ reads group 21, and the last line reads group 36.
      CorrectionFactorRFZ = VBNetValueToString(m.Groups[++groupIndex].Value);
      CorrectionFactorMaxRotationHumidity = VBNetValueToString(m.Groups[++groupIndex].Value);
      WaveLength = VBNetValueToString(m.Groups[++groupIndex].Value);
      WaveHeight = VBNetValueToString(m.Groups[++groupIndex].Value);
      RotationSpeed = VBNetValueToString(m.Groups[++groupIndex].Value);
      DisplayedRotationSpeed = VBNetValueToString(m.Groups[++groupIndex].Value);
      // Assignment order follows the regex columns, not the property declarations. OACF_D1/EATR_D1
      // are groups 27-28, but OACF_D2/EATR_D2 come later at 33-34. Moving or removing one line
      // shifts every later field.
      OACF_D1 = VBNetValueToString(m.Groups[++groupIndex].Value);
      EATR_D1 = VBNetValueToString(m.Groups[++groupIndex].Value);
      // Group 29 is a single 0 or 1, which VBNetValueToString leaves as "0" or "1".
      CorrectionFactorFaceAirVelocityDisable = VBNetValueToString(m.Groups[++groupIndex].Value);
      CorrectionFactorRotorPrice = VBNetValueToString(m.Groups[++groupIndex].Value);
      CorrectionFactorRotorWeight = VBNetValueToString(m.Groups[++groupIndex].Value);
      // Group 32 is again a single 0 or 1.
      CustomSummerTemperatureEfficiency = VBNetValueToString(m.Groups[++groupIndex].Value);
      OACF_D2 = VBNetValueToString(m.Groups[++groupIndex].Value);
      EATR_D2 = VBNetValueToString(m.Groups[++groupIndex].Value);
      // Min and max diameters are the five-digit groups 35 and 36, so "00450" is stored as "450".
      MinRotorDiameter = VBNetValueToString(m.Groups[++groupIndex].Value);
      MaxRotorDiameter = VBNetValueToString(m.Groups[++groupIndex].Value);

    }

    /// <summary>
    /// Labels name each field by its column code in row order, with FactoryId formatted in through
    /// string.Format.
    /// </summary>
    public override string ToString()
    {
      return "NAME: " + Name +
      "; DetailName: " + DetailName +
      "; WheelType: " + WheelType +
      "; WheelProfile: " + WheelProfile +
      string.Format("; Factory: {0}; ", FactoryId) +
      "Height: " + BladeHeight +
      "; Width: " + BladeWidth +
      "; Depth: " + RotorDepth +
      "; FoilThickness: " + FoilThickness +
      "; DICH: " + MaterialDensity +
      "; WKAP: " + SpecificHeat +
      "; SORP: " + SorbentClassification +
      "; AKTV: " + ActivePlating +
      "; WERT: " + Value +
      "; Pkor: " + CorrectionFactorPressureDrop +
      "; Ckor: " + CorrectionFactorCondensation +
      "; Tkor: " + CorrectionFactorRWZ +
      "; Fkor: " + CorrectionFactorRFZ +
      "; Nkor: " + CorrectionFactorMaxRotationHumidity +
      "; WELA: " + WaveLength +
      "; WEHO: " + WaveHeight +
      "; ROTA: " + RotationSpeed +
      "; D_ROTA: " + DisplayedRotationSpeed +
      "; OACF_D1: " + OACF_D1 +
      "; EATR_D1: " + EATR_D1 +
      "; OACF_D2: " + OACF_D2 +
      "; EATR_D2: " + EATR_D2 +
      "; DFAV: " + CorrectionFactorFaceAirVelocityDisable +
      "; PROT: " + CorrectionFactorRotorPrice +
      "; GROT: " + CorrectionFactorRotorWeight +
      "CSEC: " + CustomSummerTemperatureEfficiency +
      "MinRotD: " + MinRotorDiameter +
      "MaxRotD: " + MaxRotorDiameter;
    }
    #endregion
  }
}
