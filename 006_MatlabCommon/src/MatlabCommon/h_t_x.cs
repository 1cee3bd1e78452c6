namespace MatlabCommon
{
	/// <summary>
	/// function [h] = h_t_x(t, x)
	/// </summary>
	public static class h_t_x
	{
		/// <summary>
		/// Enthalpy of humid air with a temperature-dependent cp, unlike h_t_x_p.
		/// </summary>
		public static double Fkt(double t, double x)
		{
            return t * cp.Fkt(t) + x * (hv_t.Fkt(0) + t * 1.86);
		}
	}
}
