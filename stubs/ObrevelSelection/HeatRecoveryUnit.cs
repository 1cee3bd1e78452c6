// Stand-in for the outside selection library ObrevelSelection (see Selection.cs): the heat-recovery unit calls.
using System;
using System.Linq;
using ObrevelSelection.structures;

namespace ObrevelSelection.heatRecoveryUnit
{
    public static class SelectionAlgorithm
    {
        /// <summary>Octave bands 63 Hz .. 8 kHz: spectrum of a fan relative to its total level, and the A weighting.</summary>
        static readonly double[] Spectrum = { -6, -7, -8, -10, -13, -17, -22, -28 };
        static readonly double[] AWeighting = { -26.2, -16.1, -8.6, -3.2, 0, 1.2, 1.0, -1.1 };

        public static int GetHeatRecoveryUnit(HRU_INPUT input, ref HRU_OUTPUT output)
        {
            if (input.ItemNumber == null || !Catalogue.Units.TryGetValue(input.ItemNumber, out UnitItem unit))
            {
                output.FilterSizeSupply = output.FilterSizeExtract = output.CoilConnectionDiameter = output.CoilTubeMaterial = "";
                output.CoilFinMaterial = output.CoilCode = "";
                output.InnerErrorMessage = "Unknown unit item " + input.ItemNumber;
                return 1;
            }
            FanItem fan = Catalogue.Fans[unit.Fan];
            output.AirflowSupply = input.AirflowSupply;
            output.AirflowExtract = input.AirflowExtract;
            output.FaceVelocitySupply = input.AirflowSupply / 3600 / unit.FaceArea;
            output.FaceVelocityExtract = input.AirflowExtract / 3600 / unit.FaceArea;
            double vs = output.FaceVelocitySupply, ve = output.FaceVelocityExtract;
            output.CasingPressureDrop = unit.CasingCoefficient * vs * vs;

            // Filters: initial drop rises with velocity^1.5, terminal is initial + 150 Pa, dimensioned at the mean.
            output.FilterInitialPressureDropSupply = 22 * Math.Pow(vs, 1.5);
            output.FilterTerminalPressureDropSupply = output.FilterInitialPressureDropSupply + 150;
            output.FilterDimensioningPressureDropSupply = (output.FilterInitialPressureDropSupply + output.FilterTerminalPressureDropSupply) / 2;
            output.FilterInitialPressureDropExtract = 22 * Math.Pow(ve, 1.5);
            output.FilterTerminalPressureDropExtract = output.FilterInitialPressureDropExtract + 150;
            output.FilterDimensioningPressureDropExtract = (output.FilterInitialPressureDropExtract + output.FilterTerminalPressureDropExtract) / 2;
            output.FilterLengthSupply = output.FilterLengthExtract = unit.FilterLength;
            output.FilterSizeSupply = output.FilterSizeExtract = unit.FilterSize;
            output.FilterErrorCode = Math.Max(vs, ve) > 3 ? 2 : 0;

            // Exchanger: effectiveness falls with velocity; the supply side's rises as the extract flow grows.
            output.ExchangerType = unit.Exchanger;
            double balanced = Math.Min(0.95, unit.NominalEfficiency * Math.Pow(unit.NominalVelocity / Math.Max(vs, 0.1), 0.2));
            double supplyEfficiency = Math.Min(0.95, balanced * Math.Pow(input.AirflowExtract / Math.Max(input.AirflowSupply, 1), 0.3));
            double dpSupply = unit.ExchangerCoefficient * vs * vs, dpExtract = unit.ExchangerCoefficient * ve * ve;
            output.ExchangerRecoveryEfficiencyEN308Winter = balanced * 100;
            Exchange(input.AirTemperatureWinterFresh, input.AirRelativeHumidityWinterFresh, input.AirTemperatureWinterExtract,
                input.AirRelativeHumidityWinterExtract, supplyEfficiency, input, out output.ExchangerTemperatureSupplyWinter,
                out output.ExchangerTemperatureExtractWinter, out output.ExchangerAirRelativeHumiditySupplyWinter,
                out output.ExchangerAirRelativeHumidityExtractWinter, out output.ExchangerTransferredPowerWinter, out output.ExchangerCondensateWinter);
            output.ExchangerRecoveryEfficiencyWinter = supplyEfficiency * 100;
            output.ExchangerPressureDropSupplyWinter = dpSupply;
            output.ExchangerPressureDropExtractWinter = dpExtract;
            Exchange(input.AirTemperatureSummerFresh, input.AirRelativeHumiditySummerFresh, input.AirTemperatureSummerExtract,
                input.AirRelativeHumiditySummerExtract, supplyEfficiency, input, out output.ExchangerTemperatureSupplySummer,
                out output.ExchangerTemperatureExtractSummer, out output.ExchangerAirRelativeHumiditySupplySummer,
                out output.ExchangerAirRelativeHumidityExtractSummer, out output.ExchangerTransferredPowerSummer, out output.ExchangerCondensateSummer);
            output.ExchangerRecoveryEfficiencySummer = supplyEfficiency * 100;
            // Summer air is denser in water: the wet exchanger loses a little more pressure.
            output.ExchangerPressureDropSupplySummer = dpSupply * 1.05;
            output.ExchangerPressureDropExtractSummer = dpExtract * 1.05;
            output.ExchangerErrorCode = Math.Max(vs, ve) > 4 ? 2 : 0;

            // Water coil on the supply side, through the coil selection.
            var coilOutput = new COIL_OUTPUT();
            var coilInput = new COIL_INPUT
            {
                ItemNumber = unit.Coil, ExternalPressure = input.ExternalPressure, Airflow = input.AirflowSupply,
                AirTemperatureIn = input.CoilAirTemperatureIn, AirRelativeHumidity = input.AirRelativeHumidityWinterFresh,
                MaximumFluidPressureDrop = input.CoilMaximumFluidPressureDrop, FluidType = input.CoilFluidType, MixtureRatio = input.CoilMixtureRatio,
                FluidTemperatureIn = input.CoilFluidTemperatureIn, FluidTemperatureOut = input.CoilFluidTemperatureOut,
                FluidFlow = input.CoilFluidFlow, AirTemperatureOut = input.CoilAirTemperatureOut,
            };
            output.CoilErrorCode = coil.CoilCalc.GetCoil(coilInput, ref coilOutput);
            output.CoilFluidTemperatureIn = coilOutput.FluidTemperatureIn;
            output.CoilFluidTemperatureOut = coilOutput.FluidTemperatureOut;
            output.CoilFluidFlow = coilOutput.FluidFlow;
            output.CoilFluidVelocity = coilOutput.FluidVelocity;
            output.CoilFluidPressureDrop = coilOutput.FluidPressureDrop;
            output.CoilAirTemperatureIn = coilOutput.AirTemperatureIn;
            output.CoilAirTemperatureOut = coilOutput.AirTemperatureOut;
            output.CoilAirPressureDrop = coilOutput.AirPressureDrop;
            output.CoilPowerOutput = coilOutput.PowerOutput;
            output.CoilVolume = coilOutput.Volume;
            output.CoilConnectionDiameter = coilOutput.ConnectionDiameter;
            output.CoilTubeMaterial = coilOutput.TubeMaterial;
            output.CoilFinMaterial = coilOutput.FinMaterial;
            output.CoilFinSpacing = coilOutput.FinSpacing;
            output.CoilNumberOfRows = coilOutput.NumberOfRows;
            output.CoilCode = coilOutput.Code;

            // Electric heater: the power the temperature rise asks for, limited by the nominal power.
            double heatCapacityFlow = Air.MassFlow(input.AirflowSupply) * Air.Cp;
            output.ElectricHeaterPowerNominal = unit.HeaterPower / 1000;
            output.ElectricHeaterCurrentNominal = unit.HeaterPower / (unit.Phase == "3~" ? 400 * Math.Sqrt(3) : 230);
            double heaterPower = heatCapacityFlow * (input.ElectricHeaterAirTemperatureOut - input.ElectricHeaterAirTemperatureIn);
            output.ElectricHeaterErrorCode = heaterPower > output.ElectricHeaterPowerNominal ? 2 : 0;
            output.ElectricHeaterPowerOutput = Math.Max(0, Math.Min(heaterPower, output.ElectricHeaterPowerNominal));
            output.ElectricHeaterAirTemperatureOut = input.ElectricHeaterAirTemperatureIn + output.ElectricHeaterPowerOutput / heatCapacityFlow;

            // Fans: external pressure plus the internal losses of each air path, with dirty (dimensioning) filters.
            double internalSupply = output.CasingPressureDrop + dpSupply + output.CoilAirPressureDrop;
            double internalExtract = unit.CasingCoefficient * ve * ve + dpExtract;
            var supplyFan = new FAN_OUTPUT();
            var extractFan = new FAN_OUTPUT();
            int fanError = Math.Max(
                FanModel.Run(fan, input.AirflowSupply, input.AirPressureSupply + internalSupply + output.FilterDimensioningPressureDropSupply, ref supplyFan),
                FanModel.Run(fan, input.AirflowExtract, input.AirPressureExtract + internalExtract + output.FilterDimensioningPressureDropExtract, ref extractFan));
            var cleanSupply = new FAN_OUTPUT();
            var cleanExtract = new FAN_OUTPUT();
            FanModel.Run(fan, input.AirflowSupply, input.AirPressureSupply + internalSupply + output.FilterInitialPressureDropSupply, ref cleanSupply);
            FanModel.Run(fan, input.AirflowExtract, input.AirPressureExtract + internalExtract + output.FilterInitialPressureDropExtract, ref cleanExtract);
            output.AirPressureSupply = input.AirPressureSupply;
            output.AirPressureExtract = input.AirPressureExtract;
            // The available external pressure is shared out over both sides when the host asks for it.
            output.IsPressureCompensated = input.ExternalPressure > 0;
            output.AirPressureSupplyCompensated = input.AirPressureSupply + input.ExternalPressure / 2;
            output.AirPressureExtractCompensated = input.AirPressureExtract + input.ExternalPressure / 2;
            output.FanEfficiencySupply = supplyFan.WorkEfficiency * 100;
            output.FanEfficiencyExtract = extractFan.WorkEfficiency * 100;
            output.MotorInputPowerSupply = supplyFan.WorkPower;
            output.MotorInputPowerExtract = extractFan.WorkPower;
            output.MotorInputPowerFCSupply = supplyFan.WorkPower / 0.96;
            output.MotorInputPowerFCExtract = extractFan.WorkPower / 0.96;
            output.FanSpeedSupply = supplyFan.WorkRPM;
            output.FanSpeedExtract = extractFan.WorkRPM;
            output.FanStaticPressureSupply = supplyFan.WorkStaticPressure;
            output.FanStaticPressureExtract = extractFan.WorkStaticPressure;
            double flow = Math.Max(input.AirflowSupply, input.AirflowExtract) / 3600;
            output.SFP = flow > 0 ? (output.MotorInputPowerFCSupply + output.MotorInputPowerFCExtract) / 1000 / flow : 0;
            output.SFPCleanFilters = flow > 0 ? (cleanSupply.WorkPower + cleanExtract.WorkPower) / 0.96 / 1000 / flow : 0;

            // Sound: duct sides from the fan outlets and inlets, the surroundings through the casing.
            bool weighted = input.SoundWeightingFilter == 1;
            output.SoundOctaveBandsSupply = Bands(supplyFan.WorkSoundOutlet, weighted);
            output.SoundOctaveBandsExtract = Bands(extractFan.WorkSoundInlet, weighted);
            output.SoundOctaveBandsExhaust = Bands(extractFan.WorkSoundOutlet, weighted);
            output.SoundOctaveBandsFresh = Bands(supplyFan.WorkSoundInlet, weighted);
            output.SoundOctaveBandsSurrounding = Bands(Sum(supplyFan.WorkSoundSurrounding, extractFan.WorkSoundSurrounding), weighted);
            output.SoundOctaveBandsSurroundingSupply = Bands(supplyFan.WorkSoundSurrounding, weighted);
            output.SoundTotalSupply = Total(output.SoundOctaveBandsSupply);
            output.SoundTotalExtract = Total(output.SoundOctaveBandsExtract);
            output.SoundTotalExhaust = Total(output.SoundOctaveBandsExhaust);
            output.SoundTotalFresh = Total(output.SoundOctaveBandsFresh);
            output.SoundTotalSurrounding = Total(output.SoundOctaveBandsSurrounding);
            output.SoundTotalSurroundingSupply = Total(output.SoundOctaveBandsSurroundingSupply);

            int error = new[] { fanError, output.FilterErrorCode, output.ExchangerErrorCode, output.ElectricHeaterErrorCode }.Max();
            output.InnerErrorMessage = error == 0 ? "" : supplyFan.InnerErrorMessage + extractFan.InnerErrorMessage;
            return error;
        }

