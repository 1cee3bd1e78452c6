using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Torvotor.Blackbox
{
    /// <summary>
    /// List prices read from a price file. After decoding, the file holds one row per line, fields
    /// separated by ";", decimals with a point; lines starting with ' are comments:
    /// <code>
    /// ROTOR;ST1-N-W-2-;1000;12500      key, largest diameter of the band, price
    /// CASING;CS--W-;1000;4200;850      key, largest diameter, price, price per m² of H x L
    /// ACCESSORY;IW;1200;450            key, diameter, price
    /// MOTOR;SPG40;1450                 price name of the drive, price
    /// BNP;1500;900                     largest diameter of the band, price
    /// </code>
    /// Every lookup gives modBlackbox.MissingPrice when nothing matches.
    /// </summary>
    internal class PriceList
    {
        private string sFileName;
        private List<PriceRotor> lRotor;
        private List<PriceCasing> lCasing;
        private List<PriceAccessory> lAccessory;
        private List<PriceMotor> lMotor;
        private List<PriceAccessory> lBNP;

        public PriceList()
        {
            sFileName = "";
            lRotor = new List<PriceRotor>();
            lCasing = new List<PriceCasing>();
            lAccessory = new List<PriceAccessory>();
            lMotor = new List<PriceMotor>();
            lBNP = new List<PriceAccessory>();
        }

        /// <summary>
        /// The file now held, or "" when none is.
        /// </summary>
        public string FileName
        {
            get { return sFileName; }
        }

        /// <summary>
        /// Reads the price file. With Decode the encoded forms are tried first (modDecode's second
        /// format, then the first) and a file that decodes in neither is read as plain text; without
        /// it the file is read as plain text. Returns false, holding no file, when the file cannot
        /// be read or holds no price row.
        /// </summary>
        public bool openFile(string FileName, bool Decode)
        {
            sFileName = "";
            lRotor.Clear();
            lCasing.Clear();
            lAccessory.Clear();
            lMotor.Clear();
            lBNP.Clear();

            string content = "-1";
            if (Decode)
            {
                content = modDecode.DecodeFromFile2(FileName);
                if (content == "-1")
                    content = modDecode.DecodeFromFile(FileName);
            }
            if (content == "-1")
            {
                try
                {
                    content = System.IO.File.ReadAllText(FileName);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            int rows = 0;
            foreach (string line in content.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
            {
                string row = Strings.Trim(line);
                if (row == "" || row.StartsWith("'"))
                    continue;
                string[] f = row.Split(';');
                for (int idx = 0; idx < f.Length; idx++)
                    f[idx] = Strings.Trim(f[idx]);
                switch (Strings.UCase(f[0]))
                {
                    case "ROTOR":
                        if (f.Length < 4)
                            continue;
                        lRotor.Add(new PriceRotor(f[1], (int)Math.Round(Conversion.Val(f[2])), Conversion.Val(f[3])));
                        break;
                    case "CASING":
                        if (f.Length < 4)
                            continue;
                        lCasing.Add(new PriceCasing(f[1], (int)Math.Round(Conversion.Val(f[2])), Conversion.Val(f[3]), (f.Length > 4) ? Conversion.Val(f[4]) : 0d));
                        break;
                    case "ACCESSORY":
                        if (f.Length < 4)
                            continue;
                        lAccessory.Add(new PriceAccessory(f[1], (int)Math.Round(Conversion.Val(f[2])), Conversion.Val(f[3])));
                        break;
                    case "MOTOR":
                        if (f.Length < 3)
                            continue;
                        lMotor.Add(new PriceMotor(f[1], Conversion.Val(f[2])));
                        break;
                    case "BNP":
                        if (f.Length < 3)
                            continue;
                        lBNP.Add(new PriceAccessory("BNP", (int)Math.Round(Conversion.Val(f[1])), Conversion.Val(f[2])));
                        break;
                    default:
                        continue;
                }
                rows++;
            }

            if (rows == 0)
                return false;

            // Bands are looked up in rising diameter order.
            lRotor.Sort((a, b) => a.Diameter.CompareTo(b.Diameter));
            lCasing.Sort((a, b) => a.Diameter.CompareTo(b.Diameter));
            lAccessory.Sort((a, b) => a.Diameter.CompareTo(b.Diameter));
            lBNP.Sort((a, b) => a.Diameter.CompareTo(b.Diameter));
            sFileName = FileName;
            return true;
        }

        /// <summary>
        /// Price of the rotor in the first band of the key whose diameter reaches the given one.
        /// </summary>
        public double getRotorPrice(string Key, int Diameter)
        {
            foreach (PriceRotor row in lRotor)
            {
                if (row.Key == Key && row.Diameter >= Diameter)
                    return row.Price;
            }
            return modBlackbox.MissingPrice;
        }

        /// <summary>
        /// Price of the casing band for the rotor diameter plus its price per m² of the casing face
        /// (Height x Length in mm).
        /// </summary>
        public double getCasingPrice(string Key, int Length, int Height, int Diameter)
        {
            foreach (PriceCasing row in lCasing)
            {
                if (row.Key == Key && row.Diameter >= Diameter)
                    return row.Price + row.PricePerM2 * (Length / 1000d) * (Height / 1000d);
            }
            return modBlackbox.MissingPrice;
        }

        /// <summary>
        /// Price of an accessory for the rotor diameter. Linear prices are interpolated between
        /// the two listed diameters around it (a diameter matching a row takes its price);
        /// others take the first band whose diameter reaches it.
        /// </summary>
        public double getAccessoryPrice(string Key, int RotorDiameter, bool Linear)
        {
            PriceAccessory lower = null;
            foreach (PriceAccessory row in lAccessory)
            {
                if (row.Key != Key)
                    continue;
                if (row.Diameter >= RotorDiameter)
                {
                    if (!Linear || row.Diameter == RotorDiameter)
                        return row.Price;
                    if (lower == null)
                        return modBlackbox.MissingPrice;
                    return lower.Price + (row.Price - lower.Price) * (RotorDiameter - lower.Diameter) / (double)(row.Diameter - lower.Diameter);
                }
                lower = row;
            }
            return modBlackbox.MissingPrice;
        }

        /// <summary>
        /// Price of a drive by its price name.
        /// </summary>
        public double getMotorPrice(string Name)
        {
            foreach (PriceMotor row in lMotor)
            {
                if (row.Name == Name)
                    return row.Price;
            }
            return modBlackbox.MissingPrice;
        }

        /// <summary>
        /// BNP price of the first band whose diameter reaches the given one.
        /// </summary>
        public double getBNPPrice(int Diameter)
        {
            foreach (PriceAccessory row in lBNP)
            {
                if (row.Diameter >= Diameter)
                    return row.Price;
            }
            return modBlackbox.MissingPrice;
        }
    }

    /// <summary>
    /// One ROTOR row of the price list.
    /// </summary>
    internal class PriceRotor
    {
        public string Key = "";
        public int Diameter;
        public double Price;

        public PriceRotor()
        {
        }

        public PriceRotor(string Key, int Diameter, double Price)
        {
            this.Key = Key; this.Diameter = Diameter; this.Price = Price;
        }
    }

    /// <summary>
    /// One CASING row of the price list.
    /// </summary>
    internal class PriceCasing
    {
        public string Key = "";
        public int Diameter;
        public double Price;
        public double PricePerM2;

        public PriceCasing()
        {
        }

        public PriceCasing(string Key, int Diameter, double Price, double PricePerM2)
        {
            this.Key = Key; this.Diameter = Diameter; this.Price = Price; this.PricePerM2 = PricePerM2;
        }
    }

    /// <summary>
    /// One ACCESSORY (or BNP) row of the price list.
    /// </summary>
    internal class PriceAccessory
    {
        public string Key = "";
        public int Diameter;
        public double Price;

        public PriceAccessory()
        {
        }

        public PriceAccessory(string Key, int Diameter, double Price)
        {
            this.Key = Key; this.Diameter = Diameter; this.Price = Price;
        }
    }

    /// <summary>
    /// One MOTOR row of the price list.
    /// </summary>
    internal class PriceMotor
    {
        public string Name = "";
        public double Price;

        public PriceMotor()
        {
        }

        public PriceMotor(string Name, double Price)
        {
            this.Name = Name; this.Price = Price;
        }
    }
}
