using System;

namespace PrineRix.MediaPadEvaporative
{
    /// <summary>
    /// Input of a HEF2 media pad calculation (XML-serializable). MustBeVDI is not serialized: the host
    /// reads it from the input text and hands it over with SetMusBeVdi.
    /// </summary>
    [Serializable]
    public class DataIn
    {
        public string Model { get; set; }
        public int PadThickness { get; set; }
        /// <summary>1 to always include the droplet eliminator.</summary>
        public int UseAlwaysDropletEliminator { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        /// <summary>When width or height is 0 or less, the geometry is chosen from the available size.</summary>
        public double ExternalWidth { get; set; }
        public double ExternalHeight { get; set; }
        public double Altitude { get; set; }
        /// <summary>Air flow in m3/h.</summary>
        public double AirFlow { get; set; }
        public double DryBulbTemperature { get; set; }
        public double WetBulbTemperature { get; set; }
        public double RelativeHumidity { get; set; }
        /// <summary>True: the inlet air is given by its wet bulb temperature, otherwise by its relative humidity.</summary>
        public bool UseWetBulbTemperature { get; set; }
        public string InletWaterConnectionSideCode { get; set; }
        public string OutletWaterConnectionSideCode { get; set; }

        // Accessories: 1 = included.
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

        private int _mustBeVdi;

        public bool UseAlwaysDroplet()
        {
            return UseAlwaysDropletEliminator > 0;
        }

        /// <summary>
        /// Sets the VDI voltage the unit must meet: 24 or 230 (V); any other value means none.
        /// </summary>
        public void SetMusBeVdi(int mustBeVdi)
        {
            _mustBeVdi = mustBeVdi;
        }

        public int MustBeVdi()
        {
            return _mustBeVdi;
        }

        public bool IsVdiRequired()
        {
            return _mustBeVdi == 24 || _mustBeVdi == 230;
        }

        /// <summary>
        /// Recirculated water (RW) models are every model but the direct water ones (DW).
        /// </summary>
        public bool IsRecirculatedWaterModel()
        {
            return !(Model ?? string.Empty).ToUpper().Contains("DW");
        }

        public bool HasOptionalAccessories()
        {
            return Ac001 > 0 || Ac002 > 0 || Ac003 > 0 || Ac004 > 0 || Ac005 > 0 || Ac006 > 0 || Ac007 > 0 ||
                   Ac008 > 0 || Ac009 > 0 || Ac010 > 0 || Ac011 > 0 || Ac012 > 0 || Ac013 > 0 || Ac014 > 0 ||
                   Ac015 > 0 || Ac016 > 0 || Ac017 > 0 || Ac018 > 0 || Ac019 > 0 || Ac020 > 0 || Ac021 > 0 ||
                   Ac022 > 0 || Ac023 > 0 || Ac030 > 0 || Ac031 > 0 || Ac032 > 0 || Ac033 > 0 || Ac034 > 0 ||
                   Ac035 > 0;
        }
    }
}
