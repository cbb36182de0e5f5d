using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor
{
    // Zenject's installer role: binds the simulator's services for the scene.
    public class SimulatorInstaller : MonoBehaviour
    {
        public void InstallBindings(DiContainer container)
        {
            var vehicleService = new VehicleService();
            container.BindInstance<IVehicleService>(vehicleService);
            container.BindInstance<ITrafficService>(new TrafficService(vehicleService, GetComponentsInChildren<TrafficLane>()));
        }
    }
}
