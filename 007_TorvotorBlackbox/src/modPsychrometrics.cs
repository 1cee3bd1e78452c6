using HXCalc = global::Rotor.Basics.HXCalc;

namespace Torvotor.Blackbox
{
    /// <summary>
    /// Moist-air functions used by Rotor. They are the ones of Rotor.Basics.HXCalc (part 016)
    /// under the names this part calls: pressures in Pa unless named hPa, temperatures in °C.
    /// </summary>
    internal sealed class modPsychrometrics
    {
        /// <summary>
        /// Saturation pressure of water vapour (Pa) at the temperature t (°C).
        /// </summary>
        public static double fMattningstryck(double t)
        {
            return HXCalc.Ps(t);
        }

        /// <summary>
        /// Saturation temperature (°C) at the vapour pressure p (Pa); the inverse of
        /// fMattningstryck.
        /// </summary>
        public static double fMattTemperatur(double p)
        {
            return HXCalc.Ts(p);
        }

        /// <summary>
        /// Specific heat of dry air (kJ/kgK) at the temperature t (°C).
        /// </summary>
        public static double fVärmekapacitetLuft(double t)
        {
            return HXCalc.Cp(t);
        }

        /// <summary>
        /// Enthalpy (kJ/kg dry air) at the air pressure pL_hPa (hPa), temperature t (°C) and
        /// absolute humidity x in kg/kg, as Rotor.Fth passes it; water above saturation counts
        /// as liquid (ice below 0 °C). HXCalc.Fh takes the humidity in g/kg.
        /// </summary>
        public static double fEntalpi(double pL_hPa, double t, double x)
        {
            return HXCalc.Fh(pL_hPa, t, x * 1000d);
        }
    }
}
