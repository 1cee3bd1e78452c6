using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rotor.Definitions;
using Rotor.ProductData;
using Rotor.ProductData.Ini;

namespace Rotor.Internal
{
    /// <summary>
    /// Rotor price from the product data: the base price of the rotor diameter (segmented or
    /// unsegmented table) times the type's price factor, plus the casing price from its sheet
    /// area and the form's surcharges, plus the drive price.
    /// </summary>
    public static class RotorPrice
    {
        /// <summary>
        /// Returns the price; hasPriceError is set when no rotor price row matches the diameter,
        /// and the price then holds the casing and drive parts only.
        /// </summary>
        public static double GetPrice(
            IReadOnlyList<IniNumberConstant> iniNumberConstants,
            IReadOnlyList<IniType> iniTypes,
            IReadOnlyList<IniDrive> iniDrives,
            IReadOnlyList<IniCasingDimensions> iniCasingDimensions,
            IReadOnlyList<IniRotorPrice> rotorPricesUnsegmented,
            IReadOnlyList<IniRotorPrice> rotorPricesSegmented,
            string CasingWidth, string CasingHeight, string RS,
            int FindCD, int FindDrive, int FindType, string Form, out bool hasPriceError)
        {
            var casingDimension = RotorWeight.GetCasingDimension(iniCasingDimensions, CasingWidth, CasingHeight, RS, FindCD);

            double rotorPrice = GetRotorPrice(iniTypes, casingDimension.RotorDiameter, Form, FindType, rotorPricesUnsegmented, rotorPricesSegmented);
            double casingPrice = GetCasingPrice(iniNumberConstants, casingDimension, Form);
            double drivePrice = FindDrive >= 0 ? Convert.ToDouble(iniDrives[FindDrive].Price, CultureInfo.InvariantCulture) : 0;

            hasPriceError = rotorPrice == 0;
            return rotorPrice + casingPrice + drivePrice;
        }

        /// <summary>
        /// Base price of the row whose diameter equals the rotor diameter, times the type's price
        /// factor; 0 when no row matches.
        /// </summary>
        public static double GetRotorPrice(IReadOnlyList<IniType> iniTypes, double rotorDiameter, string Form, int FindType,
            IReadOnlyList<IniRotorPrice> rotorPricesUnsegmented, IReadOnlyList<IniRotorPrice> rotorPricesSegmented)
        {
            var row = (IniDataStatic.IsSegmentedRotor(Form) ? rotorPricesSegmented : rotorPricesUnsegmented)
                .FirstOrDefault(c => c.RotorDiameter == rotorDiameter.ToString(CultureInfo.InvariantCulture));

            if (row == null || FindType < 0 || FindType >= iniTypes.Count)
            {
                return 0;
            }

            return Convert.ToDouble(row.Price, CultureInfo.InvariantCulture)
                * Convert.ToDouble(iniTypes[FindType].CorrectionFactorRotorPrice, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Casing sheet area in m² (the width face three times, the height face twice, as for the
        /// casing weight) times the price per m², with the surcharges of a segmented, side-panel
        /// or aluminium form.
        /// </summary>
        public static double GetCasingPrice(IReadOnlyList<IniNumberConstant> iniNumberConstants, RotorCasingDimension casingDimension, string form)
        {
            double Constant(IniNumberConstant.NumberConstantNames name) =>
                double.Parse(iniNumberConstants.Single(c => c.Name == name.ToString()).Value, CultureInfo.InvariantCulture);

            var area = casingDimension.Depth * (casingDimension.Width * 3d + casingDimension.Hegiht * 2d) / 1000000d;
            var price = area * Constant(IniNumberConstant.NumberConstantNames.CasingPricePerSquareMeter);

            var fData = (form ?? string.Empty).ToCharArray();
            if (fData.Length > 0 && fData[0] == 'S')
            {
                price *= Constant(IniNumberConstant.NumberConstantNames.PriceSurchargeSegmentedCasing);
            }
            if (fData.Length > 1 && fData[1] == 'Z')
            {
                price *= Constant(IniNumberConstant.NumberConstantNames.PriceSurchargeSidePanels);
            }
            if (fData.Length > 2 && fData[2] == 'A')
            {
                price *= Constant(IniNumberConstant.NumberConstantNames.CasingPriceFactorAluminium);
            }

            return price;
        }
    }
}
