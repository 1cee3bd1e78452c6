// Stand-in for Calterex.Price, the maker's separate price library that Calterex.Selection
// calls (not in the repository, served by no registry). Its licence loading always refuses:
// no licence file is read into it, LicenseFileLoaded stays false. Compute works the price,
// weight and exchange surface out of the input's dimensions, materials and options with a
// nominal fin block (tube spacing 25 mm, row spacing 21.65 mm, tube 9.52 mm) and list prices
// of our own per kg and per part.
using System;
using System.IO;

namespace Calterex.Price
{
    public static class Price
    {
        /// <summary>
        /// True once a licence file has been verified; never in this stand-in.
        /// </summary>
        public static bool LicenseFileLoaded { get; private set; }

        /// <summary>
        /// Refuses: the stand-in verifies no licence file.
        /// </summary>
        public static void LoadLicensefile(string Password)
        {
            Refuse();
        }

        public static void LoadLicensefile(string Password, string Path)
        {
            Refuse();
        }

        public static void LoadLicensefile(string Password, Stream Stream)
        {
            Refuse();
        }

        private static void Refuse()
        {
            LicenseFileLoaded = false;
            throw new Exception("Price licence file could not be verified; no price licence is loaded.");
        }

        /// <summary>
        /// Version of the loaded price configuration; -1 while none is loaded.
        /// </summary>
        public static int GetLoadedConfigurationVersion()
        {
            return -1;
        }

        /// <summary>
        /// Expiry date of the loaded licence; DateTime.MinValue while none is loaded.
        /// </summary>
        public static DateTime GetExpireDate()
        {
            return DateTime.MinValue;
        }

        private const double TubeSpacing = 0.025;      // m
        private const double RowSpacing = 0.02165;    // m
        private const double TubeOuterDiameter = 0.00952; // m

