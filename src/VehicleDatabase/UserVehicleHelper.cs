using VehicleDatabase.HardwareStructures;

namespace VehicleDatabase
{
    // What the HUD knows of the user's vehicle, from the vehicle's serialized data.
    public class UserVehicleHelper
    {
        public UserVehicleHelper(HudData hudData)
        {
            HudData = hudData;
        }

        public HudData HudData { get; }
    }
}
