// Stand-in for PrineRix.Steam.SteamCalculator, the steam humidifier engine of another product (outside code, not in
// this repository and not served by any registry). Only 009's Diphusair methods use it and DalviLio's Main reaches
// none of them; it holds the members those methods call so that they compile. It has no product data: it accepts no
// password, and the calculation members it cannot carry out without that data throw NotSupportedException.
using System;
using System.Collections.Generic;

namespace PrineRix.Steam
{
    public class SteamCalculator
    {
        private readonly string _pwd;
        private readonly string _dataFilePath;

        public SteamCalculator(string pwd, string dataFilePath)
        {
            _pwd = pwd;
            _dataFilePath = dataFilePath;
        }

        /// <summary>The stand-in has no product data to check a password against: always false.</summary>
        public bool IsPwdCorrect()
        {
            return false;
        }

        public static SteamCalcDataIn CreateSteamCalcDataInByRhInAndRhOut(string model, int padThickness, double altitude,
            double airflow, double availableWidth, double availableHeight, double inletDryBulbTemp,
            double inletRelativeHumidity, double targetRelativeHumidity, double maxAbsorptionDistance)
        {
            var dataIn = new SteamCalcDataIn
            {
                Model = model,
                PadThickness = padThickness,
                Altitude = altitude,
                Airflow = airflow,
                AvailableWidth = availableWidth,
                AvailableHeight = availableHeight,
                InletDryBulbTemp = inletDryBulbTemp,
                InletRelativeHumidity = inletRelativeHumidity,
                MaxAbsorptionDistance = maxAbsorptionDistance
            };
            dataIn.SetLoadCalculationMode(LoadCalculationMode.OutputRelativeHumidity, targetRelativeHumidity);
            return dataIn;
        }

        public double GetRelativeHumidity(double dryBulbTemp, double absoluteHumidity, double altitude)
        {
            throw NoEngine();
        }

        public SteamCalcDataInValidateResult ValidateDataIn(SteamCalcDataIn dataIn)
        {
            throw NoEngine();
        }

        public List<SteamCalcDataIn> GetFeasibleDataIn(SteamCalcDataIn dataIn)
        {
            throw NoEngine();
        }

        public SteamCalcDataOut Calculate(SteamCalcDataIn dataIn)
        {
            throw NoEngine();
        }

        public double GetUpdatedPriceWithNewOptions(SteamCalcDataOut dataOut)
        {
            throw NoEngine();
        }

        private static Exception NoEngine()
        {
            return new NotSupportedException("PrineRix.Steam stand-in: the steam engine and its data are not part of this repository.");
        }
    }

    public class SteamCalcDataInValidateResult
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }

        public bool HasErrors()
        {
            return ErrorCode != 0;
        }
    }
}
