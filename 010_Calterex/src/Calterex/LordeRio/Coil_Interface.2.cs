/*
 * Declares the COM-visible coil calculation service: a void Compute taking input and output
 * objects, an air pressure-drop computation, lookups by geometry ID and a version string.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Calterex.LordeRio
{
    [Guid("E7AD2C27-30BB-42D5-B42C-74E386DAB972")]
    [ComVisible(true)]
    public interface Coil_Interface
    {
        #region Methods
    
        [DispId(1)]
        void Compute(CoilInput input, CoilOutput output);
        
        [DispId(2)]
        double ComputeAirPressureDrop(CoilInput input);
        
        [DispId(3)]
        double GetXT(int geometryID);

        [DispId(4)]
        string GetGeometryName(int geometryID);

        [DispId(5)]
        string GetVersionString();

        #endregion
    }
}
