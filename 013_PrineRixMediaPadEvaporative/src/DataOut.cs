using System;

namespace PrineRix.MediaPadEvaporative
{
    /// <summary>
    /// Result of a HEF2 media pad calculation (XML-serializable). ErrorCode 0 means no error. The accessory
    /// prices (Pac) are kept apart from the serialized values and read with GetPacNNN.
    /// </summary>
    [Serializable]
    public class DataOut
    {
        /// <summary>
        /// Held as a string, so no GUID format is enforced on it.
        /// </summary>
        public string Guid { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string ProductCode { get; set; }
        public string Model { get; set; }
        public string PadMediaType { get; set; }
        public string PadMedia { get; set; }
        public int PadThickness { get; set; }
        public double ExternalWidth { get; set; }
        public double ExternalHeight { get; set; }
        public double ExternalLength { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        public bool UseAlwaysDropletEliminator { get; set; }
        public double Altitude { get; set; }
        public double DropletEliminatorPressureDrop { get; set; }
        public double PanelPressureDrop { get; set; }
        public bool IsDropletEliminatorRequired { get; set; }
        public bool IncludeDropletEliminator { get; set; }
        public double TotalPressureDrop { get; set; }
        public double AirFlow { get; set; }
        public double EfficiencySat { get; set; }
        public double EffectiveSurface { get; set; }
        public double FaceVelocity { get; set; }
        public double InDryBulbTemp { get; set; }
        public double InWetBulbTemp { get; set; }
        public double InRelativeHumidity { get; set; }
        public double InAbsoluteHumidity { get; set; }
        public double OutWetBulbTemp { get; set; }
        public double OutDryBulbTemp { get; set; }
        public double OutAbsoluteHumidity { get; set; }
        public double OutRelativeHumidity { get; set; }
        public double EvaporatedWater { get; set; }
        public double EvaporatedWaterInLitresPerMin { get; set; }
        public double BleedOffWaterInLitresPerMin { get; set; }
        public double MaxCoolingTempDecrease { get; set; }
        public double InletAirDensity { get; set; }
        public double OutletAirDensity { get; set; }
        public int N300 { get; set; }
        public int N400 { get; set; }
        public int N500 { get; set; }
        public int N600 { get; set; }
        public double Irrigation300 { get; set; }
        public double Irrigation400 { get; set; }
        public double Irrigation500 { get; set; }
        public double Irrigation600 { get; set; }
        public double TotalIrrigation { get; set; }
        public int NumberOfCassettes { get; set; }
        public double WeightDry { get; set; }
        public double WeightWet { get; set; }
        public double TotalWaterConsumption { get; set; }
        public string WaterInletConnectionSize { get; set; }
        public string WaterOutletConnectionSize { get; set; }
        public double PumpConsumption { get; set; }
        public string PumpConnection { get; set; }
        public string InletWaterConnectionSideCode { get; set; }
        public string OutletWaterConnectionSideCode { get; set; }
        public double CassettesHeight { get; set; }
        /// <summary>
        /// IsVdi treats a count above zero as fitted, so zero and negative values both mean absent.
        /// </summary>
        public int Ac001 { get; set; }
        public int Ac002 { get; set; }
        public int Ac003 { get; set; }
        public int Ac004 { get; set; }
        public int Ac005 { get; set; }
        public int Ac006 { get; set; }
        public int Ac007 { get; set; }
        public int Ac008 { get; set; }
        public int Ac009 { get; set; }
        public int Ac010 { get; set; }
        public int Ac011 { get; set; }
        public int Ac012 { get; set; }
        public int Ac013 { get; set; }
        public int Ac014 { get; set; }
        public int Ac015 { get; set; }
        public int Ac016 { get; set; }
        public int Ac017 { get; set; }
        public int Ac018 { get; set; }
        public int Ac019 { get; set; }
        public int Ac020 { get; set; }
        public int Ac021 { get; set; }
        public int Ac022 { get; set; }
        public int Ac023 { get; set; }
        public int Ac030 { get; set; }
        public int Ac031 { get; set; }
        public int Ac032 { get; set; }
        public int Ac033 { get; set; }
        public int Ac034 { get; set; }
        public int Ac035 { get; set; }
        public double Hef2PriceList { get; set; }
        public double Hef2OptionsPriceList { get; set; }
        public double TotalPriceList { get; set; }

        /// <summary>
        /// These are private fields with no properties, so XML serialization leaves them out. After
        /// deserializing, every price reads 0 until SetPacNNN is called again. Their numbers match
        /// the Ac properties one to one, including the jump from 023 to 030. A new accessory code
        /// needs a field, a setter and a getter added here as well as its Ac property.
        /// </summary>
        private double _pac001;
        private double _pac002;
        private double _pac003;
        private double _pac004;
        private double _pac005;
        private double _pac006;
        private double _pac007;
        private double _pac008;
        private double _pac009;
        private double _pac010;
        private double _pac011;
        private double _pac012;
        private double _pac013;
        private double _pac014;
        private double _pac015;
        private double _pac016;
        private double _pac017;
        private double _pac018;
        private double _pac019;
        private double _pac020;
        private double _pac021;
        private double _pac022;
        private double _pac023;
        private double _pac030;
        private double _pac031;
        private double _pac032;
        private double _pac033;
        private double _pac034;
        private double _pac035;

        /// <summary>
        /// The setters store the value as given, with no range check, so negative values or NaN are
        /// kept.
        /// </summary>
        public void SetPac001(double price)
        {
            _pac001 = price;
        }

        public double GetPac001()
        {
            return _pac001;
        }

        public void SetPac002(double price)
        {
            _pac002 = price;
        }

        public double GetPac002()
        {
            return _pac002;
        }

        public void SetPac003(double price)
        {
            _pac003 = price;
        }

        public double GetPac003()
        {
            return _pac003;
        }

        public void SetPac004(double price)
        {
            _pac004 = price;
        }

        public double GetPac004()
        {
            return _pac004;
        }

        public void SetPac005(double price)
        {
            _pac005 = price;
        }

        public double GetPac005()
        {
            return _pac005;
        }

        public void SetPac006(double price)
        {
            _pac006 = price;
        }

        public double GetPac006()
        {
            return _pac006;
        }

        public void SetPac007(double price)
        {
            _pac007 = price;
        }

        public double GetPac007()
        {
            return _pac007;
        }

        public void SetPac008(double price)
        {
            _pac008 = price;
        }

        public double GetPac008()
        {
            return _pac008;
        }

        public void SetPac009(double price)
        {
            _pac009 = price;
        }

        public double GetPac009()
        {
            return _pac009;
        }

        public void SetPac010(double price)
        {
            _pac010 = price;
        }

        public double GetPac010()
        {
            return _pac010;
        }

        public void SetPac011(double price)
        {
            _pac011 = price;
        }

        public double GetPac011()
        {
            return _pac011;
        }

        public void SetPac012(double price)
        {
            _pac012 = price;
        }

        public double GetPac012()
        {
            return _pac012;
        }

        public void SetPac013(double price)
        {
            _pac013 = price;
        }

        public double GetPac013()
        {
            return _pac013;
        }

        public void SetPac014(double price)
        {
            _pac014 = price;
        }

        public double GetPac014()
        {
            return _pac014;
        }

        public void SetPac015(double price)
        {
            _pac015 = price;
        }

        public double GetPac015()
        {
            return _pac015;
        }

        public void SetPac016(double price)
        {
            _pac016 = price;
        }

        public double GetPac016()
        {
            return _pac016;
        }

        public void SetPac017(double price)
        {
            _pac017 = price;
        }

        public double GetPac017()
        {
            return _pac017;
        }

        public void SetPac018(double price)
        {
            _pac018 = price;
        }

        public double GetPac018()
        {
            return _pac018;
        }

        public void SetPac019(double price)
        {
            _pac019 = price;
        }

        public double GetPac019()
        {
            return _pac019;
        }

        public void SetPac020(double price)
        {
            _pac020 = price;
        }

        public double GetPac020()
        {
            return _pac020;
        }

        public void SetPac021(double price)
        {
            _pac021 = price;
        }

        public double GetPac021()
        {
            return _pac021;
        }

        public void SetPac022(double price)
        {
            _pac022 = price;
        }

        public double GetPac022()
        {
            return _pac022;
        }

        public void SetPac023(double price)
        {
            _pac023 = price;
        }

        public double GetPac023()
        {
            return _pac023;
        }

        public void SetPac030(double price)
        {
            _pac030 = price;
        }

        public double GetPac030()
        {
            return _pac030;
        }

        public void SetPac031(double price)
        {
            _pac031 = price;
        }

        public double GetPac031()
        {
            return _pac031;
        }

        public void SetPac032(double price)
        {
            _pac032 = price;
        }

        public double GetPac032()
        {
            return _pac032;
        }

        public void SetPac033(double price)
        {
            _pac033 = price;
        }

        public double GetPac033()
        {
            return _pac033;
        }

        public void SetPac034(double price)
        {
            _pac034 = price;
        }

        public double GetPac034()
        {
            return _pac034;
        }

        public void SetPac035(double price)
        {
            _pac035 = price;
        }

        public double GetPac035()
        {
            return _pac035;
        }


        public bool HasErrors()
        {
            // Any non-zero code counts as an error, negative codes included. ErrorDescription is
            // not consulted, so a description with a zero code still means no error.
            return ErrorCode != 0;
        }

        /// <summary>
        /// Recirculated water (RW) models are every model but the direct water ones (DW).
        /// </summary>
        public bool IsRecirculatedWaterModel()
        {
            // A null Model is read as empty, so a missing model counts as recirculated water. The
            // match ignores case and accepts any substring, so "DW" anywhere in the name makes a
            // direct water model; for example "X-DW-2" and "xdw" both match. ToUpper follows the
            // current culture.
            return !(Model ?? string.Empty).ToUpper().Contains("DW");
        }

        /// <summary>
        /// True when the unit carries the VDI equipment that the validation sets for 24 V or 230 V: for
        /// recirculated water the control with its sensor (AC002 + AC004 for 24 V, AC001 + AC003 for 230 V),
        /// for direct water the water valve (AC020 for 24 V, AC019 for 230 V).
        /// </summary>
        public bool IsVdi()
        {
            // The branch follows the model type, so the same accessory counts can give a different
            // answer when only Model changes.
            if (IsRecirculatedWaterModel())
            {
                // Both items of one voltage pair must be above zero. A single item, or a mix
                // across voltages such as AC002 with AC003, gives false.
                return (Ac002 > 0 && Ac004 > 0) || (Ac001 > 0 && Ac003 > 0);
            }
            // One valve alone is enough here. The control accessories AC001 to AC004 play no part
            // for direct water models.
            return Ac020 > 0 || Ac019 > 0;
        }
    }
}
