/*
 * Works out a rotor unit's casing dimensions and total weight from INI table rows and coded
 * strings, then formats them as text. GetCasingDimension turns the size strings into a
 * RotorCasingDimension. GetRotorTotalWeight adds a casing weight from GetCasingWeightData and
 * GetCasingWeight, a drive weight, and a tabled rotor weight. GetDimensionsAndWeight renders the
 * result. The class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rotor.Basics;
using Rotor.Definitions;
using Rotor.ProductData;
using Rotor.ProductData.Ini;

namespace Rotor.Internal
{
    public static class RotorWeight
    {
        /*
         * Return dimensions & weight
         * For internal use is returned -  /HBL= 1000x2000x350mm|240kg
         * For Json is returned - 1000x2000x350mm|240kg
         */
        public static string GetDimensionsAndWeight(
            RotorCasingDimension rotorCasingDimension,
            double rotorTotalWeight,
            bool forJson = false)
        {
            // Height comes first, then width, then depth, each rounded by RotorUtils. The JSON
            // form differs only by dropping the leading " /HBL= " label.
            var json = forJson 
                ? $"{RotorUtils.RoundDoubleToString(rotorCasingDimension.Hegiht)}x{RotorUtils.RoundDoubleToString(rotorCasingDimension.Width)}x{RotorUtils.RoundDoubleToString(rotorCasingDimension.Depth)}mm" 
                : $" /HBL= {RotorUtils.RoundDoubleToString(rotorCasingDimension.Hegiht)}x{RotorUtils.RoundDoubleToString(rotorCasingDimension.Width)}x{RotorUtils.RoundDoubleToString(rotorCasingDimension.Depth)}mm";

            return string.Format(CultureInfo.InvariantCulture, "{0}|{1}kg", 
            json, RotorUtils.RoundDoubleFormat(rotorTotalWeight, "0"));
        }

        public static double GetRotorTotalWeight(
            RotorCasingDimension rotorCasingDimension,
            IReadOnlyList<IniNumberConstant> iniNumberConstants,
            IReadOnlyList<IniType> iniTypes,
            IReadOnlyList<IniDrive> iniDrives,
            IReadOnlyList<IniRotorWeight> rotorWeightsUnsegmented,
            IReadOnlyList<IniRotorWeight> rotorWeightsSegmented,
            string Form, int FindType, string RS, int FindForm, int FindDrive, out bool hasWeightError)
        {
            var casingData = GetCasingWeightData(iniNumberConstants, Form);
            var casingWeight = GetCasingWeight(rotorCasingDimension, casingData);

            var driveWeight = GetDriveWeight(iniDrives, FindForm, FindDrive, RS);
            var rotorWeight = GetRotorWeight(iniTypes, rotorCasingDimension.RotorDiameter, Form, FindType,
                rotorWeightsUnsegmented, rotorWeightsSegmented);


            var weight = casingWeight + driveWeight + rotorWeight ;

            // A zero rotor weight is the error signal. GetRotorWeight returns 0 when no row
            // matches the diameter, and a row holding 0 sets the flag too. The sum is still
            // returned, so callers must check hasWeightError.
            hasWeightError = rotorWeight == 0;
            return weight;

        }

        /// <param name="CasingWidth">KFONST KBKST(1)</param>
        /// <param name="CasingHeight">KFONST KHKST(1)</param>
        public static RotorCasingDimension GetCasingDimension(
            IReadOnlyList<IniCasingDimensions> iniCasingDimensions,
            string CasingWidth, 
            string CasingHeight, 
            string RS,
            int FindCD)
        {
            // An RS of "*" gives 0. Otherwise every '*' is removed and the rest is parsed with
            // invariant culture, so "1200*" gives 1200 and non-numeric text throws
            // FormatException.
            var rsStringValue = RS == "*" ? 0 : Convert.ToDouble(RS.Replace("*", ""), CultureInfo.InvariantCulture);
            // A negative FindCD means there is no casing row; the null then flows through the ?.
            // operators below.
            var iniCasingDimension = FindCD < 0 ?  null : iniCasingDimensions[FindCD];

            // "*" asks for a derived size: the RS value plus the row's MinCasing, e.g. RS "1200"
            // with MinCasing 100 gives 1300. Without a row the nullable sum is null, and ?? turns
            // it into 0 even when RS held a size.
            var casingWidth = CasingWidth == "*" 
                ? (rsStringValue + iniCasingDimension?.MinCasing) ?? 0 
                : Convert.ToDouble(CasingWidth, CultureInfo.InvariantCulture);

            // Height follows the same rule as width, so "*" for both gives a square casing.
            var casingHegiht = CasingHeight == "*"
                ? (rsStringValue + iniCasingDimension?.MinCasing) ?? 0 
                : Convert.ToDouble(CasingHeight, CultureInfo.InvariantCulture);

           
            // Depth has no string override; it comes only from the selected row.
            var casingDepth = iniCasingDimension?.CasingDepth ?? 0;

            return new RotorCasingDimension(casingWidth, casingHegiht, casingDepth, rsStringValue);
        }

        public static CasingWeightData GetCasingWeightData(
            IReadOnlyList<IniNumberConstant> iniNumberConstants,
            string form)
        {
            // Each constant is fetched by its enum name with Single, so a missing or duplicated
            // name throws InvalidOperationException. Its text is then parsed with invariant
            // culture.
            var f1 = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.F_WGV_KF_1_5mm.ToString()).Value, CultureInfo.InvariantCulture);
            var f2 = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.F_WGV_MF_1_5mm.ToString()).Value, CultureInfo.InvariantCulture);
            var f3 = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.F_WGV_GF_1_5mm.ToString()).Value, CultureInfo.InvariantCulture);

            var f4 = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.F_WGV_KF_2_5mm.ToString()).Value, CultureInfo.InvariantCulture);
            var f5 = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.F_WGV_MF_2_5mm.ToString()).Value, CultureInfo.InvariantCulture);
            var f6 = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.F_WGV_GF_2_5mm.ToString()).Value, CultureInfo.InvariantCulture);

            var screwExtraWeightFactor = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.ScrewExtraWeightFactor.ToString()).Value, CultureInfo.InvariantCulture);
            var weightSurchargeSegmentedCasing = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.WeightSurchargeSegmentedCasing.ToString()).Value, CultureInfo.InvariantCulture);
            var weightSurchargeSidePanels = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.WeightSurchargeSidePanels.ToString()).Value, CultureInfo.InvariantCulture);
            var casingWeightFactorAluminium = double.Parse(iniNumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.CasingWeightFactorAluminium.ToString()).Value, CultureInfo.InvariantCulture);



            return new CasingWeightData(
                f1, f2, f3, f4, f5, f6, screwExtraWeightFactor, form, 
                weightSurchargeSegmentedCasing, weightSurchargeSidePanels, casingWeightFactorAluminium);
        }

        public static double GetCasingWeight(RotorCasingDimension casingDimension, CasingWeightData casingData)
        {
            // The dimensions are in millimetres, so dividing by 1,000,000 gives square metres. For
            // example, depth 350, width 2000 and height 1000 give Fx1 = 2.1 and Fx2 = 0.7.
            var Fx1 = casingDimension.Depth * casingDimension.Width * 3d / 1000000d;
            var Fx2 = casingDimension.Depth * casingDimension.Hegiht * 2d / 1000000d;

            // All six factors are summed whatever the form. With the numbers above, a sum of 10
            // and a screw factor of 1.1 give 2.8 × 10 × 1.1 = 30.8.
            var sum = casingData.F1 + casingData.F2 + casingData.F3 + casingData.F4 + casingData.F5 + casingData.F6;

            // Fx1 = rD*cKBK*3/1000000 
            // Fx2 = rD*cKHK*2/1000000

            var weight = ((Fx1 + Fx2) * sum) * casingData.ScrewExtraWeightFactor;


            // Form is read by position, so its first three characters act as independent switches.
            // Shorter strings skip the missing checks, and a null Form throws here.
            var fData = casingData.Form.ToCharArray();
            bool isForSegmented = fData.Length > 0 && fData[0] == 'S';
            bool isForPanel = fData.Length > 1 && fData[1] == 'Z';
            bool isForAluminium = fData.Length > 2 && fData[2] == 'A';

            // The multipliers compound: "SZA" applies all three in turn, while "SXA" skips only
            // the side-panel surcharge.
            if (isForSegmented)
            {
                var segmentedRotorWeightFactor = casingData.WeightSurchargeSegmentedCasing;
                weight *= segmentedRotorWeightFactor;
            }

            if (isForPanel)
            {
                var panelsRotorWeightFactor = casingData.WeightSurchargeSidePanels;
                weight *= panelsRotorWeightFactor;
            }

            if (isForAluminium)
            {
                var aluminiumRotorWeightFactor = casingData.CasingWeightFactorAluminium;
                weight *= aluminiumRotorWeightFactor;
            }

            return weight;
        }

        public static  double GetDriveWeight(
            IReadOnlyList<IniDrive> iniDrives, int FindForm, int FindDrive, string RS)
        {
            // A negative FindForm returns 0 without touching the drive list. Otherwise FindDrive
            // must be a valid index into iniDrives.
            if (FindForm < 0) return 0d;

            var iniDrive = iniDrives[FindDrive];

            // The belt weight is RS divided by 1000, times π, times the tabled BeltWeight. For
            // example, RS "1200" with BeltWeight 0.5 gives 1.2 × π × 0.5 ≈ 1.885.
            var beldWeight = (Convert.ToDouble(RS.Replace("*", ""), CultureInfo.InvariantCulture) / 1000d) * Math.PI *
                             Convert.ToDouble(iniDrive.BeltWeight, CultureInfo.InvariantCulture);


            var weight = Convert.ToDouble(iniDrive.ControlUnitWeight, CultureInfo.InvariantCulture) +
                Convert.ToDouble(iniDrive.MotorWeight, CultureInfo.InvariantCulture) +
                beldWeight;

            return weight;
        }

        public static double GetRotorWeight(
            IReadOnlyList<IniType> iniTypes,
            double rotorDiameter,
            string Form,
            int FindType,
            IReadOnlyList<IniRotorWeight> rotorWeightsUnsegmented,
            IReadOnlyList<IniRotorWeight> rotorWeightsSegmented)
        {

            IniRotorWeight weight;
            try
            {
                // Rows match by comparing their RotorDiameter text with rotorDiameter.ToString(),
                // which uses the current culture. The table text must equal that exact rendering,
                // e.g. "1200" for 1200.
                weight = (IniDataStatic.IsSegmentedRotor(Form) ? rotorWeightsSegmented : rotorWeightsUnsegmented)
                    .First(c => c.RotorDiameter == rotorDiameter.ToString());
            }
            catch (Exception)
            {
                // First throws when no row matches; that exception becomes the 0 that
                // GetRotorTotalWeight treats as a weight error.
                return 0;
            }

            // FindType indexes iniTypes outside the try, so a bad index throws instead of
            // returning 0.
            return weight.GetForRotorType(iniTypes[FindType].DetailName);
        }
    }
}
