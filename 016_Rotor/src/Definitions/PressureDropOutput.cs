/*
 * Pairs the inlet and outlet actual pressure drops as two read-only doubles, inlet first, with no
 * conversion or check.
 */
namespace Rotor.Definitions
{
    public class PressureDropOutput
    {
        private readonly double _inletActualPressureDrop;
        private readonly double _outletActualPressureDrop;

        public PressureDropOutput(double inletActualPressureDrop, double outletActualPressureDrop)
        {
            _inletActualPressureDrop = inletActualPressureDrop;
            _outletActualPressureDrop = outletActualPressureDrop;
        }

        public double InletActualPressureDrop => _inletActualPressureDrop;

        public double OutletActualPressureDrop => _outletActualPressureDrop;
    }
}
