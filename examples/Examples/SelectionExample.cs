using System;
using System.IO;
using System.Windows.Forms;
using Calterex.Selection;

namespace Examples
{
    /// <summary>
    /// Calterex.Selection as its host uses it (run under Xvfb): version queries, licence loading
    /// (refused here: no selection or price licence file exists), a Form showing the
    /// SelectionInputControl, and Select (refused: no configuration is loaded).
    /// </summary>
    public static class SelectionExample
    {
        public static void Run(string[] args)
        {
            Console.WriteLine("Calterex.Selection " + Selection.GetVersion() + ", Calterex.LordeRio " + Selection.GetVersionLordeRioDLL()
                + ", Calterex.Price " + Selection.GetVersionPriceDLL());

            string licenceFile = Path.Combine(Path.GetTempPath(), "Calterex.Selection.lic");
            // Try reports a refusal and carries on. Without licences the example still reaches the
            // form and Select.
            Try("Selection licence file " + licenceFile, () => Selection.LoadSelectionLicenseFile("selection password", licenceFile, 0));
            Try("Price licence file", () => Selection.LoadPriceLicenseFile("price password"));
            Console.WriteLine("Licences loaded: " + Selection.LicensesLoaded(0) + " (selection licence version " + Selection.GetLoadedSelectionLicenseVersion(0)
                + ", price licence version " + Selection.GetLoadedPriceLicenseVersion() + ")");
            Try("Expiry date", () => Console.WriteLine("Expires " + Selection.GetExpireDate()));

            using (Form form = new Form { Text = "Coil selection", Width = 420, Height = 300 })
            {
                Selection.SelectionInputControl inputControl = new Selection.SelectionInputControl { Dock = DockStyle.Fill, ConfigurationFileInfoVisible = true };
                form.Controls.Add(inputControl);
                inputControl.LoadConfigurationFile(0);
                form.Show();
                // Show creates the window, and DoEvents lets it handle its pending messages before
                // its child controls are counted below.
                Application.DoEvents();
                // Controls[0] needs the input control to hold at least one child. Otherwise the
                // indexer throws ArgumentOutOfRangeException.
                Console.WriteLine("Form shown with SelectionInputControl: configuration index " + inputControl.ConfigurationFileIndex
                    + ", " + inputControl.Controls[0].Controls.Count + " child controls, CustomStringInput \"" + inputControl.CustomStringInput + "\"");
                form.Close();
            }

            // The handler goes on the static event before Select, so progress reports from that
            // call are printed. It stays subscribed afterwards.
            Selection.Progress += info => Console.WriteLine("Progress: " + info.Status + " " + info.CurrentCalculationIndex + "/" + info.TotalCalculationCount);
            SelectionInput input = new SelectionInput
            {
                ConfigurationFileIndex = 0, ErrorThrowException = 1, CoilTypeID = 1, ModeFluidFlow = 2,
                AirTemperatureInlet = -5, AirHumidityInlet = 80, AirVolumetricFlowInlet = 5000,
                FldID = 1, FldTemperatureInlet = 80, FldTemperatureOutlet = 60,
                CustomStringInput = "RowCount=2,3;FinPitch=2.5"
            };
            SelectionOutput output = new SelectionOutput();
            Selection.Select(input, output);
            Console.WriteLine("Select: error " + output.ErrorNumber + ": " + output.ErrorDescription);
        }

        private static void Try(string what, Action action)
        {
            try
            {
                action();
                Console.WriteLine(what + ": loaded");
            }
            catch (Exception ex)
            {
                // Read by reflection because the refusals may come as different exception types.
                // The error number is printed only when the exception has an ErrorNumber property
                // with a non-null value.
                object number = ex.GetType().GetProperty("ErrorNumber")?.GetValue(ex);
                // Newlines are flattened so that each refusal stays on one console line.
                Console.WriteLine(what + " refused" + (number != null ? " (error " + number + ")" : "") + ": " + ex.Message.Replace(Environment.NewLine, " "));
            }
        }
    }
}
