using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calterex.Price;
using Calterex.Selection;
using Selleno.LordeRio;
using Xunit;

namespace Scientific.Tests.CoilSelection
{
    /// <summary>
    /// Selection keeps static state: loaded configurations by index, licences, the abort flag and
    /// the Progress event. Classes in this collection therefore run one at a time.
    /// </summary>
    [CollectionDefinition("Selection", DisableParallelization = true)]
    public class SelectionCollection { }

    [Collection("Selection")]
    public class SelectionLicenceTests
    {
        [Fact]
        public void SelectWithoutConfigurationIsRefusedWith1001()
        {
            SelectionOutput output = new SelectionOutput();
            // No test loads index 20, so the configuration check refuses.
            Selection.Select(Sel.HeaterInput(20), output);
            Assert.Equal(1001, output.ErrorNumber);
            // A refused selection leaves no product list.
            Assert.Null(output.SelectedProducts);
        }

        // With a configuration in place the price licence check refuses: the Price stand-in
        // never loads a licence.
        [Fact]
        public void SelectWithoutPriceLicenceIsRefusedWith1010()
        {
            // Each test uses its own configuration index and unloads it in finally, so no loaded
            // state leaks into another test.
            Sel.LoadConfiguration(19);
            try
            {
                SelectionOutput output = new SelectionOutput();
                Selection.Select(Sel.HeaterInput(19), output);
                Assert.Equal(1010, output.ErrorNumber);
                Assert.True(Selection.LicenseSelectionLoaded(19));
                // The selection licence for 19 is present, version 7, but the licences only count
                // as loaded together with a price licence.
                Assert.False(Selection.LicensesLoaded(19));
                Assert.Equal(7, Selection.GetLoadedSelectionLicenseVersion(19));
                // Reading the expiry date is refused with the same 1010.
                Assert.Equal(1010, Reflect.ErrorNumber(Assert.ThrowsAny<Exception>(() => Selection.GetExpireDate())));
            }
            finally
            {
                Sel.Unload(19);
            }
        }

