// Stand-in for the outside selection library ObrevelSelection (fans, coils and heat-recovery units; not in this
// repository and not served by any registry): the calls that 018's Module1 makes. A small catalogue of items and
// plain physical models (fan laws on a parabolic fan curve, effectiveness models for coils and exchangers,
// square-law pressure drops, moist-air properties) compute every result from the input. Return codes: 0 done,
// 1 unknown item, 2 working point outside the item's range (the results are still filled). Every string
// result is filled, with "" on failure, since the bridge copies the strings whatever the return code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ObrevelSelection
{
    public static class Selection
    {
        /// <summary>The database of this stand-in is its own assembly: its module id and build time.</summary>
        public static int GetDBinfo(ref DB_INFO info)
        {
            var assembly = typeof(Selection).Assembly;
            info.Guid = assembly.ManifestModule.ModuleVersionId.ToString();
            info.Timestamp = File.GetLastWriteTimeUtc(assembly.Location).ToString("yyyy-MM-dd HH:mm:ss");
            return 0;
        }
    }

    internal sealed class FanItem
    {
        public double Voltage, Power, Rpm, MaxAirflow, MaxPressure, OutletArea, Weight;
    }

    internal sealed class UnitItem
    {
        public string Fan, Coil, FilterSize, Voltage, Phase;
        public double FaceArea, CasingCoefficient, ExchangerCoefficient, NominalEfficiency, NominalVelocity, FilterLength;
        public double HeaterPower, CoilPower, Weight;
        public ExchangerType Exchanger;
    }

    internal sealed class CoilItem
    {
        public double FaceArea, Rows, FinSpacing, TubeArea, Volume;
    }

    internal static class Catalogue
    {
        public static readonly Dictionary<string, FanItem> Fans = new Dictionary<string, FanItem>
        {
            { "FAN-250", new FanItem { Voltage = 230, Power = 250, Rpm = 2800, MaxAirflow = 1400, MaxPressure = 900, OutletArea = 0.05, Weight = 6.5 } },
            { "FAN-400", new FanItem { Voltage = 230, Power = 750, Rpm = 1900, MaxAirflow = 4200, MaxPressure = 900, OutletArea = 0.13, Weight = 17 } },
        };

        public static readonly Dictionary<string, CoilItem> Coils = new Dictionary<string, CoilItem>
        {
            { "CW-600", new CoilItem { FaceArea = 0.30, Rows = 4, FinSpacing = 2.1, TubeArea = 0.0012, Volume = 4.2 } },
            { "DX-600", new CoilItem { FaceArea = 0.30, Rows = 3, FinSpacing = 2.5, TubeArea = 0.0004, Volume = 2.8 } },
        };

        public static readonly Dictionary<string, UnitItem> Units = new Dictionary<string, UnitItem>
        {
            { "HRU-1000", new UnitItem { Fan = "FAN-250", Coil = "CW-600", FilterSize = "592x287", Voltage = "230", Phase = "1~",
                FaceArea = 0.16, CasingCoefficient = 12, ExchangerCoefficient = 28, NominalEfficiency = 0.86, NominalVelocity = 1.5,
                FilterLength = 360, HeaterPower = 2000, CoilPower = 4500, Weight = 145, Exchanger = ExchangerType.Counterflow } },
            { "HRU-3000", new UnitItem { Fan = "FAN-400", Coil = "CW-600", FilterSize = "592x592", Voltage = "400", Phase = "3~",
                FaceArea = 0.42, CasingCoefficient = 10, ExchangerCoefficient = 22, NominalEfficiency = 0.80, NominalVelocity = 2.0,
                FilterLength = 520, HeaterPower = 6000, CoilPower = 12000, Weight = 390, Exchanger = ExchangerType.Rotary } },
        };
    }

    /// <summary>Moist air at sea level: saturation pressure (Magnus), humidity ratio, enthalpy.</summary>
    internal static class Air
    {
        public const double Density = 1.2, Cp = 1.006, Pressure = 101325;

        public static double SaturationPressure(double t) => 611.2 * Math.Exp(17.62 * t / (243.12 + t));
        public static double HumidityRatio(double t, double rh) { double pv = rh / 100 * SaturationPressure(t); return 0.622 * pv / (Pressure - pv); }
        public static double RelativeHumidity(double t, double x) => Math.Min(100, 100 * x * Pressure / (0.622 + x) / SaturationPressure(t));
        public static double Enthalpy(double t, double x) => Cp * t + x * (2501 + 1.86 * t);
        public static double MassFlow(double airflow) => airflow / 3600 * Density;
    }

    internal static class FanModel
    {
        /// <summary>Working point on the fan curve p = s^2 pmax (1 - (q / (s qmax))^2) scaled by the speed ratio s.</summary>
        public static int Run(FanItem fan, double airflow, double staticPressure, ref FAN_OUTPUT o)
        {
            o.NominalVoltage = fan.Voltage;
            o.NominalPower = fan.Power;
            o.NominalCurrent = fan.Power / (fan.Voltage * 0.95);
            o.NominalRPM = fan.Rpm;
            o.NominalMaxAirflow = fan.MaxAirflow;
            o.NominalSoundPressureLevel = SoundPower(fan.MaxAirflow / 2, fan.MaxPressure * 0.75) - 7;
            o.InsulationClass = "F";
            o.EnclosureClass = "IP54";
            o.NominalWeight = fan.Weight;
            double speedRatio = Math.Sqrt((staticPressure + fan.MaxPressure * Math.Pow(airflow / fan.MaxAirflow, 2)) / fan.MaxPressure);
            double velocity = airflow / 3600 / fan.OutletArea;
            o.WorkAirflow = airflow;
            o.WorkStaticPressure = staticPressure;
            o.WorkTotalPressure = staticPressure + 0.5 * Air.Density * velocity * velocity;
            double relativeFlow = airflow / (speedRatio * fan.MaxAirflow);
            o.WorkEfficiency = Math.Max(0.1, 0.65 * (1 - 2 * Math.Pow(relativeFlow - 0.5, 2)));
            o.WorkPower = airflow / 3600 * o.WorkTotalPressure / o.WorkEfficiency;
            o.WorkVoltage = fan.Voltage;
            o.WorkCurrent = o.WorkPower / (fan.Voltage * 0.95);
            o.WorkRPM = fan.Rpm * speedRatio;
            o.WorkSFP = airflow > 0 ? o.WorkPower / 1000 / (airflow / 3600) : 0;
            double soundPower = SoundPower(airflow, o.WorkTotalPressure);
            o.WorkSoundInlet = soundPower - 3;
            o.WorkSoundOutlet = soundPower;
            o.WorkSoundSurrounding = soundPower - 20;
            if (speedRatio > 1)
            {
                o.InnerErrorMessage = string.Format("Working point {0} m3/h at {1} Pa lies above the curve of fan {2}.", airflow, staticPressure,
                    Catalogue.Fans.First(f => f.Value == fan).Key);
                return 2;
            }
            o.InnerErrorMessage = "";
            return 0;
        }

        /// <summary>Sound power level of a fan, dB: 40 + 10 log q[m3/s] + 20 log pt[Pa].</summary>
        public static double SoundPower(double airflow, double totalPressure) =>
            40 + 10 * Math.Log10(Math.Max(airflow, 1) / 3600) + 20 * Math.Log10(Math.Max(totalPressure, 1));
    }
}

