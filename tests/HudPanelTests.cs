/*
 * Checks the HUD panels' behaviour by building scenes through Host and writing values to the data
 * bus. Each test then advances frames and checks image alpha, text and slider values. Most panels
 * stay dark until the key is on, and a one-second lamp check of four Quarter frames follows the
 * key turning on.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;

namespace TellaDor.Tests
{
    public class HudPanelTests
    {
        /// <summary>
        /// Four of these frames make the one-second lamp check. Two make half a second, which is
        /// how long the blinkers stay lit or dark.
        /// </summary>
        private const float Quarter = 0.25f;

        /// <summary>
        /// The bus returns default 0 before any write, and a write equal to the stored value
        /// notifies no one. A write to another key does not reach this handler. After
        /// unsubscribing, writes are still stored but no longer notified.
        /// </summary>
        [Fact]
        public void DataBusNotifiesOnlyChangesUntilUnsubscribed()
        {
            var bus = new DataBus();
            var seen = new List<object>();
            System.Action<DataBusObject> onChange = obj => seen.Add(obj.Value);
            Assert.Equal(0f, bus.Read<float>(DataBusKey.EnginePower));

            bus.SubscribeOnChangeValue(DataBusKey.EnginePower, onChange);
            bus.Write(DataBusKey.EnginePower, 10f);
            bus.Write(DataBusKey.EnginePower, 10f);
            bus.Write(DataBusKey.Gear, 2);
            bus.UnsubscribeOnChangeValue(DataBusKey.EnginePower, onChange);
            bus.Write(DataBusKey.EnginePower, 20f);
            Assert.Equal(new object[] { 10f }, seen);
            Assert.Equal(20f, bus.Read<float>(DataBusKey.EnginePower));
        }

        /// <summary>
        /// Writing key 0 lights all four lamps at once. After the one-second check, each lamp shows
        /// its own value.
        /// </summary>
        [Fact]
        public void LightsRunLampCheckFollowBusAndBlink()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var panel = host.AddPanel<HCOM_LightsHandler, HDES_TP_Lights>(out var lights);
            var beam = lights.BeamLights = Host.Image(panel);
            var left = lights.LeftBlinker = Host.Image(panel);
            var right = lights.RightBlinker = Host.Image(panel);
            var warning = lights.Warning = Host.Image(panel);
            host.Start();
            Assert.False(Host.Shown(beam) || Host.Shown(left));

            host.Write(DataBusKey.KeyState, 0);
            Assert.True(Host.Shown(beam) && Host.Shown(left) && Host.Shown(right) && Host.Shown(warning));
            // All light values are still false, so the beam and blinkers go dark once the check
            // ends.
            host.Frames(4, Quarter);
            Assert.False(Host.Shown(beam) || Host.Shown(left) || Host.Shown(right));
            // After the check, a write shows at once, with no frame needed.
            host.Write(DataBusKey.BeamLights, true);
            Assert.True(Host.Shown(beam));

            host.Write(DataBusKey.LeftBlinkerLights, true);
            Assert.True(Host.Shown(left));
            // Lit at the write, dark after half a second, then lit again after one second, while
            // the right blinker stays dark.
            host.Frames(2, Quarter);
            Assert.False(Host.Shown(left));
            host.Frames(2, Quarter);
            Assert.True(Host.Shown(left));
            Assert.False(Host.Shown(right));

            // Warning lights both blinkers along with the warning lamp, and they blink together.
            host.Write(DataBusKey.LeftBlinkerLights, false);
            host.Write(DataBusKey.WarningLights, true);
            Assert.True(Host.Shown(left) && Host.Shown(right) && Host.Shown(warning));
            host.Frames(2, Quarter);
            Assert.False(Host.Shown(left) || Host.Shown(right));

            // With the key off, everything is dark within half a second.
            host.Write(DataBusKey.KeyState, -1);
            host.Frames(2, Quarter);
            Assert.False(Host.Shown(beam) || Host.Shown(left) || Host.Shown(right) || Host.Shown(warning));
        }

        /// <summary>
        /// Lamps driven by failures and the hand-accelerator LED hide their values while the key is
        /// off.
        /// </summary>
        [Fact]
        public void FailureLampAndHandAcceleratorLedShowOnlyWhileKeyIsOn()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var failures = host.AddPanel<HCOM_MachineryFailuresHandler, HDES_MachineryFailures>(out var failureLamps);
            var battery = failureLamps.Battery = Host.Image(failures);
            var fuel = failureLamps.FuelLevel = Host.Image(failures);
            var accelerator = host.AddPanel<HCOM_MachineryHandAcceleratorHandler, HDES_MachineryHandAccelerator>(out var acceleratorLed);
            var led = acceleratorLed.HandAccelerator = Host.Image(accelerator);
            host.Start();

            // The write is stored, but the LED stays dark because the key is off.
            host.Write(DataBusKey.HandAcceleratorLED, true);
            Assert.False(Host.Shown(led));
            // Once the check ends, the LED shows the true value written before the key turned on.
            host.Write(DataBusKey.KeyState, 0);
            host.Frames(4, Quarter);
            Assert.True(Host.Shown(led));
            host.Write(DataBusKey.BatteryFailure, true);
            Assert.True(Host.Shown(battery));
            Assert.False(Host.Shown(fuel));

            // Key off hides the lamps at once, with no frames run.
            host.Write(DataBusKey.KeyState, -1);
            Assert.False(Host.Shown(led) || Host.Shown(battery));
        }

        /// <summary>
        /// Sets the lane limit to 50 km/h and gives the image distinct white, yellow and red
        /// colours. ISA is enabled or disabled before Start runs.
        /// </summary>
        private static (Host, VehicleBase, IsaComponent, HDES_ISA) IsaScene(bool enabled)
        {
            var host = new Host(laneSpeedLimit: 50f);
            var physics = host.AddVehicle<VehicleBase>();
            var isa = host.VehicleObject.AddComponent<IsaComponent>();
            isa.SetIsaEnabled(enabled);
            var panel = host.AddPanel<HCOM_PI_ISAHandler, HDES_ISA>(out var descriptor);
            descriptor.IsaImage = Host.Image(panel);
            descriptor.IsaImage.color = descriptor.DefaultColor = new Color(1, 1, 1);
            descriptor.YellowColor = new Color(1, 1, 0);
            descriptor.RedColor = new Color(1, 0, 0);
            host.Start();
            return (host, physics, isa, descriptor);
        }

        [Fact]
        public void IsaIndicatorBlinksRedOverTheLimitAndYellowJustUnder()
        {
            var (host, physics, isa, descriptor) = IsaScene(enabled: true);
            isa.SetIsaInput();

            // Speed is in metres per second, so 55 km/h is 55/3.6.
            physics.speed = 55f / 3.6f;
            var alphas = new HashSet<float>();
            // Over eight 0.1-second frames, green is always 0, so the colour is red, and alpha
            // takes both 0 and 1, so it blinks.
            for (var i = 0; i < 8; i++)
            {
                host.Frames(1, 0.1f);
                alphas.Add(descriptor.IsaImage.color.a);
                Assert.Equal(0f, descriptor.IsaImage.color.g);
            }

            Assert.Equal(new HashSet<float> { 0f, 1f }, alphas);
            // At 47 km/h the colour is yellow, with green 1 and blue 0.
            physics.speed = 47f / 3.6f;
            host.Frames(1, 0.1f);
            Assert.Equal(1f, descriptor.IsaImage.color.g);
            Assert.Equal(0f, descriptor.IsaImage.color.b);
        }

        /// <summary>
        /// When ISA is disabled at Start, the test expects the image to stay hidden and white. This
        /// holds even after ISA is enabled later and the component's signal becomes BlinkerRed at
        /// 80 km/h.
        /// </summary>
        [Fact]
        public void IsaIndicatorStaysHiddenAndStillWhenIsaIsNotEnabled()
        {
            var (host, physics, isa, descriptor) = IsaScene(enabled: false);
            Assert.False(Host.Shown(descriptor.IsaImage));

            isa.SetIsaEnabled(true);
            isa.SetIsaInput();
            physics.speed = 80f / 3.6f;
            host.Frames(4, 0.1f);
            Assert.Equal(IsaComponent.Signal.BlinkerRed, isa.CurrentSignal);
            Assert.False(Host.Shown(descriptor.IsaImage));
            Assert.Equal(1f, descriptor.IsaImage.color.b);
        }

        /// <summary>
        /// Five gear images. With no frames run, only one image lights, chosen by gear and hand
        /// brake.
        /// </summary>
        [Fact]
        public void AutomaticGearLightsTheGearAndHandBrakeTheBase()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var panel = host.AddPanel<HCOM_Yutong_Gear, HDES_Yutong_Gear>(out var descriptor);
            descriptor.gears = Enumerable.Range(0, 5).Select(_ => Host.Image(panel)).ToArray();
            host.Start();

            // Automatic, key on and gear 2 light index 2.
            host.Write(DataBusKey.IsAutomatic, true);
            host.Write(DataBusKey.KeyState, 0);
            host.Write(DataBusKey.AutomaticGear, 2);
            Assert.Equal(new[] { false, false, true, false, false }, descriptor.gears.Select(Host.Shown));
            // The hand brake lights index 1 instead of the gear.
            host.Write(DataBusKey.HandBrake, true);
            Assert.Equal(new[] { false, true, false, false, false }, descriptor.gears.Select(Host.Shown));
            // Gear 4 with the hand brake released lights index 0.
            host.Write(DataBusKey.AutomaticGear, 4);
            host.Write(DataBusKey.HandBrake, false);
            Assert.Equal(new[] { true, false, false, false, false }, descriptor.gears.Select(Host.Shown));
        }

        /// <summary>
        /// With multiplier 2, two gearbox gears share one shown number, and an arrow tells which of
        /// the pair is engaged.
        /// </summary>
        [Fact]
        public void ManualGearShowsNeutralReverseGearWithArrowsAndLowGear()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            host.Vehicle.HudData.multiplier = 2;
            var panel = host.AddPanel<HCOM_Yutong_OnlyManualGear, HDES_Yutong_OnlyManualGear>(out var descriptor);
            var gear = descriptor.BigGears.Gear = Host.Text(panel);
            var shortArrow = descriptor.BigGears.ShortGearArrow = Host.Image(panel);
            var longArrow = descriptor.BigGears.LongGearArrow = Host.Image(panel);
            host.Start();

            host.Write(DataBusKey.IsEngineRunning, true);
            Assert.Equal("N", gear.text);
            // Gear 0 shows N and -1 shows R.
            host.Write(DataBusKey.Gear, -1);
            Assert.Equal("R", gear.text);
            // Gears 3 and 4 both show 2. The odd gear lights the short arrow and the even gear the
            // long one.
            host.Write(DataBusKey.Gear, 3);
            Assert.Equal("2", gear.text);
            Assert.True(Host.Shown(shortArrow) && !Host.Shown(longArrow));
            host.Write(DataBusKey.Gear, 4);
            Assert.Equal("2", gear.text);
            Assert.True(Host.Shown(longArrow) && !Host.Shown(shortArrow));

            // While shifting, a gear write leaves the text alone. When the shift ends, gear 6
            // shows 3.
            host.Write(DataBusKey.IsGearboxShifting, true);
            host.Write(DataBusKey.Gear, 6);
            Assert.Equal("2", gear.text);
            host.Write(DataBusKey.IsGearboxShifting, false);
            Assert.Equal("3", gear.text);

            // With the low gear on, gear 2 shows L and gear 5 shows 2. With lo2Gear on, gear 0
            // still shows N.
            host.Vehicle.HudData.logear = true;
            host.Write(DataBusKey.Gear, 2);
            Assert.Equal("L", gear.text);
            host.Write(DataBusKey.Gear, 5);
            Assert.Equal("2", gear.text);
            host.Vehicle.HudData.logear = false;
            host.Vehicle.HudData.lo2Gear = true;
            host.Write(DataBusKey.Gear, 0);
            Assert.Equal("N", gear.text);

            // With the engine off, the text is empty. A gear written meanwhile appears on restart.
            host.Write(DataBusKey.IsEngineRunning, false);
            Assert.Equal("", gear.text);
            host.Write(DataBusKey.Gear, -1);
            host.Write(DataBusKey.IsEngineRunning, true);
            Assert.Equal("R", gear.text);
        }

        /// <summary>
        /// The power slider rests at -110 while the key is off and follows EnginePower one frame
        /// after the key turns on.
        /// </summary>
        [Fact]
        public void KwhPanelFollowsPowerWhileKeyIsOnAndShowsConsumption()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var panel = host.AddPanel<HCOM_Yutong_kWh, HDES_Yutong_kWh>(out var descriptor);
            descriptor.kwSlider = Host.Slider(panel);
            descriptor.kwh_hSlider = Host.Slider(panel);
            descriptor.kwh_hText = Host.Text(panel);
            descriptor.kwh_kmSlider = Host.Slider(panel);
            descriptor.kwh_kmText = Host.Text(panel);
            host.Start();

            host.Write(DataBusKey.EnginePower, 42f);
            host.Frames(1);
            Assert.Equal(-110f, descriptor.kwSlider.value);
            host.Write(DataBusKey.KeyState, 0);
            host.Frames(1);
            Assert.Equal(42f, descriptor.kwSlider.value);

            // Consumption texts show two decimals, so 1.234 becomes 1.23 and 0.5 becomes 0.50. The
            // per-km slider takes the raw value.
            host.Write(DataBusKey.kWh_h, 1.234f);
            host.Write(DataBusKey.kWh_km, 0.5f);
            Assert.Equal("1.23", descriptor.kwh_hText.text);
            Assert.Equal("0.50", descriptor.kwh_kmText.text);
            Assert.Equal(0.5f, descriptor.kwh_kmSlider.value);
        }

        /// <summary>
        /// The bar is hidden until the key is on.
        /// </summary>
        [Fact]
        public void BatteryPanelLightsLevelAndTemperatureSquares()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var panel = host.AddPanel<HCOM_Yutong_BarBattTemp, HDES_Yutong_BarBattTemp>(out var descriptor);
            descriptor.battSquares = Enumerable.Range(0, 5).Select(_ => Host.Image(panel)).ToArray();
            descriptor.battTempSquares = Enumerable.Range(0, 4).Select(_ => Host.Image(panel)).ToArray();
            descriptor.leftGOBar = Host.Image(panel).gameObject;
            descriptor.rightGOBar = Host.Image(panel).gameObject;
            descriptor.battSlider = Host.Slider(panel);
            descriptor.battLevelText = Host.Text(panel);
            var bar = descriptor.leftGOBar.GetComponent<Image>();
            host.Start();
            Assert.False(Host.Shown(bar));

            host.Write(DataBusKey.KeyState, 0);
            Assert.True(Host.Shown(bar));
            // Level 0.5 lights only the middle square of five and reads 50%. Temperature 100
            // lights index 2 of the four temperature squares.
            host.Write(DataBusKey.BatteryLevel, 0.5f);
            host.Write(DataBusKey.BatteryTemperature, 100f);
            Assert.Equal(new[] { false, false, true, false, false }, descriptor.battSquares.Select(Host.Shown));
            Assert.Equal("50%", descriptor.battLevelText.text);
            Assert.Equal(new[] { false, false, true, false }, descriptor.battTempSquares.Select(Host.Shown));

            // Key off hides the bar and squares and resets the text to 0%.
            host.Write(DataBusKey.KeyState, -1);
            Assert.False(Host.Shown(bar) || descriptor.battSquares.Any(Host.Shown));
            Assert.Equal("0%", descriptor.battLevelText.text);
        }
    }
}
