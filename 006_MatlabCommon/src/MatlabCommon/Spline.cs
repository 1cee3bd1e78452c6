namespace MatlabCommon
{
    // Function [yi] = spline(x, y, xi)
    public static class Spline
    {
        /// <summary>
        /// Cubic spline with not-a-knot end conditions through the points (x, y), evaluated at xi;
        /// outside x the first or last cubic piece is extended. x must rise and hold at least 4
        /// points.
        /// </summary>
        public static double Fkt(MDblList x, MDblList y, double xi)
        {
            int n = x.MaxIndex;
            MDblList dx = new MDblList(n - 1);
            MDblList divdif = new MDblList(n - 1);
            for (int i = 1; i < n; i++)
            {
                dx[i] = x[i + 1] - x[i];
                divdif[i] = (y[i + 1] - y[i]) / dx[i];
            }

            // Tridiagonal system for the slopes s at the knots; the first and last rows make the
            // third derivative continuous across the second and the last-but-one knot.
            MDblList lower = new MDblList(n);
            MDblList diag = new MDblList(n);
            MDblList upper = new MDblList(n);
            MDblList b = new MDblList(n);
            double x31 = x[3] - x[1];
            double xn = x[n] - x[n - 2];
            diag[1] = dx[2];
            upper[1] = x31;
            b[1] = ((dx[1] + 2.0 * x31) * dx[2] * divdif[1] + dx[1] * dx[1] * divdif[2]) / x31;
            for (int i = 2; i < n; i++)
            {
                lower[i] = dx[i];
                diag[i] = 2.0 * (dx[i] + dx[i - 1]);
                upper[i] = dx[i - 1];
                b[i] = 3.0 * (dx[i] * divdif[i - 1] + dx[i - 1] * divdif[i]);
            }
            lower[n] = xn;
            diag[n] = dx[n - 2];
            b[n] = (dx[n - 1] * dx[n - 1] * divdif[n - 2] + (2.0 * xn + dx[n - 1]) * dx[n - 2] * divdif[n - 1]) / xn;

            // Forward elimination and back substitution (Thomas algorithm).
            for (int i = 2; i <= n; i++)
            {
                double m = lower[i] / diag[i - 1];
                diag[i] -= m * upper[i - 1];
                b[i] -= m * b[i - 1];
            }
            MDblList s = new MDblList(n);
            s[n] = b[n] / diag[n];
            for (int i = n - 1; i >= 1; i--)
            {
                s[i] = (b[i] - upper[i] * s[i + 1]) / diag[i];
            }

            // Piece k holds xi; below x(1) or above x(n) the end pieces are used.
            int k = 1;
            while (k < n - 1 && xi >= x[k + 1])
            {
                k++;
            }
            double h = dx[k];
            double t = xi - x[k];
            double c2 = (3.0 * divdif[k] - 2.0 * s[k] - s[k + 1]) / h;
            double c3 = (s[k] + s[k + 1] - 2.0 * divdif[k]) / (h * h);
            return y[k] + t * (s[k] + t * (c2 + t * c3));
        }
    }
}
