/*
 * Builds a scene in code, then plays Unity's part for it. The constructor makes the installer root
 * with a straight lane 1000 units along z. AddVehicle, AddRoot and AddPanel register objects, and
 * Start binds, injects and broadcasts Awake then Start once. Frames advances the static Time and
 * broadcasts FixedUpdate, then Update. Objects must be added before Start, because injection
 * happens only there. Tests run one at a time because Time is shared.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TellaDor.Tests
{
    // Plays Unity's part as shared/HOST.md says: scene, bindings and injection, Awake and Start, frames.
    public class Host
    {
        public readonly GameObject Root = new GameObject("Installer");
        public readonly DiContainer Container = new DiContainer();
        public GameObject VehicleObject;
        public Vehicle Vehicle;
        /// <summary>
        /// Start and Frames reach only these roots and their children.
        /// </summary>
        private readonly List<GameObject> _roots = new List<GameObject>();

        public Host(float laneSpeedLimit = 50f)
        {
            _roots.Add(Root);
            Root.AddComponent<SimulatorInstaller>();
            var lane = Child(Root, "Lane").AddComponent<TrafficLane>();
            lane.endPoint = new Vector3(0, 0, 1000);
            lane.speedLimit = laneSpeedLimit;
            // Time is static, so each Host resets it and every test starts at zero.
            Time.time = 0;
        }

        public T AddVehicle<T>() where T : VehicleBase, new()
        {
            VehicleObject = AddRoot("Vehicle");
            var physics = VehicleObject.AddComponent<T>();
            // Four wheel states, one per wheel of the default two axles of two wheels.
            physics.wheelState = new[] { new WheelState(), new WheelState(), new WheelState(), new WheelState() };
            Vehicle = VehicleObject.AddComponent<Vehicle>();
            return physics;
        }

        public GameObject AddRoot(string name)
        {
            var gameObject = new GameObject(name);
            _roots.Add(gameObject);
            return gameObject;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        private GameObject _screen;

        /// <summary>
        /// Made on first use. Every panel then shares this one HScreen root.
        /// </summary>
        public GameObject Screen()
        {
            if (_screen == null)
            {
                _screen = AddRoot("HUD");
                _screen.AddComponent<HScreen>();
            }

            return _screen;
        }

        public TPanel AddPanel<TPanel, TDescriptor>(out TDescriptor descriptor)
            where TPanel : AbstractHComponent, new() where TDescriptor : AbstractHComponentDescriptor, new()
        {
            // The descriptor goes on the same GameObject as the panel and is added first.
            var panel = Child(Screen(), typeof(TPanel).Name);
            descriptor = panel.AddComponent<TDescriptor>();
            return panel.AddComponent<TPanel>();
        }

        public static Image Image(Component parent) => Child(parent.gameObject, "Image").AddComponent<Image>();
        public static Text Text(Component parent) => Child(parent.gameObject, "Text").AddComponent<Text>();
        public static Slider Slider(Component parent) => Child(parent.gameObject, "Slider").AddComponent<Slider>();
        /// <summary>
        /// True only at alpha exactly 1, the value SetActive writes for on.
        /// </summary>
        public static bool Shown(Image image) => image.color.a == 1f;

        public void Write(DataBusKey key, object value) => Resolve<DataBus>().Write(key, value);

        public T Resolve<T>() => (T)Container.Resolve(typeof(T));

        /// <summary>
        /// Every root gets Awake before any root gets Start, as in Unity.
        /// </summary>
        public void Start()
        {
            Root.GetComponent<SimulatorInstaller>().InstallBindings(Container);
            _roots.ForEach(Container.InjectGameObject);
            _roots.ForEach(r => r.BroadcastMessage("Awake"));
            _roots.ForEach(r => r.BroadcastMessage("Start"));
        }

        /// <summary>
        /// For example, Frames(4, 0.25f) moves Time.time forward by one second in four FixedUpdate
        /// and Update rounds.
        /// </summary>
        public void Frames(int count, float deltaTime = 0.02f)
        {
            for (var i = 0; i < count; i++)
            {
                Time.deltaTime = deltaTime;
                Time.time += deltaTime;
                _roots.ForEach(r => r.BroadcastMessage("FixedUpdate"));
                _roots.ForEach(r => r.BroadcastMessage("Update"));
            }
        }
    }
}
