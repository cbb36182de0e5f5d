/*
 * Creates one instance of each service and binds it, so every injection of that type receives the
 * same object. The single VehicleService backs both IVehicleService and IHardwareStorage, and the
 * traffic and telemetry services are built on top of it.
 */
using TellaDor.Common;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TrainingManager;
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
            // Lanes are collected from the installer's children when bindings are installed; a
            // lane added later is not seen.
            container.BindInstance<ITrafficService>(new TrafficService(vehicleService, GetComponentsInChildren<TrafficLane>()));
            container.BindInstance<ITelemetryService>(new TelemetryService(vehicleService));
            // Bound by concrete type, so consumers resolve DataBus itself, as the example does.
            container.BindInstance(new DataBus());
            // The CoroutineService lives on the installer's own GameObject, so it only runs when
            // Update messages reach that object.
            container.BindInstance<ICoroutineService>(gameObject.AddComponent<CoroutineService>());
            container.BindInstance(new EventHub());
            container.BindInstance<ILocalizationService>(new LocalizationService());
            container.BindInstance<IContextService>(new ContextService());
            container.BindInstance<IConfiguration>(new SimulatorConfiguration());
            container.BindInstance(new FsmFactory());
            container.BindInstance<ITrainingManagerGlobalService>(new TrainingManagerGlobalService());
        }
    }
}
