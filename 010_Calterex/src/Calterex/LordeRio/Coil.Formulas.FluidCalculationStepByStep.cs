/*
 * Evaluates the property correlations grouped under the Density, Specific heat, Thermal
 * conductivity and Dynamic viscosity regions from a Kelvin temperature, a numeric id and a mixture
 * ratio. Each method subtracts 273.15 from the temperature and picks one coefficient set by exact
 * double comparison of id and mixtureRatio. It then evaluates a fifth-order polynomial for id 0 or
 * a rational function for any other id. The two-argument overloads pass -1 as the ratio, which
 * only the id 0 sets accept. Coefficients are built with a private integer Power helper.
 */
using System;

namespace Calterex.LordeRio
{

  public partial class Coil
  {

    /// <summary>
    /// Step-by-step Heat exchanger calculation method
    /// </summary>
    public static class FluidCalculationStepByStep
    {

      #region Properties

      #region Density

      /// <summary>
      /// Passes -1 as the mixture ratio, which matches no mixture branch, so only id 0 gives a
      /// nonzero result; for id 1 or 2 every coefficient stays 0 and the rational formula returns 0
      /// / 1 = 0.
      /// </summary>
      public static double rho(double T, double id)
      {
        return rho(T, -1d, id);
      }

      /// <summary>
      /// id and mixtureRatio are matched with exact double equality, so 25.0 selects a set but 25.5
      /// selects none; any unmatched combination leaves every coefficient at 0, and for a nonzero
      /// id that returns 0, e.g. rho(300, 27, 1) = 0.
      /// </summary>
      public static double rho(double T, double mixtureRatio, double id)
      {
        double T2 = T - 273.15;

        double A = 0;
        double B = 0;
        double C = 0;
        double D = 0;
        double E = 0;
        double F = 0;

        // The id 0 set ignores mixtureRatio entirely and fills all six coefficients for the
        // quintic below.
        if (id == 0d)
        {
          A = 9.998414 * Power(10d, 2);
          B = 6.318419 * Power(10d, -2);
          C = -7.707984 * Power(10d, -3);
          D = 4.253974 * Power(10d, -5);
          E = -1.579170 * Power(10d, -7);
          F = 2.278746 * Power(10d, -10);
        }

        // For id 1 only ratios 20, 25, 30 and 35 are defined; each set fills A to E and leaves F
        // at 0, which the rational branch does not read.
        if (id == 1d && mixtureRatio == 20d)
        {
          A = 1.035667 * Power(10d, 3);
          B = -3.416006 * Power(10d, -5);
          C = -2.840499 * Power(10d, -1);
          D = 1.093590 * Power(10d, -7);
          E = -2.307012 * Power(10d, -3);
        }

        if (id == 1d && mixtureRatio == 25d)
        {
          A = 1.043878 * Power(10d, 3);
          B = 3.364335 * Power(10d, -5);
          C = -2.282261 * Power(10d, -1);
          D = -9.002523 * Power(10d, -8);
          E = -2.539467 * Power(10d, -3);
        }

        if (id == 1d && mixtureRatio == 30d)
        {
          A = 1.051780 * Power(10d, 3);
          B = 1.006021 * Power(10d, -4);
          C = -1.716567 * Power(10d, -1);
          D = -2.801685 * Power(10d, -7);
          E = -2.766748 * Power(10d, -3);
        }

        if (id == 1d && mixtureRatio == 35d)
        {
          A = 1.0594476 * Power(10d, 3);
          B = 2.109778 * Power(10d, -5);
          C = -2.703746 * Power(10d, -1);
          D = -4.294746 * Power(10d, -8);
          E = -2.487865 * Power(10d, -3);
        }

        // id 2 has a single set, at ratio 35; any other ratio with id 2 yields 0.
        if (id == 2d && mixtureRatio == 35d)
        {
          A = 1040.9073;
          B = -0.000092973657;
          C = -0.46627585;
          D = 2.4172697E-007;
          E = -0.0022665287;
          F = 0;
        }

        // With t = T − 273.15, mixture sets use (A + C·t + E·t²) / (1 + B·t + D·t²) and id 0 uses
        // the nested form of A + B·t + C·t² + D·t³ + E·t⁴ + F·t⁵; at T = 273.15 both reduce to A,
        // i.e. 999.8414 for id 0 and 1035.667 for id 1 at ratio 20.
        if (id != 0d) return (A + C * T2 + E * T2 * T2) / (1 + B * T2 + D * T2 * T2);
        else return A + T2 * (B + T2 * (C + T2 * (D + T2 * (E + F * T2))));
      }

      #endregion

      #region Specific heat

