/*
 * Engine part with serialized idle and maximum RPM (800 and 2200 by default). It reads live RPM
 * and running state through the VehicleBase stored by SetVehiclePhysics, which Vehicle.Start
 * calls, so that call must come before Rpm or IsWorking.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Engine : MonoBehaviour, IEngine, IEngineExtended, IVehiclePhysicsReliant
    {
        [SerializeField] private float idleRpm = 800f;
        [SerializeField] private float maxRpm = 2200f;
        private VehicleBase _vehicleBase;

        public float IdleRpm => idleRpm;
        public float MaxRpm => maxRpm;
        public bool PowerTrainEnabled { get; set; } = true;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            _vehicleBase = vehiclebase;
        }

        public float Rpm()
        {
            // Divides the value at data index (1, 1) by 1000, so a stored 1500000 yields 1500.
            return _vehicleBase.data.Get(1, 1) / 1000f;
        }

        public bool IsWorking()
        {
            // Any nonzero value at index (1, 3) counts as working.
            return _vehicleBase.data.Get(1, 3) != 0;
        }
    }
}
