/*
 * Holds a cargo load and the settings last passed to Reconfigure, which CargoAnchorSwitcher calls
 * from Anchor. Its Release calls EmptySuddenly, which sets the load to zero and leaves those
 * settings in place.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class CargoManager : MonoBehaviour
    {
        public float load;

        public CargoAnchorSwitcher.Settings Settings { get; private set; }

        public void Reconfigure(CargoAnchorSwitcher.Settings settings)
        {
            Settings = settings;
        }

        public void EmptySuddenly()
        {
            load = 0;
        }
    }
}