      /// <summary>
      /// Same selection rules as rho: exact matches on id and mixtureRatio, id 0 independent of the
      /// ratio, and mixture sets filling only A to D.
      /// </summary>
      public static double Cp(double T, double mixtureRatio, double id)
      {
        // T in Kelvin
        double T2 = T - 273.15;

        double A = 0;
        double B = 0;
        double C = 0;
        double D = 0;
        double E = 0;
        double F = 0;

        if (id == 0d)
        {
          A = 4.215142 * Power(10d, 0);
          B = -2.557406 * Power(10d, -3);
          C = 5.779793 * Power(10d, -5);
          D = -5.406659 * Power(10d, -7);
          E = 2.654426 * Power(10d, -9);
          F = -4.506260 * Power(10d, -12);
        }

        if (id == 1d && mixtureRatio == 20d)
        {
          A = 3.768340 * Power(10d, 3);
          B = 1.750246 * Power(10d, -3);
          C = 8.925571;
          D = -9.413727 * Power(10d, -7);
        }

        if (id == 1d && mixtureRatio == 25d)
        {
          A = 3.679741 * Power(10d, 3);
          B = 7.348330 * Power(10d, -4);
          C = 5.2844419999999996;
          D = -4.428589 * Power(10d, -7);
        }

        if (id == 1d && mixtureRatio == 30d)
        {
          A = 3.588588 * Power(10d, 3);
          B = -2.068280 * Power(10d, -4);
          C = 2.093598;
          D = 1.484738 * Power(10d, -7);
        }

        if (id == 1d && mixtureRatio == 35d)
        {
          A = 3.496057 * Power(10d, 3);
          B = -4.816042 * Power(10d, -5);
          C = 2.9230120000000001;
          D = 3.717457 * Power(10d, -8);
        }

        if (id == 2d && mixtureRatio == 35d)
        {
          A = 3717.5413;
          B = 0.00085732486999999996;
          C = 6.2144877999999997;
          D = -6.1070546000000002e-007;
        }

        // The mixture form (A + C·t) / (1 + B·t + D·t²) is returned as computed, while the id 0
        // quintic is multiplied by 1000; at t = 0 this gives 3768.34 for id 1 at ratio 20 and 1000
        // × 4.215142 = 4215.142 for id 0, so both branches land on the same magnitude.
        if (id != 0d) return (A + C * T2) / (1 + B * T2 + D * T2 * T2);
        else return 1000d * (A + T2 * (B + T2 * (C + T2 * (D + T2 * (E + F * T2)))));
      }

      /// <summary>
      /// Ratio -1 matches only the id 0 set; other ids return 0.
      /// </summary>
      public static double Cp(double T, double id)
      {
        return Cp(T, -1d, id);
      }

      #endregion

      #region Thermal conductivity

      /// <summary>
      /// Needs seven coefficients because the mixture form is cubic over cubic; id 0 fills A to F
      /// and leaves G at 0, which its quintic ignores.
      /// </summary>
      public static double k(double T, double mixtureRatio, double id)
      {
        // T in Kelvin
        double T2 = T - 273.15;

        double A = 0;
        double B = 0;
        double C = 0;
        double D = 0;
        double E = 0;
        double F = 0;
        double G = 0;

        if (id == 0d)
        {
          A = 5.690040 * Power(10d, -1);
          B = 1.905411 * Power(10d, -3);
          C = -9.056695 * Power(10d, -6);
          D = 1.561206 * Power(10d, -8);
          E = -4.473509 * Power(10d, -11);
          F = 7.428071 * Power(10d, -14);
        }

        if (id == 1d && mixtureRatio == 20d)
        {
          A = 4.680020 * Power(10d, -1);
          B = -1.016425 * Power(10d, -3);
          C = 1.072590 * Power(10d, -3);
          D = 2.293721 * Power(10d, -5);
          E = 4.796641 * Power(10d, -6);
          F = -3.240386 * Power(10d, -7);
          G = -1.765939 * Power(10d, -7);
        }

        if (id == 1d && mixtureRatio == 25d)
        {
          A = 4.479710 * Power(10d, -1);
          B = -9.800711 * Power(10d, -4);
          C = 9.967829 * Power(10d, -4);
          D = 1.749628 * Power(10d, -5);
          E = 1.805090 * Power(10d, -6);
          F = -2.552604 * Power(10d, -7);
          G = -1.310305 * Power(10d, -7);
        }

        if (id == 1d && mixtureRatio == 30d)
        {
          A = 4.290270 * Power(10d, -1);
          B = -9.320551 * Power(10d, -4);
          C = 9.295813 * Power(10d, -4);
          D = 1.167138 * Power(10d, -5);
          E = -1.096896 * Power(10d, -6);
          F = -1.783158 * Power(10d, -7);
          G = -8.528690 * Power(10d, -8);
        }

        if (id == 1d && mixtureRatio == 35d)
        {
          A = 4.112869 * Power(10d, -1);
          B = -8.779741 * Power(10d, -4);
          C = 8.520450 * Power(10d, -4);
          D = 1.055439 * Power(10d, -5);
          E = -1.281721 * Power(10d, -6);
          F = -1.058110 * Power(10d, -7);
          G = -4.626444 * Power(10d, -8);
        }

        if (id == 2d && mixtureRatio == 35d)
        {
          A = 0.40331514;
          B = -1.2946391E-005;
          C = 0.0010718186;
          D = 9.3619761E-006;
          E = -9.5212222E-007;
          F = -1.0628048E-007;
          G = -4.9423515E-008;
        }

        // Mixture form: (A + C·t + E·t² + G·t³) / (1 + B·t + D·t² + F·t³); at t = 0 both branches
        // reduce to A, e.g. 0.569004 for id 0.
        if (id != 0d) return (A + C * T2 + E * T2 * T2 + G * T2 * T2 * T2) / (1 + B * T2 + D * T2 * T2 + F * T2 * T2 * T2);
        else return A + T2 * (B + T2 * (C + T2 * (D + T2 * (E + F * T2))));

      }

