using System;
using System.IO;

namespace Examples
{
    // Inside the namespace, so that Rotor is Torvotor's class and not 016's namespace.
    using Torvotor.Blackbox;

    /// <summary>
    /// Torvotor Blackbox: an ST1 rotor, 1000 mm, 200 mm deep, with winter flows; prints its
    /// performance, weights, smallest casing, drive and prices from the sample price file shipped
    /// next to Torvotor.Blackbox.dll (or the price file given as the first argument).
    /// </summary>
    public static class TorvotorExample
    {
        public static void Run(string[] args)
        {
            // A first argument replaces the sample price file. Only its file name is printed
            // further down.
            string priceFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorvotorPrices.txt");

            // Rotor, Driveunit, Casing and Accessory are separate objects. They are linked only by
            // the values copied across below and by the drive passed to SmallestPossibleCasing.
            Rotor rotor = new Rotor();
            rotor.setRotorData("ST1", 10, 1000, 2.0, 200);
            // 2500 m³/h each way, outdoor -10 °C 90 %, exhaust 22 °C 30 %, 1013.25 hPa, 1.2 kg/m³.
            int code = rotor.setFlowData(2500, -10, 90, 2500, 22, 30, 1013.25, 1.2);

            Console.WriteLine("Rotor {0} {1} mm x {2} mm, {3} rpm: calculate returned {4}", rotor.RotorType, rotor.Diameter, rotor.Depth, rotor.RPM, code);
            Console.WriteLine("Supply:  {0,6:F2} °C {1,5:F2} g/kg {2,5:F1} %RH  {3,6:F2} kJ/kg  efficiency T {4:F1} % x {5:F1} % h {6:F1} %  {7:F2} m/s  {8:F0} Pa",
                rotor.TemperatureSupply, rotor.HumidityAbsoluteSupply, rotor.HumidityRelativeSupply, rotor.EnthalpySupply,
                rotor.EfficiencyTemperatureSupply, rotor.EfficiencyHumiditySupply, rotor.EfficiencyEnthalpySupply, rotor.VelocitySupply, rotor.PressuredropSupply);
            Console.WriteLine("Waste:   {0,6:F2} °C {1,5:F2} g/kg {2,5:F1} %RH  {3,6:F2} kJ/kg  efficiency T {4:F1} % x {5:F1} % h {6:F1} %  {7:F2} m/s  {8:F0} Pa",
                rotor.TemperatureWaste, rotor.HumidityAbsoluteWaste, rotor.HumidityRelativeWaste, rotor.EnthalpyWaste,
                rotor.EfficiencyTemperatureExhaust, rotor.EfficiencyHumidityExhaust, rotor.EfficiencyEnthalpyExhaust, rotor.VelocityExhaust, rotor.PressuredropExhaust);
            Console.WriteLine("Recovered: {0:F2} kW sensible, {1:F2} kW total, {2:F2} kg/h water; free water {3:F2} kg/h",
                rotor.RecoveryTemperature, rotor.RecoveryEnthalpy, rotor.RecoveryHumidity, rotor.FreeWater);

            Driveunit drive = new Driveunit();
            // The drive must take its diameter, rotor type, drive type, voltage and frequency
            // before the casing search, because that search is given the drive.
            drive.Diameter = rotor.Diameter;
            drive.RotorType = rotor.RotorType;
            drive.Drivetype = Driveunit.Drives.driveConstT;
            drive.SetMotorVoltage(Driveunit.Voltage.v3x400);
            drive.SetMotorFreq(Driveunit.Freq.f50);

            int h = 0, w = 0, l = 0;
            Casing casing = new Casing();
            // The smallest casing comes back through the ref arguments, which start at 0. w is
            // then stored as Length and l as Depth.
            casing.SmallestPossibleCasing(rotor.Diameter, "CS", rotor.DepthType, drive, ref h, ref w, ref l);
            casing.CasingType = "CS";
            casing.Height = h;
            casing.Length = w;
            casing.Depth = l;
            casing.Diameter = rotor.Diameter;

            // The accessory needs only the rotor diameter and its options. It is priced on its own
            // from the same price file.
            Accessory accessory = new Accessory();
            accessory.RotorDiameter = rotor.Diameter;
            accessory.InspectionWindow = true;
            accessory.ExtraBrushSealing = true;
            accessory.Insulation = Casing.Insulation.i50;

            Console.WriteLine("Smallest CS casing: {0} x {1} x {2} mm", h, w, l);
            Console.WriteLine("Drive: {0}, {1}, {2}", drive.DriveName, drive.DrivePower, drive.DriveVoltage);
            Console.WriteLine("Weights: rotor {0:F1} kg, casing {1:F1} kg, drive {2:F1} kg", rotor.getWeight(), casing.getWeight(), drive.getWeight());
            Console.WriteLine("Prices from {0}:", Path.GetFileName(priceFile));
            // Every part reads the same price file. The drive gives two prices, the motor and the
            // BNP one.
            Console.WriteLine("  rotor {0}, casing {1}, motor {2}, BNP {3}, accessories {4}",
                rotor.getPrice(priceFile), casing.getPrice(priceFile), drive.getPrice(priceFile), drive.getBNPPrice(priceFile), accessory.getPrice(priceFile));
        }
    }
}