        public static int GetHeatRecoveryUnitNominalData(string itemNumber, int itemVersion, ref NOMINAL_DATA data)
        {
            if (itemNumber == null || !Catalogue.Units.TryGetValue(itemNumber, out UnitItem unit))
            {
                data.Voltage = data.Phase = data.FanMotorPower = data.Fuse = data.FuseHeater = "";
                data.InnerErrorMessage = "Unknown unit item " + itemNumber;
                return 1;
            }
            FanItem fan = Catalogue.Fans[unit.Fan];
            // Version 0: no heating, 1: electric heater, 2: water coil.
            data.HeatingType = itemVersion;
            data.HeatingPower = itemVersion == 1 ? unit.HeaterPower : itemVersion == 2 ? unit.CoilPower : 0;
            data.Voltage = unit.Voltage;
            data.Frequency = 50;
            data.Phase = unit.Phase;
            data.FanMotorPower = string.Format("2 x {0} W", fan.Power);
            double voltage = unit.Phase == "3~" ? 400 * Math.Sqrt(3) : 230;
            data.Fuse = Fuse(2 * fan.Power / voltage);
            data.FuseHeater = itemVersion == 1 ? Fuse(unit.HeaterPower / voltage) : "";
            data.Weight = unit.Weight + (itemVersion == 1 ? 8 : itemVersion == 2 ? 14 : 0);
            data.InnerErrorMessage = "";
            return 0;
        }

