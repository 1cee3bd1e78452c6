/*
 * Picks a drive configuration and reports its catalogue data and prices from a few settings: drive
 * type, motor voltage, motor frequency, rotor diameter and rotor type code. Callers set these
 * through the properties and setters, then read results through the string properties, getWeight,
 * getPrice or getBNPPrice. Each of those reads calls getDriveunit, which rebuilds a DU record from
 * scratch, so there is no cache to invalidate and any setting change shows up on the next read.
 * Prices come from a list reached through modBlackbox.pCurrentList, which getPrice and getBNPPrice
 * reopen only when the requested file name differs from the one it holds. The static GetDriveType
 * turns a short key into drive, voltage and frequency values that a caller then applies.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace Torvotor.Blackbox
{
/// <summary>
/// Holds only the five input settings. Every output is derived on demand, so no property setter has
/// to keep derived fields in step.
/// </summary>
public class Driveunit
{
    /// <summary>
    /// The numeric values matter if they are stored or cast: driveNone to driveMiniMax are 0 to 3,
    /// then the list jumps to 5 and 6. Any value cast from 4 or above 6 matches no case in
    /// getDriveunit and gives the blank record.
    /// </summary>
    public enum Drives
    {
        driveNone,
        driveConstT,
        driveMicroMax,
        driveMiniMax,
        /// <summary>
        /// The explicit 5 leaves 4 unused, so driveEMXE becomes 6.
        /// </summary>
        driveEMXS = 5,
        driveEMXE,
    }

    /// <summary>
    /// Motor voltage is read only on the driveConstT path of getDriveunit. The variable-speed drive
    /// types ignore it.
    /// </summary>
    public enum Voltage
    {
        vNone,
        v1x230,
        v3x230,
        v3x400,
    }

    /// <summary>
    /// Like Voltage, the frequency only affects driveConstT results. vNone and fNone select no
    /// catalogue entry there.
    /// </summary>
    public enum Freq
    {
        fNone,
        f50,
        f60,
    }

    /// <summary>
    /// These five fields are the whole input state. getDriveunit reads them fresh on every call.
    /// </summary>
    private Drives udtDrivetype;
    private Voltage udtMotorVoltage;
    private Freq udtMotorFreq;
    /// <summary>
    /// The diameter is compared against inclusive upper bounds in getDriveunit and passed directly
    /// to the price list in getBNPPrice. It is not range-checked, so zero or a negative value falls
    /// into the smallest band.
    /// </summary>
    private int iDiameter;
    /// <summary>
    /// Compared case-sensitively against four fixed codes in isSpecialRotor. Any other value,
    /// including the empty default, selects the wider standard diameter bands.
    /// </summary>
    private string sRotorTyp;

    /// <summary>
    /// Starts with everything unset, so every string property returns "", getWeight returns 0.0 and
    /// getPrice returns 0.0 until Drivetype is set.
    /// </summary>
    public Driveunit()
    {
        udtDrivetype = Drives.driveNone;
        udtMotorVoltage = Voltage.vNone;
        udtMotorFreq = Freq.fNone;
        iDiameter = 0;
        sRotorTyp = "";
    }

    /// <summary>
    /// This and the following read-only string properties each run the full getDriveunit lookup and
    /// return one field. Reading several of them repeats the lookup each time, but the results stay
    /// consistent as long as no setting changes in between.
    /// </summary>
    public string DriveName
    {
        get
        {
            return getDriveunit().DriveName;
        }
    }

    public string DrivePower
    {
        get
        {
            return getDriveunit().DrivePower;
        }
    }

    public string DriveVoltage
    {
        get
        {
            return getDriveunit().DriveVoltage;
        }
    }

    public string DriveFrequency
    {
        get
        {
            return getDriveunit().DriveFrequency;
        }
    }

    public string DriveCurrent
    {
        get
        {
            return getDriveunit().DriveCurrent;
        }
    }

    public string ControlUnit
    {
        get
        {
            return getDriveunit().ControlUnit;
        }
    }

    public string ControlVoltage
    {
        get
        {
            return getDriveunit().ControlVoltage;
        }
    }

    public string ControlFrequency
    {
        get
        {
            return getDriveunit().ControlFrequency;
        }
    }

    /// <summary>
    /// A plain stored value with no validation. It takes effect on the next output read, because
    /// nothing derived is stored.
    /// </summary>
    public int Diameter
    {
        get
        {
            return iDiameter;
        }

        set
        {
            iDiameter = value;
        }
    }

    /// <summary>
    /// Null is accepted here. In VB string comparison a null compares equal to "", so it behaves
    /// like the empty default and does not match a special rotor code.
    /// </summary>
    public string RotorType
    {
        get
        {
            return sRotorTyp;
        }

        set
        {
            sRotorTyp = value;
        }
    }

    /// <summary>
    /// Selects which table getDriveunit uses. It also decides whether getPrice and getBNPPrice
    /// short-circuit to 0.0, which they do for driveNone.
    /// </summary>
    public Drives Drivetype
    {
        get
        {
            return udtDrivetype;
        }

        set
        {
            udtDrivetype = value;
        }
    }

    /// <summary>
    /// Only the driveConstT lookup reads this value. For the other drive types the voltage is fixed
    /// by the table entry chosen by size.
    /// </summary>
    public void SetMotorVoltage(Voltage MotorVoltage)
    {
        udtMotorVoltage = MotorVoltage;
    }

    /// <summary>
    /// Internal read access for code outside this class. No public getter exists for this value.
    /// </summary>
    internal Voltage GetMotorVoltage()
    {
        return udtMotorVoltage;
    }

    /// <summary>
    /// Only consulted for driveConstT. For that type an f60 setting yields a result only when the
    /// voltage is v3x400.
    /// </summary>
    public void SetMotorFreq(Freq MotorFreq)
    {
        udtMotorFreq = MotorFreq;
    }

    internal Freq GetMotorFreq()
    {
        return udtMotorFreq;
    }

    /// <summary>
    /// Returns the Vikt value of the selected entry. It is 0.0 for driveNone and for any setting
    /// combination that no table entry covers.
    /// </summary>
    public double getWeight()
    {
        return getDriveunit().Vikt;
    }


    // INTERNAL ---------------------------------------------------------------


    private struct DU
    {
        /// <summary>
        /// Fields left unset by the chosen table branch keep the "" or 0.0 given at the start of
        /// getDriveunit. For example, DriveFrequency stays "" for all variable-speed types, and the
        /// control-unit fields stay "" for driveConstT.
        /// </summary>
        public string DriveName;
        public string DrivePower;
        public string DriveVoltage;
        public string DriveFrequency;
        public string DriveCurrent;
        public string ControlUnit;
        public string ControlVoltage;
        public string ControlFrequency;
        /// <summary>
        /// The lookup key passed to the price list by getPrice. It is not exposed through any
        /// property.
        /// </summary>
        public string PriceName;
        /// <summary>
        /// The weight returned by getWeight.
        /// </summary>
        public double Vikt;
    }

    /// <summary>
    /// An exact, case-sensitive match against four fixed codes. A true result switches the
    /// variable-speed drives to a separate set of diameter band limits, which are narrower for
    /// MicroMax/MiniMax.
    /// </summary>
    private bool isSpecialRotor()
    {
        // Passing false as the third argument means binary (case-sensitive) comparison. A code
        // that differs only in letter case counts as standard.
        return Operators.CompareString(sRotorTyp, "HM1", false) == 0
            || Operators.CompareString(sRotorTyp, "HM3", false) == 0
            || Operators.CompareString(sRotorTyp, "SH1", false) == 0
            || Operators.CompareString(sRotorTyp, "SH3", false) == 0;
    }

    /// <summary>
    /// Works in two passes. First it maps the diameter to a size class 1 to 5 for the
    /// variable-speed types, or -1 for the others. Then it fills the record from a table chosen by
    /// drive type, using the size class or, for driveConstT, the diameter, voltage and frequency
    /// directly. Combinations with no table entry return the blank record rather than failing.
    /// </summary>
    private DU getDriveunit()
    {
        // Each string is set to "" so that callers never receive null, even when no later branch
        // assigns that field.
        DU DriveSize = default(DU);
        DriveSize.DriveName = "";
        DriveSize.DrivePower = "";
        DriveSize.DriveVoltage = "";
        DriveSize.DriveFrequency = "";
        DriveSize.DriveCurrent = "";
        DriveSize.ControlUnit = "";
        DriveSize.ControlVoltage = "";
        DriveSize.ControlFrequency = "";
        DriveSize.PriceName = "";
        DriveSize.Vikt = 0.0;

        // Assigned on every path of the first switch (1 to 5 or -1), so the second switch can read
        // it. Only the variable-speed branches actually use it.
        short iSize;
        // Maps the diameter to a size class using inclusive upper bounds. The bands depend on the
        // drive family and on isSpecialRotor.
        switch (udtDrivetype)
        {
            case Drives.driveMicroMax:
            case Drives.driveMiniMax:
                // Special rotors move to the next size class at smaller diameters. For example, a
                // diameter of 2000 is size 4 here but size 3 on the standard path, because 2000
                // exceeds 1699 but not 2399.
                if (isSpecialRotor())
                {
                    // Bands are up to 1000 for size 1, then 1199, 1699 and 2649, with anything
                    // larger as size 5. An exact bound stays in the lower class, so 1199 is size 2
                    // and 1200 is size 3.
                    int diameter = iDiameter;
                    if (diameter <= 1000)
                        iSize = 1;
                    else if (diameter <= 1199)
                        iSize = 2;
                    else if (diameter <= 1699)
                        iSize = 3;
                    else if (diameter <= 2649)
                        iSize = 4;
                    else
                        iSize = 5;
                }
                else
                {
                    // Standard rotor bands are up to 1000, then 1499, 2399 and 3549, with anything
                    // above as size 5. For example, 1500 falls in size 3.
                    int diameter2 = iDiameter;
                    if (diameter2 <= 1000)
                        iSize = 1;
                    else if (diameter2 <= 1499)
                        iSize = 2;
                    else if (diameter2 <= 2399)
                        iSize = 3;
                    else if (diameter2 <= 3549)
                        iSize = 4;
                    else
                        iSize = 5;
                }
                break;

            case Drives.driveEMXS:
            case Drives.driveEMXE:
                if (isSpecialRotor())
                {
                    // For EMX types with special rotors the bounds are 649, 1200, 2000 and 3000.
                    // For example, 1400 is size 3, while on the standard path below it is size 2
                    // because it does not exceed 1530.
                    int diameter3 = iDiameter;
                    if (diameter3 <= 649)
                        iSize = 1;
                    else if (diameter3 <= 1200)
                        iSize = 2;
                    else if (diameter3 <= 2000)
                        iSize = 3;
                    else if (diameter3 <= 3000)
                        iSize = 4;
                    else
                        iSize = 5;
                }
                else
                {
                    // The standard EMX bands share the 649 limit for size 1 with the special
                    // bands, then use 1530, 2530 and 3530.
                    int diameter5 = iDiameter;
                    if (diameter5 <= 649)
                        iSize = 1;
                    else if (diameter5 <= 1530)
                        iSize = 2;
                    else if (diameter5 <= 2530)
                        iSize = 3;
                    else if (diameter5 <= 3530)
                        iSize = 4;
                    else
                        iSize = 5;
                }
                break;

            // driveConstT, driveNone and any unlisted value get -1. The driveConstT table works
            // from the diameter itself, so it does not need a size class.
            default:
                iSize = -1;
                break;
        }

        // Fills the record from the table for the drive type. A drive value with no case here
        // leaves every field blank.
        switch (udtDrivetype)
        {
            // The five diameter bands here use the same limits as the special-rotor
            // MicroMax/MiniMax bands (1000, 1199, 1699, 2649). The rotor type plays no part for
            // this drive type.
            case Drives.driveConstT:
                int diameter4 = iDiameter;
                // Within each band the entry is chosen by frequency, then voltage. For f50 each of
                // the three real voltages has an entry, while for f60 only v3x400 does. fNone,
                // vNone or f60 with another voltage leaves the record blank.
                if (diameter4 <= 1000)
                {
                    switch (udtMotorFreq)
                    {
                        case Freq.f50:
                            switch (udtMotorVoltage)
                            {
                                case Voltage.v1x230:
                                    // The smallest band is split once more for the single-phase 50
                                    // Hz case. A diameter of 599 or less gets the lighter entry,
                                    // and 600 to 1000 the heavier one.
                                    if (iDiameter <= 599)
                                    {
                                        DriveSize.DriveName = "SPG25-1K";
                                        DriveSize.PriceName = "SPG25";
                                        DriveSize.DrivePower = "0.025 kW";
                                        DriveSize.DriveVoltage = "1 x 220-240V";
                                        DriveSize.DriveFrequency = "50 Hz";
                                        DriveSize.DriveCurrent = "0.25A";
                                        DriveSize.Vikt = 2.1;
                                    }
                                    else
                                    {
                                        DriveSize.DriveName = "SPG40-1K";
                                        DriveSize.PriceName = "SPG40-1";
                                        DriveSize.DrivePower = "0.04 kW";
                                        DriveSize.DriveVoltage = "1 x 220-240V";
                                        DriveSize.DriveFrequency = "50 Hz";
                                        DriveSize.DriveCurrent = "0.37A";
                                        DriveSize.Vikt = 3.3;
                                    }
                                    break;

                                case Voltage.v3x230:
                                    DriveSize.DriveName = "SPG40-3V";
                                    DriveSize.PriceName = "SPG40";
                                    DriveSize.DrivePower = "0.04 kW";
                                    DriveSize.DriveVoltage = "3 x 220V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "0.39A";
                                    DriveSize.Vikt = 3.4;
                                    break;

                                case Voltage.v3x400:
                                    DriveSize.DriveName = "SPG40-3K";
                                    DriveSize.PriceName = "SPG40";
                                    DriveSize.DrivePower = "0.04 kW";
                                    DriveSize.DriveVoltage = "3 x 380-440V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "0.21A";
                                    DriveSize.Vikt = 3.4;
                                    break;
                            }

                            break;

                        // Other voltages at 60 Hz fall through without any assignment, so the
                        // caller sees empty strings and a weight of 0.0.
                        case Freq.f60:
                            if (udtMotorVoltage == Voltage.v3x400)
                            {
                                DriveSize.DriveName = "SPG40-3K";
                                DriveSize.PriceName = "SPG40";
                                DriveSize.DrivePower = "0.04 kW";
                                DriveSize.DriveVoltage = "3 x 380-440V";
                                DriveSize.DriveFrequency = "60 Hz";
                                DriveSize.DriveCurrent = "0.19A";
                                DriveSize.Vikt = 3.4;
                            }

                            break;
                    }
                }
                else if (diameter4 <= 1199)
                {
                    // The remaining driveConstT bands follow the same shape: three 50 Hz voltage
                    // entries and one 60 Hz entry for v3x400 only.
                    switch (udtMotorFreq)
                    {
                        case Freq.f50:
                            switch (udtMotorVoltage)
                            {
                                case Voltage.v1x230:
                                    DriveSize.DriveName = "N56-1";
                                    DriveSize.PriceName = "N56-1";
                                    DriveSize.DrivePower = "0.09 kW";
                                    DriveSize.DriveVoltage = "1 x 230-240V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "0.9A";
                                    DriveSize.Vikt = 4.6;
                                    break;

                                case Voltage.v3x230:
                                    DriveSize.DriveName = "N56-3";
                                    DriveSize.PriceName = "N56-3";
                                    DriveSize.DrivePower = "0.09 kW";
                                    DriveSize.DriveVoltage = "3 x 230-240V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "0.8A";
                                    DriveSize.Vikt = 4.5;
                                    break;

                                case Voltage.v3x400:
                                    DriveSize.DriveName = "N56-3";
                                    DriveSize.PriceName = "N56-3";
                                    DriveSize.DrivePower = "0.09 kW";
                                    DriveSize.DriveVoltage = "3 x 400-415V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "0.42A";
                                    DriveSize.Vikt = 4.5;
                                    break;
                            }

                            break;

                        case Freq.f60:
                            if (udtMotorVoltage == Voltage.v3x400)
                            {
                                DriveSize.DriveName = "N56-3-60";
                                DriveSize.PriceName = "N56-3-60";
                                DriveSize.DrivePower = "0.09 kW";
                                DriveSize.DriveVoltage = "3 x 400V";
                                DriveSize.DriveFrequency = "60 Hz";
                                DriveSize.DriveCurrent = "0.4A";
                                DriveSize.Vikt = 4.5;
                            }

                            break;
                    }
                }
                else if (diameter4 <= 1699)
                {
                    switch (udtMotorFreq)
                    {
                        case Freq.f50:
                            switch (udtMotorVoltage)
                            {
                                case Voltage.v1x230:
                                    DriveSize.DriveName = "N63-1";
                                    DriveSize.PriceName = "N63-1";
                                    DriveSize.DrivePower = "0.18 kW";
                                    DriveSize.DriveVoltage = "1 x 230V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "1.6A";
                                    DriveSize.Vikt = 6.1;
                                    break;

                                case Voltage.v3x230:
                                    DriveSize.DriveName = "N63-3";
                                    DriveSize.PriceName = "N63-3";
                                    DriveSize.DrivePower = "0.18 kW";
                                    DriveSize.DriveVoltage = "3 x 230-240V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "1.3A";
                                    DriveSize.Vikt = 6.1;
                                    break;

                                case Voltage.v3x400:
                                    DriveSize.DriveName = "N63-3";
                                    DriveSize.PriceName = "N63-3";
                                    DriveSize.DrivePower = "0.18 kW";
                                    DriveSize.DriveVoltage = "3 x 400-415V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "0.73A";
                                    DriveSize.Vikt = 6.1;
                                    break;
                            }

                            break;

                        case Freq.f60:
                            if (udtMotorVoltage == Voltage.v3x400)
                            {
                                DriveSize.DriveName = "N63-3-60";
                                DriveSize.PriceName = "N63-3-60";
                                DriveSize.DrivePower = "0.18 kW";
                                DriveSize.DriveVoltage = "3 x 400V";
                                DriveSize.DriveFrequency = "60 Hz";
                                DriveSize.DriveCurrent = "0.7A";
                                DriveSize.Vikt = 6.1;
                            }

                            break;
                    }
                }
                else if (diameter4 <= 2649)
                {
                    switch (udtMotorFreq)
                    {
                        case Freq.f50:
                            switch (udtMotorVoltage)
                            {
                                case Voltage.v1x230:
                                    DriveSize.DriveName = "N71-1";
                                    DriveSize.PriceName = "N71-1";
                                    DriveSize.DrivePower = "0.37 kW";
                                    DriveSize.DriveVoltage = "1 x 230V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "3.2A";
                                    DriveSize.Vikt = 10.2;
                                    break;

                                case Voltage.v3x230:
                                    DriveSize.DriveName = "N71-3";
                                    DriveSize.PriceName = "N71-3";
                                    DriveSize.DrivePower = "0.37 kW";
                                    DriveSize.DriveVoltage = "3 x 230-240V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "1.8A";
                                    DriveSize.Vikt = 10.2;
                                    break;

                                case Voltage.v3x400:
                                    DriveSize.DriveName = "N71-3";
                                    DriveSize.PriceName = "N71-3";
                                    DriveSize.DrivePower = "0.37 kW";
                                    DriveSize.DriveVoltage = "3 x 400-415V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "1.1A";
                                    DriveSize.Vikt = 10.2;
                                    break;
                            }

                            break;

                        case Freq.f60:
                            if (udtMotorVoltage == Voltage.v3x400)
                            {
                                DriveSize.DriveName = "N71-3-60";
                                DriveSize.PriceName = "N71-3-60";
                                DriveSize.DrivePower = "0.37 kW";
                                DriveSize.DriveVoltage = "3 x 400V";
                                DriveSize.DriveFrequency = "60 Hz";
                                DriveSize.DriveCurrent = "1.0A";
                                DriveSize.Vikt = 10.2;
                            }

                            break;
                    }
                }
                else
                {
                    switch (udtMotorFreq)
                    {
                        case Freq.f50:
                            switch (udtMotorVoltage)
                            {
                                case Voltage.v1x230:
                                    DriveSize.DriveName = "N80-1";
                                    DriveSize.PriceName = "N80-1";
                                    DriveSize.DrivePower = "0.75 kW";
                                    DriveSize.DriveVoltage = "1 x 230V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "5.6A";
                                    DriveSize.Vikt = 15.7;
                                    break;

                                case Voltage.v3x230:
                                    DriveSize.DriveName = "N80-3";
                                    DriveSize.PriceName = "N80-3";
                                    DriveSize.DrivePower = "0.75 kW";
                                    DriveSize.DriveVoltage = "3 x 230-240V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "3.6A";
                                    DriveSize.Vikt = 15.7;
                                    break;

                                case Voltage.v3x400:
                                    DriveSize.DriveName = "N80-3";
                                    DriveSize.PriceName = "N80-3";
                                    DriveSize.DrivePower = "0.75 kW";
                                    DriveSize.DriveVoltage = "3 x 400-415V";
                                    DriveSize.DriveFrequency = "50 Hz";
                                    DriveSize.DriveCurrent = "2.1A";
                                    DriveSize.Vikt = 15.7;
                                    break;
                            }

                            break;

                        case Freq.f60:
                            if (udtMotorVoltage == Voltage.v3x400)
                            {
                                DriveSize.DriveName = "N80-3-60";
                                DriveSize.PriceName = "N80-3-60";
                                DriveSize.DrivePower = "0.75 kW";
                                DriveSize.DriveVoltage = "3 x 400V";
                                DriveSize.DriveFrequency = "60 Hz";
                                DriveSize.DriveCurrent = "2.0A";
                                DriveSize.Vikt = 15.7;
                            }

                            break;
                    }
                }

                break;

            // Each size class from 1 to 5 has an entry. The size is always in that range here,
            // because the first switch gave these drive types a value from 1 to 5.
            case Drives.driveMicroMax:
                switch (iSize)
                {
                    case 1:
                        DriveSize.DriveName = "SPG40-3V";
                        DriveSize.PriceName = "SPG40MM";
                        DriveSize.DrivePower = "0.04 kW";
                        DriveSize.DriveVoltage = "3x220 V";
                        DriveSize.DriveCurrent = "0.39A";
                        DriveSize.ControlUnit = "MicroMax 180";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 4.3;
                        break;

                    case 2:
                        DriveSize.DriveName = "N56-3";
                        DriveSize.PriceName = "N56-3 MM";
                        DriveSize.DrivePower = "0.09 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "0.8A";
                        DriveSize.ControlUnit = "MicroMax 180";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 5.4;
                        break;

                    case 3:
                        DriveSize.DriveName = "N63-3";
                        DriveSize.PriceName = "N63-3 MM";
                        DriveSize.DrivePower = "0.18 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "1.3A";
                        DriveSize.ControlUnit = "MicroMax 180";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 6.3;
                        break;

                    case 4:
                        DriveSize.DriveName = "N71-3";
                        DriveSize.PriceName = "N71-3 MM";
                        DriveSize.DrivePower = "0.37 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "1.8A";
                        DriveSize.ControlUnit = "MicroMax 370";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 9.8;
                        break;

                    case 5:
                        DriveSize.DriveName = "N80-3";
                        DriveSize.PriceName = "N80-3 MM";
                        DriveSize.DrivePower = "0.75 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "3.6A";
                        DriveSize.ControlUnit = "MicroMax 750";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 15.5;
                        break;
                }

                break;

            // Only sizes 1 to 4 have entries. For size 5, meaning a diameter above 3549 on a
            // standard rotor or above 2649 on a special rotor, no field is assigned and the record
            // stays blank.
            case Drives.driveMiniMax:
                switch (iSize)
                {
                    case 1:
                        DriveSize.DriveName = "SPG40-3V";
                        DriveSize.PriceName = "SPG40M";
                        DriveSize.DrivePower = "0.04 kW";
                        DriveSize.DriveVoltage = "3x220 V";
                        DriveSize.DriveCurrent = "0.39A";
                        DriveSize.ControlUnit = "MiniMax";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 4.8;
                        break;

                    case 2:
                        DriveSize.DriveName = "N56-3";
                        DriveSize.PriceName = "N56-3 M";
                        DriveSize.DrivePower = "0.09 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "0.8A";
                        DriveSize.ControlUnit = "MiniMax";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 5.9;
                        break;

                    case 3:
                        DriveSize.DriveName = "N63-3";
                        DriveSize.PriceName = "N63-3 M";
                        DriveSize.DrivePower = "0.18 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "1.3A";
                        DriveSize.ControlUnit = "MiniMax";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 6.8;
                        break;

                    case 4:
                        DriveSize.DriveName = "N71-3";
                        DriveSize.PriceName = "N71-3 M";
                        DriveSize.DrivePower = "0.37 kW";
                        DriveSize.DriveVoltage = "3x230 V";
                        DriveSize.DriveCurrent = "1.8A";
                        DriveSize.ControlUnit = "MiniMax";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 10.0;
                        break;
                }

                break;

            // Size 5 is handled by the default branch, so every diameter yields an entry for this
            // type.
            case Drives.driveEMXS:
                switch (iSize)
                {
                    case 1:
                        DriveSize.DriveName = "SPG25-1V";
                        DriveSize.PriceName = "P10";
                        DriveSize.DrivePower = "0.025 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "0.26A";
                        DriveSize.ControlUnit = "Emotron P10";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 2.7;
                        break;

                    case 2:
                        DriveSize.DriveName = "EMX R15";
                        DriveSize.PriceName = "EMX R15S";
                        DriveSize.DrivePower = "0.04 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "0.70A";
                        DriveSize.ControlUnit = "Emotron EMX R15-S";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 6.7;
                        break;

                    case 3:
                        DriveSize.DriveName = "EMX R25";
                        DriveSize.PriceName = "EMX R25S";
                        DriveSize.DrivePower = "0.1 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "1.30A";
                        DriveSize.ControlUnit = "Emotron EMX R25-S";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 9.7;
                        break;

                    case 4:
                        DriveSize.DriveName = "EMX R35";
                        DriveSize.PriceName = "EMX R35S";
                        DriveSize.DrivePower = "0.16 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "1.70A";
                        DriveSize.ControlUnit = "Emotron EMX R35-S";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 12.7;
                        break;

                    // Reached for size 5, meaning a diameter above 3530 on a standard rotor or
                    // above 3000 on a special rotor.
                    default:
                        DriveSize.DriveName = "EMX D";
                        DriveSize.PriceName = "EMX D";
                        DriveSize.DrivePower = "0.75 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "5.0A";
                        DriveSize.ControlUnit = "Emotron EMX D";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 22.0;
                        break;
                }

                break;

            // Same sizes, bands, power data and weights as driveEMXS. Only the price names and
            // control unit names differ, so prices can differ between the two types.
            case Drives.driveEMXE:
                switch (iSize)
                {
                    case 1:
                        DriveSize.DriveName = "SPG25-1V";
                        DriveSize.PriceName = "P10";
                        DriveSize.DrivePower = "0.025 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "0.26A";
                        DriveSize.ControlUnit = "Emotron P10";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 2.7;
                        break;

                    case 2:
                        DriveSize.DriveName = "EMX R15";
                        DriveSize.PriceName = "EMX R15E";
                        DriveSize.DrivePower = "0.04 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "0.70A";
                        DriveSize.ControlUnit = "Emotron EMX R15-E";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 6.7;
                        break;

                    case 3:
                        DriveSize.DriveName = "EMX R25";
                        DriveSize.PriceName = "EMX R25E";
                        DriveSize.DrivePower = "0.1 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "1.30A";
                        DriveSize.ControlUnit = "Emotron EMX R25-E";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 9.7;
                        break;

                    case 4:
                        DriveSize.DriveName = "EMX R35";
                        DriveSize.PriceName = "EMX R35E";
                        DriveSize.DrivePower = "0.16 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "1.70A";
                        DriveSize.ControlUnit = "Emotron EMX R35-E";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 12.7;
                        break;

                    default:
                        DriveSize.DriveName = "EMX D";
                        DriveSize.PriceName = "EMX D";
                        DriveSize.DrivePower = "0.75 kW";
                        DriveSize.DriveVoltage = "1x230 V";
                        DriveSize.DriveCurrent = "5.0A";
                        DriveSize.ControlUnit = "Emotron EMX D";
                        DriveSize.ControlVoltage = "1x230 V";
                        DriveSize.ControlFrequency = "50/60 Hz";
                        DriveSize.Vikt = 22.0;
                        break;
                }

                break;

            // Assigns the same blank values the record was given at the start, so driveNone
            // returns exactly the initial state.
            case Drives.driveNone:
                DriveSize.DriveName = "";
                DriveSize.DrivePower = "";
                DriveSize.DriveVoltage = "";
                DriveSize.DriveFrequency = "";
                DriveSize.DriveCurrent = "";
                DriveSize.ControlUnit = "";
                DriveSize.ControlVoltage = "";
                DriveSize.ControlFrequency = "";
                DriveSize.PriceName = "";
                DriveSize.Vikt = 0.0;
                break;
        }

        // DU is a struct, so the caller receives its own copy of the record.
        return DriveSize;
    }

    /// <summary>
    /// Returns 0.0 for driveNone without touching the price list. Otherwise it looks up the
    /// selected entry's PriceName in the shared list. If the list must switch files and openFile
    /// returns false, the method returns 999999.0 instead of a price.
    /// </summary>
    public double getPrice(string FileName)
    {
        double getPriceRet;

        // This early result also avoids opening any file, so a driveNone unit never changes which
        // file the shared list holds.
        if (udtDrivetype == Drives.driveNone)
        {
            getPriceRet = 0.0;
        }
        else
        {
            // If no table entry matched the settings, this is "" and is still passed to
            // getMotorPrice.
            string sPriceName = getDriveunit().PriceName;
            // open new file?
            if (Operators.CompareString(modBlackbox.pCurrentList.FileName, FileName, false) != 0)
            {
                // The list is reopened only when its current FileName differs case-sensitively
                // from the argument. Alternating file names between calls therefore reopens a file
                // each time.
                if (!modBlackbox.pCurrentList.openFile(FileName, true))
                {
                    return 999999.0;
                }
            }

            // The price depends on whatever file the shared list holds at this moment, which other
            // code using modBlackbox.pCurrentList can also change.
            getPriceRet = modBlackbox.pCurrentList.getMotorPrice(sPriceName);
        }

        return getPriceRet;
    }

    /// <summary>
    /// Follows the same driveNone short-circuit and file-switch steps as getPrice, including the
    /// 999999.0 result. It prices by diameter alone and never calls getDriveunit, so drive type,
    /// voltage and rotor code beyond driveNone do not affect the result.
    /// </summary>
    public double getBNPPrice(string FileName)
    {
        double getBNPPriceRet;

        if (udtDrivetype == Drives.driveNone)
        {
            getBNPPriceRet = 0.0;
        }
        else
        {
            // open new file?
            if (Operators.CompareString(modBlackbox.pCurrentList.FileName, FileName, false) != 0)
            {
                if (!modBlackbox.pCurrentList.openFile(FileName, true))
                {
                    return 999999.0;
                }
            }

            // The raw diameter is passed through unbanded, so the price list's own rules decide
            // how it is matched.
            getBNPPriceRet = modBlackbox.pCurrentList.getBNPPrice(iDiameter);
        }

        return getBNPPriceRet;
    }

    /// <summary>
    /// Returns a short suffix naming the drive category of D, or of this instance when no argument
    /// is given.
    /// </summary>
    internal string typeString(Driveunit D = null)
    {
        // Lets the method describe another unit's type through this instance. A null argument
        // means the unit itself.
        if (D == null)
            D = this;
        string typeStringRet;
        // driveConstT gets one suffix, the four variable-speed types share another, and driveNone
        // or any unlisted value gets "".
        switch (D.Drivetype)
        {
            case Drives.driveConstT:
                typeStringRet = " - K";
                break;

            case Drives.driveMicroMax:
            case Drives.driveMiniMax:
            case Drives.driveEMXS:
            case Drives.driveEMXE:
                typeStringRet = " - V";
                break;

            default:
                typeStringRet = "";
                break;
        }

        return typeStringRet;
    }

    /// <summary>
    /// Decodes a drive key into the three ref outputs. It does not touch any instance, so the
    /// caller must then set Drivetype and call SetMotorVoltage and SetMotorFreq itself. Because the
    /// parameters are ref, the caller's variables must already be assigned.
    /// </summary>
    internal static void GetDriveType(string DriveKey, ref Drives Drive, ref Voltage Voltage, ref Freq Freq)
    {
        // The match is exact and case-sensitive. A null key matches no case label, not even "", so
        // it reaches the default branch and throws.
        switch (DriveKey)
        {
            // Every variable-speed key sets v1x230 and fNone. getDriveunit ignores both for these
            // drive types, so these values do not change those results.
            case "V1":
                Drive = Drives.driveMicroMax;
                Voltage = Voltage.v1x230;
                Freq = Freq.fNone;
                break;

            case "V2":
                Drive = Drives.driveMiniMax;
                Voltage = Voltage.v1x230;
                Freq = Freq.fNone;
                break;

            case "V3":
                Drive = Drives.driveEMXS;
                Voltage = Voltage.v1x230;
                Freq = Freq.fNone;
                break;

            case "V4":
                Drive = Drives.driveEMXE;
                Voltage = Voltage.v1x230;
                Freq = Freq.fNone;
                break;

            // The constant-type keys carry their voltage and frequency. There is no K4 label, so
            // "K4" throws like any unknown key.
            case "K1":
                Drive = Drives.driveConstT;
                Voltage = Voltage.v1x230;
                Freq = Freq.f50;
                break;

            case "K2":
                Drive = Drives.driveConstT;
                Voltage = Voltage.v3x230;
                Freq = Freq.f50;
                break;

            case "K3":
                Drive = Drives.driveConstT;
                Voltage = Voltage.v3x400;
                Freq = Freq.f50;
                break;

            case "K5":
                Drive = Drives.driveConstT;
                Voltage = Voltage.v3x400;
                Freq = Freq.f60;
                break;

            // Only Drive is assigned here, so the caller's Voltage and Freq keep whatever values
            // they held before the call.
            case "":
            case "WO":
                Drive = Drives.driveNone;
                break;

            // The message appends the key as given, so a null key ends the message after "key ".
            default:
                throw new ArgumentException("Invalid drive type key " + DriveKey);
        }
    }
}
}
