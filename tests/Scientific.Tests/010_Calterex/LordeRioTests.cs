using System;
using System.Reflection;
using Calterex.LordeRio;
using Calterex.LordeRio.Business;
using Calterex.LordeRio.Order;
using Xunit;

namespace Scientific.Tests.Calterex
{
    public class LordeRioLicenceTests
    {
        // Coil's constructor runs VerifyLicense; the licence runtime's stand-in never licenses,
        // so a host gets the coil's own refusal: LordeRioDLLexpired, error 1012, also when a
        // licence file lies in the working folder.
        [Theory]
        [InlineData("calculator", false)]
        [InlineData("coil", false)]
        [InlineData("coil", true)]
        public void ConstructionIsRefusedWithoutLicence(string what, bool licenceFile)
        {
            if (licenceFile) System.IO.File.WriteAllText("LordeRioDLL.lic", "not a licence");
            Exception ex;
            try
            {
                ex = Assert.ThrowsAny<Exception>(() =>
                {
                    if (what == "calculator") new Calculator(); else new Coil();
                });
            }
            finally
            {
                if (licenceFile) System.IO.File.Delete("LordeRioDLL.lic");
            }
            Assert.Equal("CalterexException", ex.GetType().Name);
            Assert.Equal(1012, ex.GetType().GetProperty("ErrorNumber").GetValue(ex));
            Assert.Equal("LordeRioDLLexpired", ex.GetType().GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(ex).ToString());
        }
    }

    [Collection("Calterex coil database")]
    public class LordeRioOrderTests
    {
        // A standard heater order (OrderType 0) with every parameter it requires.
        internal static OrderData HeaterOrder()
        {
            return new OrderData
            {
                CoilName = "AHU 1 heater", OrderType = 0, DeliveryDate = "15.03.2027",
                CircuitCount = 8, ConnectionSide = 1, FinDistance = 2.5, FinMaterial = 0, FinThickness = 0.12, FinType = 1,
                Fluid = 2, Geometry = 2522, LengthFinned = 1200, RowCount = 2, TubeCount = 16, TubeDiameter = 38,
                TubeMaterial = 0, TubeThickness = 0.35, ManifoldConnectionPipeDiameter = 12, ManifoldConnectionPipeLength = 150,
                ManifoldMaterial = 2, PaintMaterial = 0, PaintType = 0, PlateEndMaterial = 1, PlateEndThickness = 1.5,
                PlateUpBottomHeight = 0, PlateUpBottomMaterial = 1, PlateUpBottomThickness = 1.5, Quantity = 1,
                ManifoldSetsCount = 1, Manifold1InletConnectionPipeDiameter = 34, Manifold1OutletConnectionPipeDiameter = 34
            };
        }

        [Fact]
        public void ValidatesGoodHeaterOrder()
        {
            new Order().Validate(HeaterOrder());
        }

        [Theory]
        [InlineData("DeliveryDate", "31.13.2027", "delivery date is incorrect")]
        [InlineData("DeliveryDate", "soon", "delivery date is incorrect")]
        [InlineData("RowCount", 25.0, "\"RowCount\" should have a value lower or equal to 20")]
        [InlineData("CircuitCount", 0.0, "\"CircuitCount\" should have a value higher or equal to 1")]
        [InlineData("FinThickness", 0.17, "\"FinThickness\" has an invalid value")]
        [InlineData("FinMaterial", null, "\"FinMaterial\" cannot be NULL")]
        public void RejectsBadOrder(string name, object value, string message)
        {
            OrderData data = HeaterOrder();
            typeof(OrderData).GetProperty(name).SetValue(data, value);
            Exception ex = Assert.ThrowsAny<Exception>(() => new Order().Validate(data));
            Assert.Contains(message, ex.Message);
        }

        // A special order (OrderType 1) needs a parameter only when every condition of its
        // requirement holds: the circuits of manifold 1 when a set count (0 to 4) is given, the
        // inlet type of manifold 2 with two sets or more that are not equal to the first (2).
        [Theory]
        [InlineData("CircuitCountManifold1", null, null, false)]
        [InlineData("Manifold2InletType", 2.0, 2.0, true)]
        [InlineData("Manifold2InletType", 2.0, 1.0, false)]
        public void RequiresParameterWhenItsConditionsHold(string name, double? setCount, double? equalToFirst, bool required)
        {
            OrderData data = new OrderData { OrderType = 1, ManifoldSetsCount = setCount, ManifoldsAreEqualToFirst = equalToFirst };
            Assert.Equal(required, new Order().ValidateIfParameterRequired(data, Order.OrderParameters.Find(p => p.Name == name)));
        }

