// TellaDor's example: plays Unity's part (shared/HOST.md) for one scene — a bus with ISA on a lane,
// a HUD with every panel and the exercise configuration menu — and prints what the HUD shows.
using System;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

public static class Program
{
    /// <summary>
    /// Parenting under the parent's transform puts the new object in that root's hierarchy, where
    /// BroadcastMessage and GetComponentsInChildren on the root reach it.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Creates a named child of the parent holding one new component of type T and returns that
    /// component.
    /// </summary>
    private static T Add<T>(GameObject parent, string name) where T : Component, new() => Child(parent, name).AddComponent<T>();

    /// <summary>
    /// Each panel gets its own child, named after its handler type, with handler and descriptor on
    /// that one GameObject; HScreen.Awake looks up the descriptor with GetComponent on the
    /// handler's object, so separating them would hand the panel a null descriptor.
    /// </summary>
    private static TDescriptor Panel<TPanel, TDescriptor>(GameObject screen)
        where TPanel : AbstractHComponent, new() where TDescriptor : AbstractHComponentDescriptor, new()
    {
        var panel = Child(screen, typeof(TPanel).Name);
        panel.AddComponent<TPanel>();
        return panel.AddComponent<TDescriptor>();
    }

    /// <summary>
    /// Counts a lamp as lit only at alpha exactly 1, the value LightsHandler.SetActive writes for
    /// on; any other alpha prints off.
    /// </summary>
    private static string Lamp(Image image) => image.color.a == 1f ? "on" : "off";

