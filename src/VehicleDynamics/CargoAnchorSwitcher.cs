using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class CargoAnchorSwitcher : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public Transform anchorPoint;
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
