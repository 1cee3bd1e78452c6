using System;
using Calterex.LordeRio;
using Calterex.LordeRio.Business;
using Calterex.LordeRio.Order;

namespace Examples
{
    /// <summary>
    /// Calterex.LordeRio as a host uses it: creates the coil calculator (refused here, as no licence
    /// is loaded), then fills, validates and maps a heater order.
    /// </summary>
    public static class CalterexExample
    {
        public static void Run(string[] args)
        {
            try
            {
                // This constructor is expected to throw when no licence is loaded.
                Calculator calculator = new Calculator();
                Console.WriteLine("Calculator created");
            }
            catch (Exception ex)
            {
                // ErrorNumber is read by reflection, so any exception type can be reported.
                // Without that property, number is null and prints as nothing.
                object number = ex.GetType().GetProperty("ErrorNumber")?.GetValue(ex);
                Console.WriteLine("Calculator refused: error " + number + " (" + ex.GetType().Name + ")");
            }

            OrderData data = new OrderData
            {
                CoilName = "AHU 1 heater", OrderType = 0, DeliveryDate = "15.03.2027",
                CircuitCount = 8, ConnectionSide = 1, FinDistance = 2.5, FinMaterial = 0, FinThickness = 0.12, FinType = 1,
                Fluid = 2, Geometry = 2522, LengthFinned = 1200, RowCount = 2, TubeCount = 16, TubeDiameter = 38,
                TubeMaterial = 0, TubeThickness = 0.35, ManifoldConnectionPipeDiameter = 12, ManifoldConnectionPipeLength = 150,
                ManifoldMaterial = 2, PaintMaterial = 0, PaintType = 0, PlateEndMaterial = 1, PlateEndThickness = 1.5,
                PlateUpBottomHeight = 0, PlateUpBottomMaterial = 1, PlateUpBottomThickness = 1.5, Quantity = 1,
                ManifoldSetsCount = 1, Manifold1InletConnectionPipeDiameter = 34, Manifold1OutletConnectionPipeDiameter = 34
            };
            Order order = new Order();
            // Validate runs before Add, so only checked data enters the order.
            order.Validate(data);
            order.Add(data);
            Console.WriteLine("Order \"" + data.CoilName + "\" validated (" + Order.OrderParameters.Count + " parameters checked)");

            CoilInput input = new CoilInput();
            // This maps the order's names onto the calculator's IDs, for example FinMaterial to
            // FinMaterialID.
            order.CopyToCoilInput(data, input);
            Console.WriteLine("Coil input: geometry " + input.GeometryID + ", tube material " + input.TubeMaterialID + ", fin material " + input.FinMaterialID
                + ", " + input.TubeCount + " tubes x " + input.RowCount + " rows, " + input.CircuitCount + " circuits, length " + input.Length + " mm"
                + ", manifolds " + input.ManifoldInletDiameter + "/" + input.ManifoldOutletDiameter + " mm");

            // Month 13 makes the delivery date invalid, so the Validate call below is expected to
            // throw.
            data.DeliveryDate = "31.13.2027";
            try
            {
                order.Validate(data);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Order with delivery date " + data.DeliveryDate + " refused: " + ex.Message);
            }
        }
    }
}
