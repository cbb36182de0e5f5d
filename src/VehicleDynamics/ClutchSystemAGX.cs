/*
 * A vehicle component whose only state is a settable clutch value that starts at 1.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class ClutchSystemAGX : BaseVehicleComponent, IClutch
    {
        public float NormalizedClutch { get; set; } = 1f;
    }
}