        [Fact]
        public void LicenceFilesThatDoNotVerifyAreRefused()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Sixteen bytes that do not form a valid licence file.
                File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });
                Assert.ThrowsAny<Exception>(() => Selection.LoadSelectionLicenseFile("password", file, 3));
                // A failed load must leave index 3 unloaded.
                Assert.False(Selection.LicenseSelectionLoaded(3));
                Assert.ThrowsAny<Exception>(() => Selection.LoadSelectionLicenseFile("password", file + ".missing", 3));
                Assert.ThrowsAny<Exception>(() => Selection.LoadPriceLicenseFile("password", file));
                Assert.False(Selection.LicensePriceLoaded());
                // -1 stands for no price licence loaded.
                Assert.Equal(-1, Selection.GetLoadedPriceLicenseVersion());
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Run: after one Abort the flag stayed set, so every later Select would stop at its
        // first product. Select now clears it when it starts.
        [Fact]
        public void AbortStopsOnlyTheRunningSelection()
        {
            // Abort with no selection running still sets the flag.
            Selection.Abort();
            Assert.True((bool)Reflect.Get(typeof(Selection), "AbortSelectCoils"));
            // This Select is refused with 1001, yet it must clear the flag. The clearing therefore
            // happens before the configuration check.
            Selection.Select(Sel.HeaterInput(20), new SelectionOutput());
            Assert.False((bool)Reflect.Get(typeof(Selection), "AbortSelectCoils"));
        }
    }

    [Collection("Selection")]
    public class SelectionStepTests
    {
        [Theory]
        [InlineData("", 0)]
        [InlineData("ModeLoad", 3)]
        [InlineData("AirAtmosphericPressure", 22)]
        [InlineData("AirHumidityInlet", 29)]
        [InlineData("FldID", 31)]
        [InlineData("FldTemperatureInlet", 33)]
        public void InputValidationNamesTheFailingValue(string wrong, int errorNumber)
        {
            // Index 0 is never loaded, so validation runs without any configuration.
            SelectionInput input = Sel.HeaterInput(0);
            // Each case puts one field out of range and leaves the rest as HeaterInput builds
            // them, so the error number identifies that field alone.
            switch (wrong)
            {
                case "ModeLoad": input.ModeLoad = 4; break;
                case "AirAtmosphericPressure": input.AirAtmosphericPressure = 20000; break;
                case "AirHumidityInlet": input.AirHumidityInlet = 120; break;
                case "FldID": input.FldID = 3; break;
                case "FldTemperatureInlet": input.FldTemperatureInlet = 250; break;
            }
            Exception ex = Record.Exception(() => Reflect.Call(Sel.T("SelectionInputValidator"), "Validate", input));
            if (errorNumber == 0) Assert.Null(ex);
            else Assert.Equal(errorNumber, Reflect.ErrorNumber(ex));
        }

        // The string input expands into one product per allowed combination (Material 3 only
        // for model B), then the map logic sets geometry, length (a second product for 1500 mm),
        // tube material and the loop values.
        [Fact]
        public void StringInputExpandsAndMapLogicFillsTheProducts()
        {
            object config = Sel.LoadConfiguration(18);
            try
            {
                object variables = Reflect.Get(config, "variableCollection");
                SelectionInput input = Sel.HeaterInput(18);
                object initial = Reflect.Call(Sel.T("InputToProductDataConverter"), "Convert", input, variables);
                object stringInput = Reflect.Call(Sel.T("StringInputReader"), "Read", input.CustomStringInput, variables, true, true);
                // Expand works on a copy of the converted product.
                object products = Reflect.Call(Sel.T("StringInputToProductDataExpander"), "Expand", Reflect.Call(initial, "Copy"), stringInput, variables, true);
                // Three combinations come from the string input. Map logic later splits one of
                // them into two lengths, which gives four.
                Assert.Equal(3, ((IList)products).Count);

                // Phase 1 runs before phase 2, and phase 2 parses the product list that phase 1
                // returns.
                products = Reflect.Call(Sel.T("MapLogicParser"), "Parse", Reflect.Get(config, "mapLogicPhase1String"), products);
                products = Reflect.Call(Sel.T("MapLogicParser"), "Parse", Reflect.Get(config, "mapLogicPhase2Main"), products);
                string[] found = ((IEnumerable)products).Cast<object>().Select(p =>
                {
                    CoilInputNEW coil = (CoilInputNEW)Reflect.Get(p, "coilInput");
                    PriceInput price = (PriceInput)Reflect.Get(p, "priceInput");
                    return coil.GeometryID + "/" + coil.TubeMaterialID + "/" + coil.Length + "/" + price.Length + "/"
                        + string.Join(",", (List<double>)Sel.Path(p, "loopVariableData.rowCount")) + "/"
                        + string.Join(",", (List<double>)Sel.Path(p, "loopVariableData.finPitch"));
                }).ToArray();
                // Model A gives geometry 6 at 1200 and 1500 mm. The other model gives geometry 52
                // at 2000 mm, once per material 1 and 3. Coil and price lengths agree in every
                // product.
                Assert.Equal(new[] { "6/1/1200/1200/2,3/2.5,3", "6/1/1500/1500/2,3/2.5,3", "52/1/2000/2000/2,3/2.5,3", "52/3/2000/2000/2,3/2.5,3" }, found);

                // With both flags true, a string input lacking RowCount is refused, and the
                // message names the missing variable.
                Exception ex = Record.Exception(() => Reflect.Call(Sel.T("StringInputReader"), "Read", "Model=A;Material=1", variables, true, true));
                Assert.Contains("RowCount", ex.Message);
            }
            finally
            {
                Sel.Unload(18);
            }
        }

        // A mutual input holds when the coil input and the price input both carry the value.
        [Theory]
        [InlineData(1200, 1200, true)]
        [InlineData(1200, 1500, false)]
        [InlineData(1500, 1500, false)]
        public void MutualInputLogicComparesCoilAndPriceInput(double coilLength, double priceLength, bool valid)
        {
            object config = Sel.LoadConfiguration(17);
            try
            {
                object variables = Reflect.Get(config, "variableCollection");
                // MI.000 is tested against both lengths. For 1500/1500 both agree, but the value
                // is not 1200.
                object logic = Reflect.Call(Sel.T("LogicExpressionConverter"), "Convert", "MI.000=1200", variables, false);
                object product = Reflect.Call(Sel.T("InputToProductDataConverter"), "Convert", Sel.HeaterInput(17), variables);
                ((CoilInputNEW)Reflect.Get(product, "coilInput")).Length = coilLength;
                ((PriceInput)Reflect.Get(product, "priceInput")).Length = priceLength;
                Assert.Equal(valid, Reflect.Call(Sel.T("LogicExpressionValidator"), "Validate", logic, product));
            }
            finally
            {
                Sel.Unload(17);
            }
        }

        /// <summary>
        /// Case 2 fails only on MI.000&lt;2000 because 2000 is not below 2000. Case 3 passes on the
        /// second term alone, since 1500 &gt;= 1500.
        /// </summary>
        [Theory]
        [InlineData("(CI.002=101 OR CI.002=102) AND MI.000<2000", 101, 1500, true)]
        [InlineData("(CI.002=101 OR CI.002=102) AND MI.000<2000", 102, 2000, false)]
        [InlineData("CI.002!=101 OR MI.000>=1500", 101, 1500, true)]
        public void LogicExpressionsCombineTermsInOrder(string expression, int geometry, double length, bool valid)
        {
            object config = Sel.LoadConfiguration(16);
            try
            {
                object variables = Reflect.Get(config, "variableCollection");
                object logic = Reflect.Call(Sel.T("LogicExpressionConverter"), "Convert", expression, variables, false);
                object product = Reflect.Call(Sel.T("InputToProductDataConverter"), "Convert", Sel.HeaterInput(16), variables);
                ((CoilInputNEW)Reflect.Get(product, "coilInput")).GeometryID = geometry;
                ((CoilInputNEW)Reflect.Get(product, "coilInput")).Length = length;
                ((PriceInput)Reflect.Get(product, "priceInput")).Length = length;
                Assert.Equal(valid, Reflect.Call(Sel.T("LogicExpressionValidator"), "Validate", logic, product));
            }
            finally
            {
                Sel.Unload(16);
            }
        }

        /// <summary>
        /// The fixed outputs sit inside every default limit, so each range case moves exactly one
        /// value out. Manifold velocities of 1 are under the 1.5 maximum, and TR is 0.
        /// </summary>
        private static object Product(double capacity, double price, double surface = 1)
        {
            object product = Sel.New("ProductData");
            Reflect.Set(product, "coilInput", new CoilInputNEW { CoilType = 1, RowCount = 4 });
            Reflect.Set(product, "coilOutput", new CoilOutputNEW
            {
                Capacity = capacity, ExchangeSurface = surface, AirVelocity = 2.5, AirPressureDrop = 60, FldVelocityTubeLiquid = 1,
                FldPressureDrop = 20, FldVelocityManifoldInlet = 1, FldVelocityManifoldOutlet = 1, FldReynoldNumberInlet = 5000,
                ManifoldMaxVelocityInlet = 1.5, ManifoldMaxVelocityOutlet = 1.5, XT = 20, TR = 0
            });
            Reflect.Set(product, "priceOutput", new PriceOutput { Price = price, ExchangeSurface = surface });
            return product;
        }

        private static object LoopData(SelectionInput input)
        {
            // The loop data is built from the input and a product with zero capacity and price.
            return Reflect.Call(Sel.T("InputToSelectionLoopDataConverter"), "Convert", input, Product(0, 0));
        }

        [Theory]
        [InlineData("", true, "")]
        [InlineData("capacity low", false, "capacity TooLow")]
        [InlineData("air pressure drop high", false, "airPressureDrop TooHigh")]
        [InlineData("manifold velocity high", false, "fluidManifoldVelocity TooHigh")]
        [InlineData("manifold inlet velocity high", false, "fluidManifoldVelocity TooHigh")]
        [InlineData("TR high, rows fit", true, "TR 100 CustomerTR 1")]
        [InlineData("TR high, rows do not fit", false, "trlimit TooHigh")]
        public void RangeChecksJudgeEachLimit(string change, bool inRange, string detail)
        {
            SelectionInput input = Sel.HeaterInput(0);
            // A capacity of 50 lies in 40..60, and a pressure drop of 60 is below 100.
            input.LimitCapacityMin = 40; input.LimitCapacityMax = 60; input.LimitAirPressureDropMax = 100;
            object product = Product(50, 1000);
            CoilOutputNEW output = (CoilOutputNEW)Reflect.Get(product, "coilOutput");
            switch (change)
            {
                case "capacity low": output.Capacity = 30; break;
                case "air pressure drop high": output.AirPressureDrop = 150; break;
                // Both the inlet and the outlet manifold velocity report through the same
                // fluidManifoldVelocity status.
                case "manifold velocity high": output.FldVelocityManifoldOutlet = 2; break;
                case "manifold inlet velocity high": output.FldVelocityManifoldInlet = 2; break;
                // TR 150 over a 100 limit stays in range with XT 20. TR is then limited to 100 and
                // CustomerTR set to 1. With XT 25 the product is out of range instead.
                case "TR high, rows fit": input.LimitTRMax = 100; output.TR = 150; break;
                case "TR high, rows do not fit": input.LimitTRMax = 100; output.TR = 150; output.XT = 25; break;
            }
            object loopData = LoopData(input);
            object status = Reflect.Call(Sel.T("SelectionLoop+RangeStatusManager"), "GetRangeStatusProduct", product, loopData);
            Assert.Equal(inRange, Reflect.Call(Sel.T("SelectionLoop+RangeStatusManager"), "CheckIfProductIsInRange", product, status, loopData));
            // "TR 100 CustomerTR 1" compares parts 1 and 3 with TR and CustomerTR. Otherwise the
            // first word names a status field and the second gives its expected value.
            string[] parts = detail.Split(' ');
            if (parts[0] == "TR") Assert.Equal(parts[1] + " " + parts[3], output.TR + " " + output.CustomerTR);
            else if (parts[0] != "") Assert.Equal(parts[1], Reflect.Get(status, parts[0]).ToString());
        }

        [Theory]
        [InlineData(1, "C,B")]
        [InlineData(2, "A,C")]
        [InlineData(3, "C,A")]
        [InlineData(4, "C,A")]
        public void ProductsAreSortedAndCapped(int sorting, string expected)
        {
            SelectionInput input = Sel.HeaterInput(0);
            input.ResultSortType = sorting;
            // Three products go in; at most two come out.
            input.ResultCountMaximum = 2;
            object loopData = LoopData(input);
            // Set to match the three products passed in.
            Reflect.Set(loopData, "NumberOfProductsFound", 3);
            Type listType = typeof(List<>).MakeGenericType(Sel.T("ProductData"));
            IList products = (IList)Activator.CreateInstance(listType);
            foreach (object[] p in new[] { new object[] { "A", 60.0, 1200.0, 10.0 }, new object[] { "B", 40.0, 800.0, 6.0 }, new object[] { "C", 50.0, 800.0, 12.0 } })
            {
                object product = Product((double)p[1], (double)p[2], (double)p[3]);
                ((CoilOutputNEW)Reflect.Get(product, "coilOutput")).CoilCode = (string)p[0];
                products.Add(product);
            }
            IList sorted = (IList)Reflect.Call(Sel.T("ProductDataFilterAndSorter"), "FilterAndSort", products, loopData);
            Assert.Equal(expected, string.Join(",", sorted.Cast<object>().Select(p => ((CoilOutputNEW)Reflect.Get(p, "coilOutput")).CoilCode)));
        }

        // The end of Select on the coils of model A (1200 and 1500 mm, 2 rows of 16 tubes, fin
        // pitch 2.5 mm), computed by the steps after the coil's licence check: the price, the
        // coil code and the product code follow the computed coil.
        [Fact]
        public void PriceAndOutputsFollowTheComputedCoils()
        {
            object config = Sel.LoadConfiguration(14);
            try
            {
                object variables = Reflect.Get(config, "variableCollection");
                SelectionInput input = Sel.HeaterInput(14);
                // Restricting the input to model A, material 1 and 2 rows leaves the 1200 and 1500
                // mm coils.
                input.CustomStringInput = "Model=A;Material=1;RowCount=2";
                object products = Reflect.Call(Sel.T("StringInputToProductDataExpander"), "Expand",
                    Reflect.Call(Sel.T("InputToProductDataConverter"), "Convert", input, variables),
                    Reflect.Call(Sel.T("StringInputReader"), "Read", input.CustomStringInput, variables, true, true), variables, true);
                products = Reflect.Call(Sel.T("MapLogicParser"), "Parse", Reflect.Get(config, "mapLogicPhase1String"), products);
                products = Reflect.Call(Sel.T("MapLogicParser"), "Parse", Reflect.Get(config, "mapLogicPhase2Main"), products);
                object loopData = Reflect.Call(Sel.T("InputToSelectionLoopDataConverter"), "Convert", input, ((IList)products)[0]);
                Type loop = Sel.T("SelectionLoop");
                foreach (object product in (IList)products)
                {
                    foreach (string step in new[] { "RowCount", "FinPitch", "CircuitCount" })
                    {
                        // For the circuit count, the circuit or pass list must be built before
                        // index 0 of it can be chosen.
                        if (step == "CircuitCount") Reflect.Call(loop, "GetCircuitOrPassList", product, 0);
                        Reflect.Call(loop, "SetProductLoopVariable", product, Enum.Parse(Sel.T("LoopVariableType"), step), 0);
                    }
                    CoilInputNEW coilInput = (CoilInputNEW)Reflect.Get(product, "coilInput");
                    global::Calterex.LordeRio.Coil coil = Scientific.Tests.Calterex.CoilEngine.Create();
                    // Fin thickness depends on geometry, rows, fin material and pitch. It must be
                    // set after the loop variables and before the coil is computed.
                    coilInput.FinThickness = coil.GetFinThickness(coilInput.GeometryID, coilInput.RowCount, coilInput.FinMaterialID, coilInput.FinPitch);
                    Reflect.Call(loop, "SetCoilInputManifoldMode", product);
                    CoilOutputNEW coilOutput = new CoilOutputNEW();
                    Reflect.Call(coil, "ComputeChecked", coilInput, coilOutput, 1);
                    Reflect.Call(typeof(CoilNEW), "AddSelectionMembers", coilInput, coilOutput);
                    Reflect.Set(product, "coilOutput", coilOutput);
                    // The price reads the coilOutput that was just set, so it must come after the
                    // computation.
                    Reflect.Call(loop, "ComputePrice", product, loopData);
                }
                Reflect.Call(Sel.T("StringOutputMapper"), "Map", products, variables);
                object data = Sel.New("SelectionData");
                Reflect.Set(data, "configFileData", config);
                Reflect.Set(data, "selectionLoopData", loopData);
                Reflect.Set(data, "productsFinal", products);
                SelectionOutput output = (SelectionOutput)Reflect.Call(Sel.T("SelectionOutputGenerator"), "Generate", new SelectionOutput(), data);

                // Products keep the order 1200, then 1500.
                Assert.Equal(new[] { 1200.0, 1500.0 }, output.SelectedProducts.Select(p => p.priceInput.Length));
                foreach (SelectionProduct p in output.SelectedProducts)
                {
                    Assert.Equal(p.coilInput.Length, p.priceInput.Length);
                    Assert.InRange(p.Weight, 5, 50);
                    // The priced surface must lie within 5 % of the computed one.
                    Assert.InRange(p.priceOutput.ExchangeSurface, 0.95 * p.ExchangeSurface, 1.05 * p.ExchangeSurface);
                    Assert.EndsWith("-2R-16T-" + p.coilInput.Length + "-2.5", p.ProductNameCalterex);
                    // Capacity is given in kW after Math.Round, which rounds halves to even: 12500
                    // W gives "A-12kW".
                    Assert.Equal("A-" + Math.Round(p.Capacity / 1000) + "kW", p.ProductName);
                }
            }
            finally
            {
                Sel.Unload(14);
            }
        }

        // 4 products, 5 row counts and 10 fin pitches: product 1, row 2, fin pitch 3 is step
        // 2500 + 1000 + 150 of 10000.
        [Fact]
        public void ProgressIsSpreadOverProductsRowsAndFinPitches()
        {
            Type listType = typeof(List<>).MakeGenericType(Sel.T("ProductData"));
            IList products = (IList)Activator.CreateInstance(listType);
            for (int i = 0; i < 4; i++)
            {
                object product = Sel.New("ProductData");
                object loop = Sel.New("ProductData+LoopVariables");
                Reflect.Set(loop, "rowCount", new List<double> { 1, 2, 3, 4, 5 });
                Reflect.Set(loop, "finPitch", Enumerable.Range(1, 10).Select(x => (double)x).ToList());
                Reflect.Set(product, "loopVariableData", loop);
                products.Add(product);
            }
            List<Selection.ProgressInfo> reported = new List<Selection.ProgressInfo>();
            Selection.ProgressEvent handler = info => reported.Add(info);
            Selection.Progress += handler;
            try
            {
                Selection.ProgressInfo progress = new Selection.ProgressInfo();
                Reflect.Call(typeof(Selection), "TriggerProgressInformation", progress, Selection.ProgressStatus.Running, products, 1, 2, 3);
                // 10000 steps are split as 2500 per product, 500 per row count and 50 per fin
                // pitch, counted from 0: 2500 + 1000 + 150 = 3650.
                Assert.Equal(3650, progress.CurrentCalculationIndex);
                Reflect.Call(typeof(Selection), "TriggerProgressInformation", progress, Selection.ProgressStatus.Stopped);
                // Stopped jumps to the full 10000. Each call raises Progress once, hence two
                // reports.
                Assert.Equal(10000, progress.CurrentCalculationIndex);
                Assert.Equal(2, reported.Count);
            }
            finally
            {
                // Progress is static, so a handler left attached would collect reports from later
                // tests.
                Selection.Progress -= handler;
            }
        }
    }

    [Collection("Selection")]
    public class SellenoCoilInterfaceTests
    {
        // The selection's coil types live in Calterex.LordeRio: the fin pitch loop writes the
        // coil's FinDistance (and the price input's), the version is Calterex.LordeRio's, and
        // CoilNEW stays behind the coil's own licence.
        [Fact]
        public void CoilInterfaceIsJoinedToTheCoilLibrary()
        {
            object product = Sel.New("ProductData");
            Reflect.Set(product, "coilInput", new CoilInputNEW());
            Reflect.Set(product, "priceInput", new PriceInput());
            object loop = Sel.New("ProductData+LoopVariables");
            Reflect.Set(loop, "finPitch", new List<double> { 2.1, 3.2 });
            Reflect.Set(product, "loopVariableData", loop);
            object finPitch = Enum.Parse(Sel.T("LoopVariableType"), "FinPitch");
            // Index 1 takes 3.2 from the list and writes it to both the coil and the price input.
            Reflect.Call(Sel.T("SelectionLoop"), "SetProductLoopVariable", product, finPitch, 1);
            Assert.Equal(3.2, ((CoilInputNEW)Reflect.Get(product, "coilInput")).FinDistance);
            Assert.Equal(3.2, ((PriceInput)Reflect.Get(product, "priceInput")).FinDistance);

            // The reported version is the one of the assembly that holds Coil.
            Assert.Equal(typeof(global::Calterex.LordeRio.Coil).Assembly.GetName().Version, Selection.GetVersionLordeRioDLL());
            // Constructing CoilNEW without the coil's own licence throws 1012.
            Assert.Equal(1012, Reflect.ErrorNumber(Assert.ThrowsAny<Exception>(() => new CoilNEW())));
        }
    }

    [Collection("Selection")]
    public class SelectionInputControlTests
    {
        /// <summary>
        /// The first child holds one panel per variable, named "pnl" plus the variable, with the
        /// input control named after the variable.
        /// </summary>
        private static Control Input(Control control, string name) => control.Controls[0].Controls["pnl" + name].Controls[name];

        private static int ItemCount(Control control)
        {
            if (control is ComboBox comboBox) return comboBox.Items.Count;
            if (control is ListBox listBox) return listBox.Items.Count;
            // Any other control type is read through Properties.Items.Count.
            return (int)Sel.Path(control, "Properties.Items.Count");
        }

        // One input per string input variable; Material offers 3 only for model B, and the
        // CustomStringInput comes back as it was set.
        [Fact]
        public void ControlOffersValuesByLogicAndKeepsTheStringInput()
        {
            Sel.LoadConfiguration(15);
            try
            {
                using (Form form = new Form())
                {
                    Selection.SelectionInputControl control = new Selection.SelectionInputControl { Dock = DockStyle.Fill };
                    form.Controls.Add(control);
                    control.LoadConfigurationFile(15);
                    Assert.Equal(15, control.ConfigurationFileIndex);
                    Assert.IsType<ComboBox>(Input(control, "Model"));

                    // The string is given back unchanged, including the trailing semicolon.
                    control.CustomStringInput = "Model=A;Material=1;RowCount=2,3;";
                    Assert.Equal("Model=A;Material=1;RowCount=2,3;", control.CustomStringInput);
                    // Under model A, Material offers only 1. RowCount offers three values.
                    Assert.Equal(1, ItemCount(Input(control, "Material")));
                    Assert.Equal(3, ItemCount(Input(control, "RowCount")));

                    control.CustomStringInput = "Model=B;Material=1,3;RowCount=4;";
                    Assert.Equal("Model=B;Material=1,3;RowCount=4;", control.CustomStringInput);
                    // Model B adds material 3.
                    Assert.Equal(2, ItemCount(Input(control, "Material")));
                }
            }
            finally
            {
                Sel.Unload(15);
            }
        }

        // A value without logic (Material 1, as from an empty Logic cell) is offered beside the
        // values whose logic the input meets: 1 and 3 for model B.
        [Fact]
        public void ControlOffersValuesByLogicBesideValuesWithoutLogic()
        {
            object config = Sel.LoadConfiguration(13);
            try
            {
                object material = ((Array)Sel.Path(config, "variableCollection.SI")).GetValue(1);
                // Material is the second string input variable. Nulling the logic of its first
                // value must happen before LoadConfigurationFile(13), which builds the control
                // from this loaded configuration.
                Reflect.Set(((Array)Sel.Path(material, "stringInputDefinition.valuesWithLogic")).GetValue(0), "logic", null);
                using (Form form = new Form())
                {
                    Selection.SelectionInputControl control = new Selection.SelectionInputControl { Dock = DockStyle.Fill };
                    form.Controls.Add(control);
                    control.LoadConfigurationFile(13);
                    control.CustomStringInput = "Model=B;Material=1,3;RowCount=4;";
                    // Material 1 is offered without logic, and 3 is offered through model B.
                    Assert.Equal(2, ItemCount(Input(control, "Material")));
                }
            }
            finally
            {
                Sel.Unload(13);
            }
        }
    }
}
