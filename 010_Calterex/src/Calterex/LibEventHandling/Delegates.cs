/*
 * Declares the handler signature for a speed-scaling change, which takes a sender and a
 * SpeedScalingChangedArgs.
 */
namespace Calterex.LibEventHandling
{
    public delegate void SpeedScalingChanged(object sender, SpeedScalingChangedArgs e);
}
