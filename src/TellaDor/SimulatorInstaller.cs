using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.Storage.Hardwares;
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
            container.BindInstance<IHardwareStorage>(vehicleService);
            container.BindInstance<ITrafficService>(new TrafficService(vehicleService, GetComponentsInChildren<TrafficLane>()));
            container.BindInstance<ITelemetryService>(new TelemetryService(vehicleService));
            container.BindInstance(new DataBus());
            container.BindInstance<ICoroutineService>(gameObject.AddComponent<CoroutineService>());
        }
    }
}
