using System;

namespace BrameVan
{
	/// <summary>
	/// C# XML serializable version of HumDataIn.
	/// We need the XML serializable version because of XmlSerializer class.
	/// </summary>
	[Serializable]
	public class DataIn
	{
		/// <summary>
		/// Type of the panel. One of "ProCelDek 790", "GlasPad 790", "DEKdek 60" or "KuBe-CELdek"
		/// </summary>
		public string PanelType { get; set; }
		/// <summary>
		/// Thickness of the panel as string. Eg. 100, 200, ....
		/// </summary>
		public string PanelThickness { get; set; }
		/// <summary>
		/// Unit size. Eg. 5, 10, 14, ...
		/// </summary>
		public string UnitSize { get; set; }
		/// <summary>
		/// Altitude where the equipment is installed in meters
		/// </summary>
		public double Altitude { get; set; }
		/// <summary>
		/// Air flow in m3/h
		/// </summary>
		public double AirFlow { get; set; }
		/// <summary>
		/// Dry bulb temperature in 'C
		/// </summary>
		public double DryBulbTemperature { get; set; }
		/// <summary>
		/// Relative humidity in %
		/// </summary>
		public double RelativeHumidity { get; set; }
		/// <summary>
		/// If True the calculation is doing with wet bulb temperature instead of RelativeHumidity
		/// </summary>
		public bool UseWetBulbTemperature { get; set; }
		/// <summary>
		/// Wet bulb temperature in 'C
		/// </summary>
		public double WetBulbTemperature { get; set; }
		/// <summary>
		/// Include droplet separator flag. If true droplet separator required.
		/// </summary>
		public bool IncludeDropletEliminator { get; set; }

		/// <summary>
		/// Creates an instance on HumDataIn from the current object
		/// </summary>
		/// <returns>Returns the created HumDataIn instance</returns>
		internal CalnoZa.HumDataIn CreateHumDataIn()
		{
			// Crate method return value
			CalnoZa.HumDataIn humDataIn = new CalnoZa.HumDataIn();

			// Set input values
			humDataIn.PanelType = PanelType;
			// Thickness and unit size are kept as strings and passed through unparsed, so any
			// check on them is left to the engine.
			humDataIn.PanelThickness = PanelThickness;
			humDataIn.UnitSize = UnitSize;
			// CreateDefaultHumDataIn never sets Altitude, so files made from it carry 0.
			humDataIn.Altitude = Altitude;
			humDataIn.AirFlow = AirFlow;
			humDataIn.DryBulbTemperature = DryBulbTemperature;
			// Only one humidity input reaches the engine: wet bulb temperature when the flag is
			// set, otherwise relative humidity. The other HumDataIn property keeps whatever value
			// a new HumDataIn starts with.
			if (UseWetBulbTemperature)
			{
				humDataIn.WetBulbTemperature = WetBulbTemperature;
			}
			else
			{
				humDataIn.RelativeHumidity = RelativeHumidity;
			}
			
			humDataIn.IncludeDropletEliminator = IncludeDropletEliminator;

			return humDataIn;
		}
	}
}
