/*
 * Evaluates two temperature-based formulas in J/kg: enthalpyOfVaporazition as a fifth-order
 * polynomial in T − 273.15, multiplied by 1000, and h as Cp·t plus w times a
 * constant-plus-CpVapor·t term, with t = T − 273.16.
 */
namespace Calterex.LordeRio
{

  public partial class Coil
  {

    public static partial class AirCalculationStepByStep
    {
      public static double enthalpyOfVaporazition(double T)
      {
        double T2 = T - 273.15;

        double A = -6.826181 * Power(10d, -11);
        double B = -1.582258 * Power(10d, -8);
        double C = 5.669792 * Power(10d, -7);
        double D = -1.461945 * Power(10d, -3);
        double E = -2.287665e000;
        double F = 2.500324 * Power(10d, 3);

        // J/kg
        return 1000 * (A * Power(T2, 5) + B * Power(T2, 4) + C * Power(T2, 3) + D * T2 * T2 + E * T2 + F);
      }

      public static double h(double T, double Cp, double CpVapor, double w)
      {
        double theTf = T - 273.16;

        // J/kg
        return Cp * theTf + w * (2.5005 * 1000000 + CpVapor * theTf);
      }

      /// <summary>
      /// Exponentiation by squaring; a negative y inverts x first, so Power(10, -3) runs with x =
      /// 0.1 and y = 3 and returns 0.001.
      /// </summary>
      private static double Power(double x, int y)
      {
        if (y < 0)
        {
          x = 1.0 / x;
          y = y * -1;
        }
            
        double total = 1.0;

        while (y > 0)
        {
          if ((y % 2) == 1) total = total * x;

          y = y >> 1;

          x = x * x;
        }

        return total;
      }

    }
  }
}
