/*
 * Root MonoBehaviour of a vehicle; it wires the vehicle's parts together and drives them each
 * frame. Awake finds the VehicleBase, wraps it in Dynamics and registers the vehicle through the
 * injected IVehicleService. Start builds a list of plain-object interior parts chosen by the
 * VehicleBase's runtime type. It then gives the VehicleBase, and then this Vehicle, to every
 * interior object and child Component that implements the reliant interfaces. Finally it injects
 * and initialises each child BaseVehicleComponent. Update ticks those components and the auto
 * speed mode. Lookups by type check the interior list before the child components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDatabase.HardwareStructures;
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

namespace VehicleDynamics
{
    public class Vehicle : MonoBehaviour, IContainer
    {
        /// <summary>
        /// Awake calls Spawn on this, so the field must be injected before Awake runs.
        /// </summary>
        [Inject] private IVehicleService _vehicleService;

        public HudData HudData = new HudData();

        private readonly List<object> _interiorComponents = new List<object>();
        private BaseVehicleComponent[] _vehicleComponents = new BaseVehicleComponent[0];
        private AutoSpeedMode _autoSpeedMode;

        public VehicleBase VehicleBase { get; private set; }
        public Dynamics Dynamics { get; private set; }

        private void Awake()
        {
            VehicleBase = GetComponent<VehicleBase>();
            Dynamics = new Dynamics(VehicleBase);
            // Spawn receives the vehicle's current transform pose, so the vehicle stays where the
            // scene placed it.
            _vehicleService.Spawn(this, transform.position, transform.rotation);
        }

        private void Start()
        {
            // These checks are independent, so a VehicleBase matching several of the types gets
            // each matching part.
            if (VehicleBase is VPDieselElectricController)
            {
                // Kept in a field as well as in the list because Update ticks it directly.
                _autoSpeedMode = new AutoSpeedMode();
                _interiorComponents.Add(_autoSpeedMode);
            }

            if (VehicleBase is VPBulldozerController)
            {
                _interiorComponents.Add(new Bulldozer());
            }

            if (VehicleBase is VPTwoWheelController)
            {
                _interiorComponents.Add(new Kickstand());
            }

            // AddInteriorComponent drops a null result, so a vehicle that is neither type adds
            // nothing here.
            AddInteriorComponent(Dumper.CreateIfDumper(this));
            AddInteriorComponent(BackhoeLoader.CreateIfBackhoeLoader(this));

            // The array is built once, with interior objects ahead of child components.
            var components = _interiorComponents.Concat(GetComponentsInChildren<Component>()).ToArray();
            // Every IVehiclePhysicsReliant receives the VehicleBase before any IVehicleReliant
            // receives this Vehicle.
            foreach (var reliant in components.OfType<IVehiclePhysicsReliant>())
            {
                reliant.SetVehiclePhysics(VehicleBase);
            }

            foreach (var reliant in components.OfType<IVehicleReliant>())
            {
                reliant.SetVehicle(this);
            }

            // Only BaseVehicleComponents found in children go through injection, Init and
            // OnUpdate; the interior list is not part of this array.
            _vehicleComponents = GetComponentsInChildren<BaseVehicleComponent>();
            foreach (var component in _vehicleComponents)
            {
                component.InjectDependencies(this);
            }

            // A separate loop, so every component has its dependencies before any Init runs.
            foreach (var component in _vehicleComponents)
            {
                component.Init();
            }
        }

        private void Update()
        {
            foreach (var component in _vehicleComponents)
            {
                component.OnUpdate();
            }

            // Null unless the VehicleBase is a VPDieselElectricController.
            _autoSpeedMode?.Update();
        }

        private void AddInteriorComponent(object component)
        {
            if (component != null)
            {
                _interiorComponents.Add(component);
            }
        }

        public T GetInteriorComponent<T>() where T : class
        {
            // An interior object of type T takes precedence over a child component; the result is
            // null if neither exists.
            return _interiorComponents.OfType<T>().FirstOrDefault() ?? GetComponentInChildren<T>();
        }

        public T GetVehicleComponent<T>() where T : class
        {
            // Same lookup as GetInteriorComponent.
            return GetInteriorComponent<T>();
        }
    }
}