    public static void Main()
    {
        // 1. The scene.
        var installerRoot = new GameObject("SceneContext");
        // The lane is made a child of the installer's object because InstallBindings collects
        // TrafficLane components from its own children.
        var installer = installerRoot.AddComponent<SimulatorInstaller>();
        var lane = Add<TrafficLane>(installerRoot, "Lane");
        // The lane starts at its object's position, the origin by default, and runs 2000 units
        // along z; with this one lane, TrafficService answers 50 whenever it is asked.
        lane.endPoint = new Vector3(0, 0, 2000);
        lane.speedLimit = 50f;

        var vehicleRoot = new GameObject("Bus");
        var hauler = vehicleRoot.AddComponent<VPDieselElectricController>();
        hauler.wheelState = Enumerable.Range(0, 4).Select(_ => new WheelState()).ToArray();
        vehicleRoot.AddComponent<Vehicle>().HudData.multiplier = 1;
        var brakes = vehicleRoot.AddComponent<RigidFrameHaulerBrakes>();
        vehicleRoot.AddComponent<Engine>();
        var isa = vehicleRoot.AddComponent<IsaComponent>();
        isa.SetIsaEnabled(true);

        var hud = new GameObject("HUD");
        hud.AddComponent<HScreen>();
        // Only the beam and both blinkers are wired; the other lamp fields stay null, and
        // LightsHandler skips a null blinker.
        var lights = Panel<HCOM_LightsHandler, HDES_TP_Lights>(hud);
        lights.BeamLights = Add<Image>(lights.gameObject, "Beam");
        lights.LeftBlinker = Add<Image>(lights.gameObject, "Left");
        lights.RightBlinker = Add<Image>(lights.gameObject, "Right");
        var failures = Panel<HCOM_MachineryFailuresHandler, HDES_MachineryFailures>(hud);
        failures.FuelLevel = Add<Image>(failures.gameObject, "Fuel");
        var accelerator = Panel<HCOM_MachineryHandAcceleratorHandler, HDES_MachineryHandAccelerator>(hud);
        accelerator.HandAccelerator = Add<Image>(accelerator.gameObject, "HandAccelerator");
        var isaPanel = Panel<HCOM_PI_ISAHandler, HDES_ISA>(hud);
        isaPanel.IsaImage = Add<Image>(isaPanel.gameObject, "Isa");
        isaPanel.DefaultColor = new Color(1, 1, 1);
        isaPanel.YellowColor = new Color(1, 1, 0);
        isaPanel.RedColor = new Color(1, 0, 0);
        var gear = Panel<HCOM_Yutong_Gear, HDES_Yutong_Gear>(hud);
        // Five gear lamps, printed below as # when lit and . when dark.
        gear.gears = Enumerable.Range(0, 5).Select(i => Add<Image>(gear.gameObject, "Gear" + i)).ToArray();
        var manualGear = Panel<HCOM_Yutong_OnlyManualGear, HDES_Yutong_OnlyManualGear>(hud);
        manualGear.BigGears.Gear = Add<Text>(manualGear.gameObject, "Gear");
        var kwh = Panel<HCOM_Yutong_kWh, HDES_Yutong_kWh>(hud);
        kwh.kwSlider = Add<Slider>(kwh.gameObject, "kW");
        kwh.kwh_hSlider = Add<Slider>(kwh.gameObject, "kWh_h");
        kwh.kwh_hText = Add<Text>(kwh.gameObject, "kWh_hText");
        kwh.kwh_kmSlider = Add<Slider>(kwh.gameObject, "kWh_km");
        kwh.kwh_kmText = Add<Text>(kwh.gameObject, "kWh_kmText");
        var battery = Panel<HCOM_Yutong_BarBattTemp, HDES_Yutong_BarBattTemp>(hud);
        battery.battSquares = Enumerable.Range(0, 5).Select(i => Add<Image>(battery.gameObject, "Batt" + i)).ToArray();
        battery.battTempSquares = Enumerable.Range(0, 4).Select(i => Add<Image>(battery.gameObject, "Temp" + i)).ToArray();
        battery.battSlider = Add<Slider>(battery.gameObject, "BattSlider");
        battery.battLevelText = Add<Text>(battery.gameObject, "BattText");

        // The menu sits under the HUD, so HScreen.Awake initializes it, and it then hands
        // Parameters and ExerciseParameters by position to the buttons beneath it.
        var menu = Add<HCOM_ExerciseConfiguration>(hud, "Menu");
        menu.Parameters = new[]
        {
            new ConfigurationParam
            {
                key = "language", Title = "CONFIG_LANGUAGE",
                Values = new[] { new ConfigurationParamValue { Value = "en", ShowValueAs = "LANGUAGE_ENGLISH" }, new ConfigurationParamValue { Value = "es", ShowValueAs = "LANGUAGE_SPANISH" } }
            }
        };
        menu.ExerciseParameters = new[] { "EXERCISE_WEATHER" };
        var languageButton = Add<HWID_ConfigurationParameterHSelectionButton>(menu.gameObject, "LanguageButton");
        languageButton.ButtonTitle = Add<Text>(languageButton.gameObject, "Title");
        languageButton.SelectionValueLabel = Add<Text>(languageButton.gameObject, "Value");
        var weatherButton = Add<HWID_ExerciseParamHUnselectableButton>(menu.gameObject, "WeatherButton");
        weatherButton.ButtonTitle = Add<Text>(weatherButton.gameObject, "Title");

        // The installer root comes first, so in every frame each lifecycle message reaches the
        // CoroutineService and the lane before the bus and the HUD.
        var roots = new[] { installerRoot, vehicleRoot, hud };

        // 2. Bindings and injection; 3. Awake and Start.
        var container = new DiContainer();
        // Bindings come first because injection needs them; this call also adds the
        // CoroutineService to installerRoot.
        installer.InstallBindings(container);
        // Injection precedes Awake so that [Inject] fields are set before HScreen.Awake
        // initializes the panels.
        foreach (var root in roots) container.InjectGameObject(root);
        foreach (var root in roots) root.BroadcastMessage("Awake");
        foreach (var root in roots) root.BroadcastMessage("Start");

        // 4. and 5. Frames, with the cabin and the physics played between them.
        var dataBus = (DataBus)container.Resolve(typeof(DataBus));
        dataBus.Write(DataBusKey.KeyState, 0);
        dataBus.Write(DataBusKey.IsEngineRunning, true);
        dataBus.Write(DataBusKey.IsAutomatic, true);
        // Values are written as float literals because the battery panel unboxes obj.Value with
        // (float); a boxed int such as 40 would throw InvalidCastException.
        dataBus.Write(DataBusKey.BatteryLevel, 0.75f);
        dataBus.Write(DataBusKey.BatteryTemperature, 40f);
        hauler.data.Set(1, 3, 1);
        isa.SetIsaInput();

        var autoSpeed = vehicleRoot.GetComponent<Vehicle>().GetInteriorComponent<IAutoSpeedMode>();
        autoSpeed.SetSwitch(PreselectionAutoSpeedMode.CruisePreselected);
        for (var step = 0; step < 30; step++)
        {
            autoSpeed.SetAccel();
        }

        for (var frame = 1; frame <= 150; frame++)
        {
            // Speed grows by 0.12 per frame and is printed times 3.6: frame 30 gives 3.6 and 13
            // km/h, frame 150 gives 18 and 65 km/h.
            hauler.speed = frame * 0.12f;
            // DataBus.Write only notifies on a changed value, so each of these one-off writes
            // triggers its subscribers once.
            if (frame == 60)
            {
                dataBus.Write(DataBusKey.BeamLights, true);
                dataBus.Write(DataBusKey.LeftBlinkerLights, true);
                dataBus.Write(DataBusKey.AutomaticGear, 2);
                dataBus.Write(DataBusKey.Gear, 3);
                dataBus.Write(DataBusKey.EnginePower, 85f);
                dataBus.Write(DataBusKey.kWh_km, 1.25f);
                autoSpeed.SetAccel();
                languageButton.OnMove(new AxisEventData { moveDir = MoveDirection.Right });
            }

            if (frame == 120)
            {
                brakes.ServiceBrake = 0.5f;
            }

            // From a zero start, frame 30 reports t=0.6s and frame 150 reports t=3.0s; a blinker's
            // 0.5 s phase lasts 25 frames, since CoroutineService resumes a routine once Time.time
            // reaches its ResumeAt.
            Time.deltaTime = 0.02f;
            Time.time += Time.deltaTime;
            // FixedUpdate reaches all roots before any Update does, matching Unity's order within
            // a frame.
            foreach (var root in roots) root.BroadcastMessage("FixedUpdate");
            foreach (var root in roots) root.BroadcastMessage("Update");

            // Reports at frames 30, 60, 90, 120 and 150; at frame 60 the values written earlier in
            // that frame have already gone through FixedUpdate and Update.
            if (frame % 30 == 0)
            {
                Console.WriteLine($"t={Time.time:F1}s speed={hauler.speed * 3.6f:F0} km/h (limit {lane.speedLimit}) cruise={autoSpeed.ActiveAutoSpeedMode} at {hauler.cruiseControlSpeedKph} km/h");
                Console.WriteLine($"  lights: beam {Lamp(lights.BeamLights)}, left {Lamp(lights.LeftBlinker)}, right {Lamp(lights.RightBlinker)}; fuel lamp {Lamp(failures.FuelLevel)}; hand accelerator {Lamp(accelerator.HandAccelerator)}");
                Console.WriteLine($"  ISA: {isa.CurrentSignal}, image {Lamp(isaPanel.IsaImage)} rgb({isaPanel.IsaImage.color.r}, {isaPanel.IsaImage.color.g}, {isaPanel.IsaImage.color.b})");
                Console.WriteLine($"  automatic gear lamps: {string.Join("", gear.gears.Select(g => g.color.a == 1f ? "#" : "."))}; manual gear: '{manualGear.BigGears.Gear.text}'");
                Console.WriteLine($"  kW {kwh.kwSlider.value}, kWh/km {kwh.kwh_kmText.text}; battery {battery.battLevelText.text}");
                // Shows what the language button stored through the menu's StoreParameter, or an
                // empty string while nothing is stored, since GetParameter returns null and null
                // interpolates as empty.
                Console.WriteLine($"  menu: {languageButton.ButtonTitle.text} {languageButton.SelectionValueLabel.text} (stored '{menu.GetParameter("language")}'); {weatherButton.name}");
            }
        }

        // 6. The end.
        foreach (var root in roots) root.BroadcastMessage("OnDisable");
        // OnDisable reaches every root before OnDestroy reaches any.
        foreach (var root in roots) root.BroadcastMessage("OnDestroy");
    }
}
