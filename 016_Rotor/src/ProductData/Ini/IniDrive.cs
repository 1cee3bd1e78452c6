using System;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One drive of the [DRIVE] table: electrical data, the rotor diameter windows (normal and
    /// Sorbotherm), an optional type prefix it is reserved for, weights and price.
    /// </summary>
    public class IniDrive : IniTableRow
    {
        public const string IniTableName = "[DRIVE]";

        public static ITableRowInformation TableRowInformation;

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        /// <summary>
        /// The table ends at [INST], so [INST] must come after [DRIVE] in the file.
        /// FirstDataRowIndex is counted from just after the [DRIVE] header, so it must change
        /// whenever the header line's length changes.
        /// </summary>
        static IniDrive()
        {
            // NAME VOLT POWER PH DMIN DMAX SDMIN SDMAX SPEC CTRLW MOTW BELTW PRICE; SPEC is "*"
            // for a drive without special treatment, else the type-name prefix it serves.
            TableRowInformation = new DefaultTableRowInformation()
            {
                TableName = IniTableName,
                TableNameAfter = IniInst.IniTableName,
                RowRegex = new Regex(@"([a-zA-Z][a-zA-Z0-9_]*)\s+(\d{3})\s+(\d{4})\s+(\d)\s+(\d{4})\s+(\d{4})\s+(\d{4})\s+(\d{4})\s+(\*|[a-zA-Z_]+)\s+(\d{3}\.\d)\s+(\d{3}\.\d)\s+(\d\.\d{2})\s+(\d{5}\.\d{2})"),
                HasFixedLength = false,
                FirstDataRowIndex = 69
            };
        }

        public string Name { get; private set; }
        public string Voltage { get; private set; }
        public string Power { get; private set; }
        public string AlternatingCurrentPhases { get; private set; }
        public string MinRotorDiameter { get; private set; }
        public string MaxRotorDiameter { get; private set; }
        public string MinRotorDiameterSorbotherm { get; private set; }
        public string MaxRotorDiameterSorbotherm { get; private set; }
        public string SpecialTreatmentForType { get; private set; }
        /// <summary>
        /// SPEC can never be empty, because the pattern needs "*" or letters. Any value other than
        /// "*" counts as special.
        /// </summary>
        public bool IsSpecialTreatment => SpecialTreatmentForType != "*";
        public string ControlUnitWeight { get; private set; }
        public string MotorWeight { get; private set; }
        public string BeltWeight { get; private set; }
        public string Price { get; private set; }

        public override void ExtractFromString(string s)
        {
            // The match is not anchored, so the first fitting run inside s is taken and any text
            // around it is ignored.
            Match m = TableRowInformation.RowRegex.Match(s);
            if (!m.Success)
            {
                throw new ArgumentException("String '" + s + "' does not match the pattern for a " + IniTableName);
            }

            Name = m.Groups[1].Value;
            Voltage = VBNetValueToString(m.Groups[2].Value);
            Power = VBNetValueToString(m.Groups[3].Value);
            // The phase count is kept exactly as read, a single digit with no conversion.
            AlternatingCurrentPhases = m.Groups[4].Value;
            MinRotorDiameter = VBNetValueToString(m.Groups[5].Value);
            MaxRotorDiameter = VBNetValueToString(m.Groups[6].Value);
            MinRotorDiameterSorbotherm = VBNetValueToString(m.Groups[7].Value);
            MaxRotorDiameterSorbotherm = VBNetValueToString(m.Groups[8].Value);
            // This is kept raw so that the "*" test in IsSpecialTreatment sees the file's text.
            SpecialTreatmentForType = m.Groups[9].Value;
            ControlUnitWeight = VBNetValueToString(m.Groups[10].Value);
            MotorWeight = VBNetValueToString(m.Groups[11].Value);
            BeltWeight = VBNetValueToString(m.Groups[12].Value);
            Price = VBNetValueToString(m.Groups[13].Value);
        }

        public override string ToString()
        {
            // The weights are not part of this text.
            return $"NAME: {Name}; {Voltage}V; {Power}W; {AlternatingCurrentPhases}~; D: {MinRotorDiameter}-{MaxRotorDiameter}; SD: {MinRotorDiameterSorbotherm}-{MaxRotorDiameterSorbotherm}; SPEC: {SpecialTreatmentForType}; PRICE: {Price}";
        }
    }
}
