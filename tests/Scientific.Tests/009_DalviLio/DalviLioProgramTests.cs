using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Scientific.Tests.DalviLio
{
    /// <summary>
    /// Runs DalviLio.exe as a user does: mono, the sample data file prinerixdb.fsd (password prinerix-sample),
    /// an input XML, an output path and the mode CALCULATEHEF2E.
    /// </summary>
    public class DalviLioProgramTests
    {
        /// <summary>
        /// Shared with the debug start, which writes it as the first line of TextData.txt.
        /// </summary>
        internal const string Password = "prinerix-sample";
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Each run gets its own temporary folder, so in.xml and out.xml never collide between
        /// runs. The extra elements go after the fixed 800 x 1100, 5000 m3/h, 32 C, 35 % case and
        /// before the closing DataIn.
        /// </summary>
        internal static string NewRunFolder(string inputElements)
        {
            string dir = Path.Combine(Path.GetTempPath(), "dalvilio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "in.xml"), "<?xml version=\"1.0\"?>\n<DataIn>\n" +
                "<Model>HEF2E</Model><PadThickness>100</PadThickness><AvailableWidth>800</AvailableWidth>\n" +
                "<AvailableHeight>1100</AvailableHeight><AirFlow>5000</AirFlow><DryBulbTemperature>32</DryBulbTemperature>\n" +
                "<RelativeHumidity>35</RelativeHumidity><InletWaterConnectionSideCode>1</InletWaterConnectionSideCode>\n" +
                "<OutletWaterConnectionSideCode>L</OutletWaterConnectionSideCode>\n" + inputElements + "\n</DataIn>\n");
            return dir;
        }

        static XElement Run(string password, string inputElements)
        {
            string dir = NewRunFolder(inputElements);
            // Argument order is exe, password, data file, input, output, mode. The password goes
            // in unquoted, so it must not contain spaces. in.xml and out.xml are relative and
            // resolve against WorkingDirectory.
            var psi = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\" in.xml out.xml CALCULATEHEF2E",
                Path.Combine(Bin, "DalviLio.exe"), password, Path.Combine(Bin, "prinerixdb.fsd")))
            { WorkingDirectory = dir, UseShellExecute = false };
            // There is no timeout, so a program that hangs also hangs the test. The exit code is
            // not checked; every result is judged from out.xml.
            using (var p = Process.Start(psi)) p.WaitForExit();
            // Even a refused run must write out.xml, because the wrong-password case reads its
            // error from here.
            return XElement.Load(Path.Combine(dir, "out.xml"));
        }

        /// <summary>
        /// The explicit XElement conversion throws when the element is absent, so a missing output
        /// fails instead of reading as 0.
        /// </summary>
        static double D(XElement e, string name) => (double)e.Element(name);

        [Fact]
        public void Calculates_product_code_face_velocity_and_prices()
        {
            var o = Run(Password, "<Ac005>1</Ac005><Ac016>1</Ac016>");
            Assert.Equal("DataOut", o.Name.LocalName);
            Assert.Equal(0, (int)o.Element("ErrorCode"));
            // 800 x 1100 available: unit 770 x 1015, Afo (770-170)(1015-215)/1e6 = 0.48 m2, no eliminator below 3.5 m/s
            Assert.Equal("HEF2E-RW-0770-1015-300-0-100-1-L", (string)o.Element("ProductCode"));
            Assert.Equal(Math.Round(5000 / 3600.0 / 0.48, 2), D(o, "FaceVelocity"));
            // Expects 800 + 168 + 200 = 1168. It is compared to 6 decimals because 350 * 0.48 is
            // not exact in binary.
            Assert.Equal(800 + 350 * 0.48 + 2 * 100, D(o, "Hef2PriceList"), 6);
            Assert.Equal(260 + 240, D(o, "Hef2OptionsPriceList"));      // AC005 pump, AC016.1 valve (width 570-770)
            // 500 is the options total asserted above.
            Assert.Equal(D(o, "Hef2PriceList") + 500, D(o, "TotalPriceList"), 6);
            // Evaporative cooling lowers the dry bulb but cannot reach the inlet wet bulb.
            Assert.True(D(o, "OutDryBulbTemp") < 32 && D(o, "OutDryBulbTemp") > D(o, "InWetBulbTemp"));
        }

        [Fact]
        public void MustBeVDI_line_of_the_input_forces_the_24V_control_and_sensor()
        {
            // MustBeVDI sits on its own indented line after Ac001. Ac001 is requested, but the
            // forced choice replaces it.
            var o = Run(Password, "<Ac001>1</Ac001>\n  <MustBeVDI>24</MustBeVDI>");
            Assert.Equal(0, (int)o.Element("ErrorCode"));
            // The requested Ac001 is dropped, and Ac002 and Ac004 are set instead.
            Assert.Equal(new[] { 0, 1, 0, 1 }, new[] { "Ac001", "Ac002", "Ac003", "Ac004" }.Select(n => (int)o.Element(n)));
            Assert.True((bool)o.Element("IsVDI"));
            Assert.Equal(450 + 110, D(o, "Hef2OptionsPriceList"));
        }

        [Fact]
        public void Wrong_password_fails_at_step_3()
        {
            var o = Run("wrong-password", "");
            // Failures are reported inside out.xml, prefixed with the step that failed.
            Assert.StartsWith("Error Step = 3;", (string)o.Element("ErrorDescription"));
        }
    }

    /// <summary>
    /// These tests change the process-wide current directory and watch Application.OpenForms, so
    /// they must not overlap other tests.
    /// </summary>
    [CollectionDefinition("DalviLio debug start", DisableParallelization = true)]
    public class DalviLioDebugStartCollection { }

    /// <summary>
    /// The debug start: no arguments, the five values read from TextData.txt in the current folder, each log
    /// line shown in a message box (closed here by a timer on the same thread, as a user clicks OK).
    /// </summary>
    [Collection("DalviLio debug start")]
    public class DalviLioDebugStartTests
    {
        [Fact]
        public void TextData_start_calculates_and_shows_each_log_line()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string dir = DalviLioProgramTests.NewRunFolder("");
            // The mode is lower case with surrounding spaces, and the run must still succeed.
            File.WriteAllLines(Path.Combine(dir, "TextData.txt"), new[]
                { DalviLioProgramTests.Password, Path.Combine(bin, "prinerixdb.fsd"), "in.xml", "out.xml", " calculatehef2e " });
            // Main is non-public and static. Passing no arguments selects the TextData.txt path.
            MethodInfo main = Assembly.LoadFrom(Path.Combine(bin, "DalviLio.exe")).GetType("DalviLio.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

            var shown = new HashSet<Form>();
            // A Windows Forms timer ticks through the message loop of this thread, which keeps
            // running while each log window waits modally inside Main.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // shown.Add is false for a form already seen, so each window is counted and closed
                // once. ToList copies first because Close changes OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(shown.Add).ToList()) f.Close();
            };
            // The current directory is process-wide and must be restored in finally, even when
            // Main throws.
            string cwd = Environment.CurrentDirectory;
            try
            {
                timer.Start();
                // Main reads TextData.txt and the relative in.xml and out.xml from here, so this
                // must be set before Invoke.
                Environment.CurrentDirectory = dir;
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                timer.Dispose();
            }

            Assert.Equal(3, shown.Count);   // reading the parameters, reading the input, finished
            var o = XElement.Load(Path.Combine(dir, "out.xml"));
            Assert.Equal("HEF2E-RW-0770-1015-300-0-100-1-L", (string)o.Element("ProductCode"));
        }
    }
}