        // CopyToCoilInput builds the geometry name from geometry, tube diameter, fin type and tube
        // material and looks it up in its table of geometry ids.
        [Theory]
        [InlineData(2522, 38, 1, 0, 6, 2)]    // F 25x22-3/8 C S, copper
        [InlineData(2512, 38, 2, 0, 25, 2)]   // M 25x12-3/8 F S
        [InlineData(2525, 38, 1, 0, 28, 2)]   // M 25x25-3/8 C S
        [InlineData(3228, 12, 1, 0, 34, 2)]   // F 32x28-1/2 C S
        [InlineData(4035, 12, 2, 2, 52, 2)]   // M 40x35-1/2 F G, grooved copper
        [InlineData(2519, 38, 2, 3, 4, 1)]    // M 25x19-3/8 F S, aluminium tube
        [InlineData(3228, 12, 2, 4, 36, 6)]   // F 32x28-1/2 F S, stainless tube
        public void CopiesHeaterOrderToCoilInput(int geometry, int tubeDiameter, int finType, int tubeMaterial, int geometryId, int tubeMaterialId)
        {
            OrderData data = HeaterOrder();
            data.Geometry = geometry; data.TubeDiameter = tubeDiameter; data.FinType = finType; data.TubeMaterial = tubeMaterial;
            CoilInput input = new CoilInput();
            new Order().CopyToCoilInput(data, input);
            Assert.Equal(geometryId, input.GeometryID);
            Assert.Equal(tubeMaterialId, input.TubeMaterialID);
            Assert.Equal(1, input.FinMaterialID);
            Assert.Equal(1, input.ModeManifold);
            Assert.Equal(26.9, input.ManifoldInletDiameter);
            Assert.Equal(8, input.CircuitCount);
        }

        [Fact]
        public void CopiesHeaterFromCoilInputOutputAndBack()
        {
            CoilInput input = new CoilInput { CoilType = 1, TubeMaterialID = 2, FinMaterialID = 1, ManifoldSetCount = 2, TubeCount = 16, RowCount = 2, Length = 1200, FinDistance = 2.5 };
            CoilOutput output = new CoilOutput { GeometryName = "F 25x22-3/8 C S", CircuitCount = 8, PassCount = 4, FinThickness = 0.12, TubeThickness = 0.35, ManifoldDiameterInlet = 28, ManifoldDiameterOutlet = 42.2 };
            OrderData data = new OrderData();
            Order order = new Order();
            order.CopyFromCoilInputOutput(input, output, data);
            Assert.Equal(2522, data.Geometry);
            Assert.Equal(38, data.TubeDiameter);
            Assert.Equal(1, data.FinType);
            Assert.Equal(0, data.TubeMaterial);
            Assert.Equal(2, data.Fluid);
            Assert.Equal(28, data.Manifold2InletMainPipeDiameter);
            Assert.Equal(114, data.Manifold1OutletConnectionPipeDiameter);
            Assert.Equal(4, data.CircuitCountManifold2);

            CoilInput back = new CoilInput();
            order.CopyToCoilInput(data, back);
            Assert.Equal(6, back.GeometryID);
            Assert.Equal(2, back.TubeMaterialID);
            Assert.Equal(42.2, back.ManifoldOutletDiameter);
        }

        // A heater computed with the default manifold set count 0 is ordered as one set carrying
        // all its circuits; Validate copies the coil into the order first.
        [Fact]
        public void ValidatesComputedHeaterWithDefaultSetCount()
        {
            CoilInput input = CoilJobTests.Heater();
            input.ManifoldSetCount = 0;
            CoilOutput output = CoilEngine.Compute(input);
            OrderData data = HeaterOrder();
            new Order().Validate(data, input, output);
            Assert.Equal(1, data.ManifoldSetsCount);
            Assert.Equal(8, data.CircuitCountManifold1);
        }

        // Save writes the coil engine's version and so creates a Coil: the licence check refuses.
        [Fact]
        public void SaveIsRefusedWithoutLicence()
        {
            string path = System.IO.Path.GetTempFileName();
            try
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => new Order().Save(path, new Order.GeneralInformation()));
                Assert.Equal(1012, Reflect.ErrorNumber(ex));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