        /// <summary>
        /// Works out price, weight (kg) and exchange surface (m²) of one coil.
        /// </summary>
        public static void Compute(PriceInput input, PriceOutput output)
        {
            output.ErrorNumber = 0;
            output.ErrorDescription = "";
            try
            {
                if (input.Length <= 0 || input.TubeCount <= 0 || input.RowCount <= 0 || input.FinDistance <= 0)
                    throw new PriceException(1, "Length, tube count, row count and fin distance must be above zero.");

                double length = input.Length / 1000;
                double height = input.TubeCount * TubeSpacing;
                double depth = input.RowCount * RowSpacing;
                double tubes = input.TubeCount * input.RowCount;

                // fins
                double finCount = Math.Floor(length / (input.FinDistance / 1000));
                double finArea = height * depth - tubes * Math.PI * TubeOuterDiameter * TubeOuterDiameter / 4;
                double finThickness = (input.FinThickness > 0 ? input.FinThickness : 0.12) / 1000;
                double finMass = finCount * finArea * finThickness * Material.Aluminium.Density;
                double surface = 2 * finCount * finArea
                    + Math.PI * TubeOuterDiameter * (length - finCount * finThickness) * tubes;

                // tubes and bends
                Material tube = Material.Get(input.TubeMaterialID);
                double tubeThickness = (input.TubeThickness > 0 ? input.TubeThickness : 0.35) / 1000;
                double tubeMass = Math.PI * (TubeOuterDiameter - tubeThickness) * tubeThickness
                    * (length + 0.05) * tubes * tube.Density;

                // manifolds: inlet and outlet per set, as high as the block, wall 2 mm
                Material manifold = Material.Get(input.ManifoldMaterialID);
                int sets = Math.Max(1, input.ManifoldSetCount);
                double manifoldDiameter = (input.ManifoldDiameter > 0 ? input.ManifoldDiameter : 28) / 1000;
                double pipeLength = 2 * sets * height
                    + (input.ManifoldConnectionPipeLength + input.ManifoldOutConnectionPipeLength) / 1000;
                double manifoldMass = Math.PI * manifoldDiameter * 0.002 * pipeLength * manifold.Density;

                // frame: two side plates of 1.5 mm
                Material frame = Material.Get(input.FrameMaterialID);
                double frameMass = 2 * height * depth * 0.0015 * frame.Density;

                double price = finMass * Material.Aluminium.PricePerKg + tubeMass * tube.PricePerKg
                    + manifoldMass * manifold.PricePerKg + frameMass * frame.PricePerKg;
                double weight = finMass + tubeMass + manifoldMass + frameMass;

                // options
                double panWidth = depth + 0.1;
                AddPlate(input.OptionDrainPanInstalled, input.OptionDrainPanMaterialID, length * panWidth, input.OptionDrainPanThickness, ref price, ref weight);
                AddPlate(input.OptionMiddleDrainPanInstalled, input.OptionMiddleDrainPanMaterialID, length * panWidth, input.OptionMiddleDrainPanThickness, ref price, ref weight);
                AddPlate(input.OptionManifoldProtectionInstalled, input.OptionManifoldProtectionMaterialID,
                    input.OptionManifoldProtectionWidth / 1000 * input.OptionManifoldProtectionHeight / 1000, input.OptionManifoldProtectionThickness, ref price, ref weight);
                AddPlate(input.OptionCurveProtectionPlateInstalled, input.OptionCurveProtectionPlateMaterialID,
                    input.OptionCurveProtectionPlateWidth / 1000 * input.OptionCurveProtectionPlateHeight / 1000, input.OptionCurveProtectionPlateThickness, ref price, ref weight);
                AddPlate(input.CoverInstalled, input.CoverMaterialID, 2 * length * depth, 1.0, ref price, ref weight);
                if (input.OptionDrainPlugInstalled == 1) price += 6;
                if (input.OptionAirVentsInstalled == 1) price += 2 * 9 * sets;
                if (input.OptionDriftEliminatorInstalled == 1) price += 120 * length * height;
                price += 35 * input.OptionByPassCount;

                // labour: brazing per circuit, expanding per tube, per distributor set
                price += 1.8 * input.CircuitCount + 0.6 * tubes + 25 * input.DistributorSetCount + 40;

                output.Price = Math.Round(price, 2);
                output.Weight = Math.Round(weight, 2);
                output.ExchangeSurface = Math.Round(surface, 3);
            }
            catch (PriceException ex)
            {
                output.ErrorNumber = ex.ErrorNumber;
                output.ErrorDescription = ex.Message;
                if (input.ErrorThrowException == 0) throw new Exception(ex.Message);
            }
        }

        private static void AddPlate(int installed, int materialID, double area, double thickness, ref double price, ref double weight)
        {
            if (installed != 1) return;
            Material material = Material.Get(materialID);
            double mass = area * (thickness > 0 ? thickness : 1.0) / 1000 * material.Density;
            weight += mass;
            price += mass * material.PricePerKg;
        }

        private class PriceException : Exception
        {
            public int ErrorNumber;
            public PriceException(int errorNumber, string message) : base(message) { ErrorNumber = errorNumber; }
        }

        /// <summary>
        /// Material IDs as the coil library numbers them: 1 copper, 2 galvanised steel,
        /// 3 stainless steel, 4 aluminium; 0 or another ID: galvanised steel.
        /// </summary>
        private class Material
        {
            public double Density;    // kg/m³
            public double PricePerKg;
            private Material(double density, double pricePerKg) { Density = density; PricePerKg = pricePerKg; }

            public static readonly Material Copper = new Material(8960, 9.0);
            public static readonly Material Steel = new Material(7850, 1.6);
            public static readonly Material Stainless = new Material(8000, 4.5);
            public static readonly Material Aluminium = new Material(2700, 3.8);

            public static Material Get(int id)
            {
                switch (id)
                {
                    case 1: return Copper;
                    case 3: return Stainless;
                    case 4: return Aluminium;
                    default: return Steel;
                }
            }
        }
    }
}
