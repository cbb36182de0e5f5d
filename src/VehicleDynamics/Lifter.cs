/*
 * A vehicle component that only records whether movement is locked. IsLocked reports the flag that
 * LockAnyMovement last set.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class Lifter : BaseVehicleComponent, ILifter
    {
        public bool IsLocked { get; private set; }

        public void LockAnyMovement(bool lockMovement)
        {
            IsLocked = lockMovement;
        }
    }
}
