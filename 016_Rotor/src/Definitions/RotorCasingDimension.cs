/*
 * Immutable set of four casing measures, Width, Hegiht, Depth and RotorDiameter, fixed by the
 * constructor and read through properties.
 */
namespace Rotor.Definitions
{
    public class RotorCasingDimension
    {
        /// <summary>
        /// Values are stored without checks, so zero or negative sizes pass through unchanged.
        /// </summary>
        public RotorCasingDimension(double width, double hegiht, double depth, double rotorDiameter)
        {
            this._width = width;
            this._hegiht = hegiht;
            this._depth = depth;
            this._rotorDiameter = rotorDiameter;
            
        }
        private readonly double _width;

        public double Width => _width;

        private readonly double _hegiht;

        public double Hegiht => _hegiht;

        private readonly double _depth;

        public double Depth => _depth;

        private readonly double _rotorDiameter;

        public double RotorDiameter => _rotorDiameter;
    }
}
