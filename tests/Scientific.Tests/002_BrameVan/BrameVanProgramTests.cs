using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Scientific.Tests.BrameVan
{
    /// <summary>
    /// Runs BrameVan.exe as a user does: mono, a folder that holds calnozadb.fsd, an input XML, an output path.
    /// </summary>
    public class BrameVanProgramTests
    {
        const string Password = "calnoza-sample";

        static string NewRunFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bramevan-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var file in new[] { "BrameVan.exe", "CalnoZa.dll", "calnozadb.fsd" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
            return dir;
        }

        static void Run(string dir, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "BrameVan.exe " + string.Join(" ", args))
            { WorkingDirectory = dir, UseShellExecute = false };
            using (var p = Process.Start(psi)) p.WaitForExit();
        }

        static string WriteInput(string dir, double airFlow, string humidity)
        {
            string path = Path.Combine(dir, "in.xml");
            File.WriteAllText(path, "<DataIn><PanelType>GLASPAD 790</PanelType><PanelThickness>200</PanelThickness>" +
                "<UnitSize>10</UnitSize><Altitude>0</Altitude><AirFlow>" + airFlow + "</AirFlow>" +
                "<DryBulbTemperature>32.5</DryBulbTemperature>" + humidity +
                "<IncludeDropletEliminator>false</IncludeDropletEliminator></DataIn>");
            return path;
        }

        static XElement Calculate(double airFlow, string humidity = "<RelativeHumidity>35</RelativeHumidity>")
        {
            string dir = NewRunFolder();
            Run(dir, Password, WriteInput(dir, airFlow, humidity), Path.Combine(dir, "out.xml"));
            return XElement.Load(Path.Combine(dir, "out.xml"));
        }

        static double D(XElement e, string name) => (double)e.Element(name);

        [Fact]
        public void Calculates_face_velocity_efficiency_and_outlet_temperature()
        {
            var o = Calculate(6000);
            Assert.Equal(0, (int)o.Element("ErrorCode"));
            Assert.Equal(Math.Round(6000 / 3600.0 / 0.48, 2), D(o, "FaceVelocity"));
            double v = D(o, "FaceVelocity");
            Assert.Equal(0.0429 * v * v - 3.8371 * v + 99.4, D(o, "Efficiency"), 6);
            double expectedOut = 32.5 - D(o, "Efficiency") / 100 * (32.5 - D(o, "InWetBulbTemp"));
            Assert.Equal(expectedOut, D(o, "OutDryBulbTemp"), 6);
            Assert.InRange(D(o, "InWetBulbTemp"), 20.5, 21.3);
            Assert.True(D(o, "OutAbsoluteHumidity") > D(o, "InAbsoluteHumidity"));
        }

        [Fact]
        public void Wet_bulb_input_is_kept_and_relative_humidity_computed()
        {
            var o = Calculate(6000, "<UseWetBulbTemperature>true</UseWetBulbTemperature><WetBulbTemperature>21</WetBulbTemperature>");
            Assert.Equal(21, D(o, "InWetBulbTemp"));
            Assert.InRange(D(o, "InRelativeHumidity"), 34, 37);
        }

        [Theory]
        [InlineData(6000, true)]   // 3.47 m/s: GlasPad needs the eliminator from 3 m/s
        [InlineData(4000, false)]  // 2.31 m/s
        public void Droplet_eliminator_required_flag_reaches_the_output(double airFlow, bool required)
        {
            var o = Calculate(airFlow);
            Assert.Equal(required, (bool)o.Element("IsDropletEliminatorRequired"));
            Assert.Equal(required, (bool)o.Element("IncludeDropletSeparator"));
            double expectedTotal = D(o, "PanelPressureDrop") + (required ? D(o, "DropletEliminatorPressureDrop") : 0);
            Assert.Equal(expectedTotal, D(o, "TotalPressureDrop"));
        }

        [Fact]
        public void Air_velocity_above_5_mps_gives_error_108()
        {
            var o = Calculate(10000);
            Assert.Equal(108, (int)o.Element("ErrorCode"));
            Assert.Contains("5 m/s", (string)o.Element("ErrorDescription"));
        }

        [Fact]
        public void Wrong_password_is_logged()
        {
            string dir = NewRunFolder();
            Run(dir, "wrong", WriteInput(dir, 6000, "<RelativeHumidity>35</RelativeHumidity>"), Path.Combine(dir, "out.xml"));
            Assert.False(File.Exists(Path.Combine(dir, "out.xml")));
            Assert.Contains("Error: Can't create HumCalculator object.", File.ReadAllText(Path.Combine(dir, "out.log")));
        }

        [Fact]
        public void Wrong_argument_count_writes_nothing()
        {
            string dir = NewRunFolder();
            Run(dir, Password, WriteInput(dir, 6000, ""));
            Assert.Empty(Directory.GetFiles(dir, "out.*"));
        }
    }
}
