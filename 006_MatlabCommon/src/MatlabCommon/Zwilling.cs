/*
 * Iterates T22 twenty times from the inputs and returns RWZ2 = (T21_ - T21)/(T11 - T21). T11 equal
 * to T21 gives an infinite or NaN result.
 */
namespace MatlabCommon
{
    //function [T_2, RWZ2] = Zwilling(T_11, T_21, RWZ)
    public static class Zwilling
    {
        public struct Res
        {
            public double RWZ2;
        }

        public static Res Fkt(double T11, double T21, double RWZ)
        {
            Res ret;

            double T22 = T21;
            double T21_ = 0;

            for (int ii = 1; ii <= 20; ii++)
            {
                T21_ = (RWZ * (T11 - T22) + T22);
                double DIFF = T11 - (T21_ - T22);
                T22 = T21 + RWZ * (DIFF - T21);
            }


            ret.RWZ2 = (T21_ - T21) / (T11 - T21);

            return ret;
        }
    }
}