namespace ObrevelSelection.fan
{
    public static class SelectionAlgorithm
    {
        public static int GetFan(FAN_INPUT input, ref FAN_OUTPUT output)
        {
            if (input.ItemNumber == null || !Catalogue.Fans.TryGetValue(input.ItemNumber, out FanItem fan))
            {
                // Every string is filled on failure too: the bridge copies them whatever the return code.
                output.InsulationClass = output.EnclosureClass = "";
                output.InnerErrorMessage = "Unknown fan item " + input.ItemNumber;
                return 1;
            }
            return FanModel.Run(fan, input.Airflow, input.AirPressure, ref output);
        }
    }
}

namespace ObrevelSelection.coil
{
    using ObrevelSelection.structures;

    public static class CoilCalc
    {
        /// <summary>Latent heat of the refrigerants by the host's ids (0 R410A, 1 R134a, 2 R407C, 3 R32), kJ/kg.</summary>
        static readonly double[] LatentHeat = { 220, 190, 210, 300 };

        public static int GetEvaporator(EVAPORATOR_INPUT input, ref EVAPORATOR_OUTPUT output)
        {
            if (input.ItemNumber == null || !Catalogue.Coils.TryGetValue(input.ItemNumber, out CoilItem coil))
            {
                output.ConnectionDiameter = output.TubeMaterial = output.FinMaterial = output.Code = "";
                output.ErrorCode = 1;
                return 1;
            }
            double mass = Air.MassFlow(input.Airflow);
            double effectiveness = Effectiveness(coil, mass);
            double xIn = Air.HumidityRatio(input.AirTemperatureIn, input.AirRelativeHumidity);
            double xSurface = Air.HumidityRatio(input.FldTemperatureEvaporation, 100);
            output.AirTemperatureIn = input.AirTemperatureIn;
            output.AirTemperatureOut = input.AirTemperatureIn - effectiveness * (input.AirTemperatureIn - input.FldTemperatureEvaporation);
            double xOut = xIn > xSurface ? xIn - effectiveness * (xIn - xSurface) : xIn;
            output.AirHumidityOut = Air.RelativeHumidity(output.AirTemperatureOut, xOut);
            output.PowerOutput = mass * (Air.Enthalpy(input.AirTemperatureIn, xIn) - Air.Enthalpy(output.AirTemperatureOut, xOut));
            double latent = input.Refrigerant >= 0 && input.Refrigerant < LatentHeat.Length ? LatentHeat[input.Refrigerant] : LatentHeat[0];
            double enthalpyRise = latent - 1.4 * (input.FldTemperatureCondensation - input.FldTemperatureSubCooling - input.FldTemperatureEvaporation)
                + 0.9 * input.FldTemperatureSuperHeating;
            output.FluidMassFlow = output.PowerOutput / enthalpyRise * 3600;
            output.FluidPressureDrop = 0.004 * Math.Pow(output.FluidMassFlow / coil.Rows, 2);
            output.AirPressureDrop = AirPressureDrop(coil, input.Airflow) * (xOut < xIn ? 1.3 : 1);
            FillCoil(input.ItemNumber, coil, output.PowerOutput, out output.ConnectionDiameter, out output.TubeMaterial, out output.FinMaterial,
                out output.FinSpacing, out output.NumberOfRows, out output.Volume, out output.Code);
            output.ErrorCode = output.AirPressureDrop > input.ExternalPressure ? 2 : 0;
            return output.ErrorCode;
        }

