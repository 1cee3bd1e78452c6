using System;

namespace BrameVan
{
	/// <summary>
	/// Xml serializable version of HumDataOut
	/// </summary>
	[Serializable]
	public class DataOut
	{
		/// <summary>
		/// Error code, 0 if no error
		/// </summary>
		public int ErrorCode { get; set; }
		/// <summary>
		/// Error description, empty string if no error
		/// </summary>
		public string ErrorDescription { get; set; }
		/// <summary>
		/// Air flow value
		/// </summary>
		public double AirFlow { get; set; }
		/// <summary>
		/// Altitude value
		/// </summary>
		public double Altitude { get; set; }
		/// <summary>
		/// Effective surface value
		/// </summary>
		public double EffectiveSurface { get; set; }
		/// <summary>
		/// Face velocity value
		/// </summary>
		public double FaceVelocity { get; set; }
		/// <summary>
		/// Panel pressure drop value
		/// </summary>
		public double PanelPressureDrop { get; set; }
		/// <summary>
		/// Droplet eliminator pressure drop value
		/// </summary>
		public double DropletEliminatorPressureDrop { get; set; }
		/// <summary>
		/// Total pressure drop value
		/// </summary>
		public double TotalPressureDrop { get; set; }
		/// <summary>
		/// Evaporateed water value
		/// </summary>
		public double EvaporatedWater { get; set; }
		/// <summary>
		/// Efficiency value
		/// </summary>
		public double Efficiency { get; set; }
		/// <summary>
		/// Max cooling temperature decrease value
		/// </summary>
		public double MaxCoolingTempDecrease { get; set; }
		/// <summary>
		/// In dry bulb temperature value
		/// </summary>
		public double InDryBulbTemp { get; set; }
		/// <summary>
		/// Out dry bulb temperature
		/// </summary>
		public double OutDryBulbTemp { get; set; }
		/// <summary>
		/// In wet bulb temperature value
		/// </summary>
		public double InWetBulbTemp { get; set; }
		/// <summary>
		/// Out wet bulb temperature value
		/// </summary>
		public double OutWetBulbTemp { get; set; }
		/// <summary>
		/// In relative humidity value
		/// </summary>
		public double InRelativeHumidity { get; set; }
		/// <summary>
		/// Out relative humidity value
		/// </summary>
		public double OutRelativeHumidity { get; set; }
		/// <summary>
		/// In absolute humidity value
		/// </summary>
		public double InAbsoluteHumidity { get; set; }
		/// <summary>
		/// Out absolute humidity
		/// </summary>
		public double OutAbsoluteHumidity { get; set; }
		/// <summary>
		/// Is droplet eliminator required flag
		/// </summary>
		public bool IsDropletEliminatorRequired { get; set; }
		/// <summary>
		/// Include droplet eliminator flag
		/// </summary>
		public bool IncludeDropletSeparator { get; set; }
		/// <summary>
		/// Pump power value
		/// </summary>
		public int PumpPower { get; set; }

		/// <summary>
		/// Default constructor
		/// </summary>
		public DataOut()
		{
			// IMPORTANT
			// XmlSerializer class requires a parameterless constructor
		}

		/// <summary>
		/// Constructor, reads values from HumDataOut value
		/// </summary>
		/// <param name="humDataOut">Value that will be read</param>
		public DataOut(CalnoZa.HumDataOut humDataOut)
		{
			// Every field is copied at construction, so this object is a detached snapshot that
			// XmlSerializer can write without needing to serialize the engine type itself.
			ReadDataFromHumDataOut(humDataOut);
		}

		/// <summary>
		/// Reads data from HumDataOut
		/// </summary>
		/// <param name="dataOut">Value that will be read</param>
		private void ReadDataFromHumDataOut(CalnoZa.HumDataOut dataOut)
		{
			// Error fields are copied alongside the results; a reader of the XML should check
			// ErrorCode first, because the numeric values are written as the engine returned them
			// even when ErrorCode is not 0.
			ErrorCode = dataOut.ErrorCode;
			ErrorDescription = dataOut.ErrorDescription;
			AirFlow = dataOut.AirFlow;
			Altitude = dataOut.Altitude;
			EffectiveSurface = dataOut.EffectiveSurface;
			FaceVelocity = dataOut.FaceVelocity;
			PanelPressureDrop = dataOut.PanelPressureDrop;
			DropletEliminatorPressureDrop = dataOut.DropletEliminatorPressureDrop;
			TotalPressureDrop = dataOut.TotalPressureDrop;
			EvaporatedWater = dataOut.EvaporatedWater;
			Efficiency = dataOut.Efficiency;
			MaxCoolingTempDecrease = dataOut.MaxCoolingTempDecrease;
			InDryBulbTemp = dataOut.InDryBulbTemp;
			OutDryBulbTemp = dataOut.OutDryBulbTemp;
			InWetBulbTemp = dataOut.InWetBulbTemp;
			OutWetBulbTemp = dataOut.OutWetBulbTemp;
			InRelativeHumidity = dataOut.InRelativeHumidity;
			OutRelativeHumidity = dataOut.OutRelativeHumidity;
			InAbsoluteHumidity = dataOut.InAbsoluteHumidity;
			OutAbsoluteHumidity = dataOut.OutAbsoluteHumidity;
			// PumpPower is an int here, so it is copied as a whole number with no rounding step.
			PumpPower = dataOut.PumpPower;
			// A property added to this class also needs an assignment in this method; otherwise it
			// is serialized with its type default (0, false or null).
			IncludeDropletSeparator = dataOut.IncludeDropletSeparator;
			IsDropletEliminatorRequired = dataOut.IsDropletEliminatorRequired;
		}
	}
}
