using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class CargoAnchorSwitcher : MonoBehaviour
    {
        // The cargo's configuration at this anchor, as the scene serializes it.
        [Serializable]
        public class Settings
        {
        }

        public Settings settings = new Settings();

        public void Anchor(CargoManager manager)
        {
            manager.Reconfigure(settings);
        }

        public void Release(CargoManager manager)
        {
            manager.EmptySuddenly();
        }
    }
}