        /// <summary>Exchanger on the supply side: sensible heat only, extract side cooled by the same power.</summary>
        static void Exchange(double tFresh, double rhFresh, double tExtract, double rhExtract, double efficiency, HRU_INPUT input,
            out double tSupply, out double tExhaust, out double rhSupply, out double rhExhaust, out double power, out double condensate)
        {
            double xFresh = Air.HumidityRatio(tFresh, rhFresh), xExtract = Air.HumidityRatio(tExtract, rhExtract);
            double mSupply = Air.MassFlow(input.AirflowSupply), mExtract = Air.MassFlow(input.AirflowExtract);
            tSupply = tFresh + efficiency * (tExtract - tFresh);
            power = mSupply * Air.Cp * (tSupply - tFresh);
            tExhaust = mExtract > 0 ? tExtract - power / (mExtract * Air.Cp) : tExtract;
            double xExhaust = Math.Min(xExtract, Air.HumidityRatio(tExhaust, 100));
            condensate = mExtract * (xExtract - xExhaust) * 3600;
            rhSupply = Air.RelativeHumidity(tSupply, xFresh);
            rhExhaust = Air.RelativeHumidity(tExhaust, xExhaust);
        }

        static double[] Bands(double total, bool weighted) =>
            Spectrum.Select((s, i) => total + s + (weighted ? AWeighting[i] : 0)).ToArray();

        static double Total(double[] bands) => 10 * Math.Log10(bands.Sum(b => Math.Pow(10, b / 10)));

        static double Sum(double a, double b) => 10 * Math.Log10(Math.Pow(10, a / 10) + Math.Pow(10, b / 10));

        static string Fuse(double current) =>
            new[] { 6, 10, 13, 16, 20, 25, 32, 40, 50, 63 }.First(f => f >= 1.25 * current || f == 63) + " A";
    }
}
