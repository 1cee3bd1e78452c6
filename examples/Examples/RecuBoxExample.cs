using System;
using RecuBox.WrapperClasses.Data;
using RecuBox.WrapperClasses.Modules;

namespace Examples
{
    /// <summary>
    /// RecuBox wrapper module: a winter and a summer point through a plate heat exchanger and a rotary one.
    /// "Examples.exe recubox" runs both.
    /// </summary>
    public static class RecuBoxExample
    {
        public static void Run(string[] args)
        {
            var module = new RecuBoxCalculationModule();
            // HexType 1 is labelled plate and 2 rotary in the printout. A fresh data object is
            // built for each type, so nothing from the plate run carries into the rotary run.
            foreach (int hexType in new[] { 1, 2 })
            {
                // The first set of flows and states is the winter point and the Second* set is the
                // summer point. Both points are computed in one Calculate call.
                var data = new RecuBoxWrapperCalculationData
                {
                    HexType = hexType, AtmosphericPressure = 101325, NumberOfParallelUnits = 1,
                    SupplyAirFlow = 3000, SupplyTemperature = -5, SupplyRelativeHumidity = 80,
                    ExtractAirFlow = 3000, ExtractTemperature = 22, ExtractRelativeHumidity = 40,
                    SecondSupplyAirFlow = 3000, SecondSupplyTemperature = 32, SecondSupplyRelativeHumidity = 40,
                    SecondExtractAirFlow = 3000, SecondExtractTemperature = 26, SecondExtractRelativeHumidity = 50,
                    // plate: 800 x 800 mm pack, 3 mm plate spacing; rotary: 1200 mm hygroscopic rotor
                    Series = 1, HeatExchangerHeight = 800, HeatExchangerWidth = 800, FinSpacing = 3,
                    Diameter = 1200, RotaryMaterial = 1, RevolutionPerMinute = 12, PressureDifference = 200
                };
                // Calculate writes its results, ErrorCode and CommercialCode back into this same
                // data object.
                module.Calculate(data);
                Console.WriteLine("{0} ({1}): ErrorCode {2}", hexType == 1 ? "plate" : "rotary", data.CommercialCode, data.ErrorCode);
                Console.WriteLine("  winter: supply out {0:F1} C {1:F0} %rh, exhaust out {2:F1} C {3:F0} %rh, pressure drop {4:F0}/{5:F0} Pa",
                    data.SupplyOutletAirTemperature, data.SupplyOutletAirRelativeHumidity,
                    data.ExhaustOutletAirTemperature, data.ExhaustOutletAirRelativeHumidity,
                    data.SupplyAirPressureDrop, data.ExhaustAirPressureDrop);
                // The two exchanger types fill different result fields. The plate reports one
                // effectiveness, an ErP efficiency and condensate. The rotor reports separate
                // temperature and humidity effectiveness.
                if (hexType == 1)
                    Console.WriteLine("  capacity {0:F1} kW, effectiveness {1:F3}, ErP {2:F3}, class H{3}, condensate {4:F1} kg/h, weight {5:F0} kg",
                        data.HRScapacity, data.Effectiveness, data.ErP_ThermalEfficiency, data.ClassOfHeatRecovery,
                        data.CondensationOnExhaustSide, data.Weight);
                else
                    Console.WriteLine("  capacity {0:F1} kW, temperature/humidity effectiveness {1:F3}/{2:F3}, class H{3}, weight {4:F0} kg",
                        data.TotalHRScapacity, data.TemperatureEffectiveness, data.HumidityEffectiveness,
                        data.ClassOfHeatRecovery, data.Weight);
                Console.WriteLine("  summer: supply out {0:F1} C, exhaust out {1:F1} C, {2} {3:F3}",
                    data.SecondSupplyOutletAirTemperature, data.SecondExhaustOutletAirTemperature,
                    hexType == 1 ? "effectiveness" : "ErP thermal efficiency",
                    hexType == 1 ? data.SecondEffectiveness : data.SecondThermalErpEfficiency);
            }
        }
    }
}