        public static int GetCoil(COIL_INPUT input, ref COIL_OUTPUT output)
        {
            if (input.ItemNumber == null || !Catalogue.Coils.TryGetValue(input.ItemNumber, out CoilItem coil))
            {
                output.ConnectionDiameter = output.TubeMaterial = output.FinMaterial = output.Code = "";
                output.ErrorCode = 1;
                return 1;
            }
            double mass = Air.MassFlow(input.Airflow);
            output.AirTemperatureIn = input.AirTemperatureIn;
            // A given outlet air temperature is the target; otherwise the coil's effectiveness decides.
            output.AirTemperatureOut = input.AirTemperatureOut != 0 ? input.AirTemperatureOut
                : input.AirTemperatureIn - Effectiveness(coil, mass) * (input.AirTemperatureIn - input.FluidTemperatureIn);
            double xIn = Air.HumidityRatio(input.AirTemperatureIn, input.AirRelativeHumidity);
            double surface = (input.FluidTemperatureIn + input.FluidTemperatureOut) / 2;
            double xSurface = Air.HumidityRatio(surface, 100);
            double xOut = xIn > xSurface && output.AirTemperatureOut < input.AirTemperatureIn
                ? Math.Max(xSurface, xIn - (input.AirTemperatureIn - output.AirTemperatureOut) / (input.AirTemperatureIn - surface) * (xIn - xSurface)) : xIn;
            output.AirHumidityOut = Air.RelativeHumidity(output.AirTemperatureOut, xOut);
            output.PowerOutput = Math.Abs(mass * (Air.Enthalpy(input.AirTemperatureIn, xIn) - Air.Enthalpy(output.AirTemperatureOut, xOut)));
            double ratio = input.MixtureRatio > 1 ? input.MixtureRatio / 100 : input.MixtureRatio;
            double heatCapacity = input.FluidType == 0 ? 4.19 : 4.19 - 1.3 * ratio;
            double density = input.FluidType == 0 ? 1000 : 1000 + 80 * ratio;
            output.FluidTemperatureIn = input.FluidTemperatureIn;
            // A given fluid flow decides the fluid outlet; otherwise the two fluid temperatures decide the flow.
            if (input.FluidFlow > 0)
            {
                output.FluidFlow = input.FluidFlow;
                output.FluidTemperatureOut = input.FluidTemperatureIn
                    + Math.Sign(input.AirTemperatureIn - output.AirTemperatureOut) * output.PowerOutput * 3600 / (heatCapacity * density * input.FluidFlow);
            }
            else
            {
                output.FluidTemperatureOut = input.FluidTemperatureOut;
                output.FluidFlow = output.PowerOutput / (heatCapacity * density * Math.Abs(input.FluidTemperatureOut - input.FluidTemperatureIn)) * 3600;
            }
            output.FluidVelocity = output.FluidFlow / 3600 / coil.TubeArea;
            output.FluidPressureDrop = 18 * coil.Rows * output.FluidVelocity * output.FluidVelocity * (input.FluidType == 0 ? 1 : 1.25);
            output.AirPressureDrop0RH = AirPressureDrop(coil, input.Airflow);
            output.AirPressureDrop = output.AirPressureDrop0RH * (xOut < xIn ? 1.3 : 1);
            FillCoil(input.ItemNumber, coil, output.PowerOutput, out output.ConnectionDiameter, out output.TubeMaterial, out output.FinMaterial,
                out output.FinSpacing, out output.NumberOfRows, out output.Volume, out output.Code);
            output.ErrorCode = output.FluidPressureDrop > input.MaximumFluidPressureDrop || output.AirPressureDrop > input.ExternalPressure ? 2 : 0;
            return output.ErrorCode;
        }

        /// <summary>1 - exp(-NTU), with UA of 38 W/K per m2 of face and row.</summary>
        static double Effectiveness(CoilItem coil, double mass) => mass <= 0 ? 1 : 1 - Math.Exp(-0.038 * coil.FaceArea * coil.Rows * 25 / (mass * Air.Cp));

        static double AirPressureDrop(CoilItem coil, double airflow) => 9 * coil.Rows * Math.Pow(airflow / 3600 / coil.FaceArea, 1.8);

        static void FillCoil(string item, CoilItem coil, double power, out string connection, out string tube, out string fin,
            out double finSpacing, out double rows, out double volume, out string code)
        {
            connection = power < 5 ? "3/4\"" : power < 15 ? "1\"" : "1 1/4\"";
            tube = "Cu";
            fin = "Al";
            finSpacing = coil.FinSpacing;
            rows = coil.Rows;
            volume = coil.Volume;
            code = string.Format("{0}-{1}R-{2:0.0}", item, coil.Rows, coil.FinSpacing);
        }
    }
}
