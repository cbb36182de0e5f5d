/*
 * Wraps the VehicleBase that Vehicle.Awake finds and reports its speed in km/h. VehicleRigidbody
 * returns this same object.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Dynamics : IVehicleRigidbody
    {
        private readonly VehicleBase _vehicleBase;

        public Dynamics(VehicleBase vehicleBase)
        {
            _vehicleBase = vehicleBase;
        }

        public IVehicleRigidbody VehicleRigidbody => this;

        public float SpeedInKilometersPerHour()
        {
            // Treats speed as metres per second and multiplies by 3.6, so 10 gives 36 km/h.
            return _vehicleBase.speed * 3.6f;
        }
    }
}
