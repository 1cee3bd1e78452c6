namespace MatlabCommon.CASER
{
    /// <summary>
    /// Plain 0-based value arrays exchanged with the hosts; ExchangerDefinitions converts them to and
    /// from its 1-based lists. Each array has as many values as the matching list reads.
    /// </summary>
    public class CASERDefinitions
    {
        public class AIR
        {
            /// <summary>
            /// Every array in AIR has four slots. The fields are allocated with the object, so a
            /// host can write into them without creating them first.
            /// </summary>
            public double[] Vdot_h = new double[4];
            public double[] Vdot = new double[4];
            public double[] mdot = new double[4];
            public double[] T = new double[4];
            public double[] x = new double[4];
            public double[] xliquid = new double[4];
            public double[] h = new double[4];
            public double[] rho = new double[4];
            public double[] p = new double[4];
            public double[] v = new double[4];
            public double[] rF = new double[4];
        }

        public class Result
        {
            /// <summary>
            /// Fixed at 50 slots. An index past that throws IndexOutOfRangeException instead of
            /// growing the array.
            /// </summary>
            public double[] values = new double[50];
        }

        public class Control
        {
            public double[] values = new double[50];
        }

        public class Errorcodes
        {
            public double[] values = new double[12];
        }

        public class PWT
        {
            public double[] definition = new double[20];
            public double[] geometry = new double[10];
            public double[] physical = new double[20];
            public double[] parameter = new double[30];
            public double[] acoustic_input = new double[12];
            public double[] result = new double[50];
            public double[] acoustic_result = new double[12];
        }

        /// <summary>
        /// RWT adds no fields, so it carries the same seven arrays with the same sizes as PWT. A
        /// change to PWT changes both.
        /// </summary>
        public class RWT : PWT
        {
        }

        /// <summary>
        /// The three nested objects are created along with the result, so none of them is null
        /// after construction.
        /// </summary>
        public class PWTResult
        {
            public AIR air = new AIR();
            public Result result = new Result();
            public Errorcodes errorcodes = new Errorcodes();
        }

        public class RWTResult : PWTResult
        {
        }
    }
}