      public static double k(double T, double id)
      {
        return k(T, -1d, id);
      }

      #endregion

      #region Dynamic viscosity

      /// <summary>
      /// Uses the same id and exact-ratio selection as the other properties; mixture sets fill A to
      /// E, id 0 fills A to F.
      /// </summary>
      public static double mu(double T, double mixtureRatio, double id)
      {
        // T in Kelvin
        double T2 = T - 273.15;

        double A = 0;
        double B = 0;
        double C = 0;
        double D = 0;
        double E = 0;
        double F = 0;

        if (id == 0d)
        {
          A = 7.467111 * Power(10d, 0);
          B = -3.177015 * Power(10d, -2);
          C = 2.155488 * Power(10d, -4);
          D = -1.122178 * Power(10d, -6);
          E = 3.572582 * Power(10d, -9);
          F = -4.929361 * Power(10d, -12);
        }

        if (id == 1d && mixtureRatio == 20d)
        {
          A = 3.017864 * Power(10d, -3);
          B = 3.859540 * Power(10d, -2);
          C = 8.466087 * Power(10d, -6);
          D = 3.773983 * Power(10d, -4);
          E = -1.579861 * Power(10d, -8);
        }

        if (id == 1d && mixtureRatio == 25d)
        {
          A = 3.475176 * Power(10d, -3);
          B = 3.729362 * Power(10d, -2);
          C = 3.740354 * Power(10d, -6);
          D = 3.736628 * Power(10d, -4);
          E = -1.139561 * Power(10d, -9);
        }

        if (id == 1d && mixtureRatio == 30d)
        {
          A = 4.151224 * Power(10d, -3);
          B = 3.666290 * Power(10d, -2);
          C = -1.356523 * Power(10d, -7);
          D = 3.933340 * Power(10d, -4);
          E = 6.622617 * Power(10d, -9);
        }

        if (id == 1d && mixtureRatio == 35d)
        {
          A = 4.898832 * Power(10d, -3);
          B = 3.786873 * Power(10d, -2);
          C = -2.411208 * Power(10d, -6);
          D = 3.871405 * Power(10d, -4);
          E = 1.892412 * Power(10d, -9);
        }

        if (id == 2d && mixtureRatio == 35d)
        {
          A = 0.009359674;
          B = 0.042308165000000003;
          C = -9.8904948e-005;
          D = 0.00042993032000000002;
          E = 6.1060455e-007;
        }

        // The mixture branch is a quadratic-over-quadratic ratio returned unscaled; for id 0 the
        // quintic is exponentiated and divided by 1e6, so at t = 0 the result is exp(7.467111) /
        // 1e6, about 1.75e-3.
        if (id != 0d) return (A + C * T2 + E * T2 * T2) / (1 + B * T2 + D * T2 * T2);
        else return Math.Exp(A + T2 * (B + T2 * (C + T2 * (D + T2 * (E + F * T2))))) / 1000000.0;
      }

      public static double mu(double T, double id)
      {
        return mu(T, -1d, id);
      }

      #endregion

      #endregion

      #region Functions

      /// <summary>
      /// Exponentiation by squaring; y = 0 skips the loop and returns 1, as Power(10d, 0) relies
      /// on. For Power(10, -2): x becomes 0.1 and y 2; the first pass only squares x to 0.01, the
      /// second multiplies it into the answer, giving 0.01.
      /// </summary>
      private static double Power(double x, int y)
      {
        if (y < 0)
        {
          x = 1.0 / x;
          y = y * -1;
        }

        double answer = 1.0;
        while (y > 0)
        {
          if ((y % 2) == 1)
            answer = answer * x;
          y = y >> 1;
          x = x * x;
        }
        return answer;
      }

      #endregion

    }

  }
}
