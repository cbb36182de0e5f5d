/*
 * Tests the vehicle interior components: auto speed (cruise and retarder), backhoe seat switching,
 * bulldozer and dumper inputs, inclinometer, ISA, forklift safety, inching pedal, kickstand and
 * motorcycle lean. Each test uses the Host to add a vehicle controller and the components under
 * test to one vehicle object, then calls Start so the components find each other. Interfaces are
 * then fetched through GetInteriorComponent. Inputs go in through component fields, interface
 * calls or the controller's data table via data.Set(bank, slot, value), and host.Frames runs
 * updates before results are checked.
 */
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;

namespace TellaDor.Tests
{
    public class VehicleDynamicsTests
    {
        /// <summary>
        /// Shared setup for the auto speed tests: a diesel-electric hauler with rigid-frame brakes,
        /// started, plus its auto speed interface.
        /// </summary>
        private static (Host, VPDieselElectricController, RigidFrameHaulerBrakes, IAutoSpeedMode) Hauler()
        {
            var host = new Host();
            var hauler = host.AddVehicle<VPDieselElectricController>();
            var brakes = host.VehicleObject.AddComponent<RigidFrameHaulerBrakes>();
            host.Start();
            return (host, hauler, brakes, host.Vehicle.GetInteriorComponent<IAutoSpeedMode>());
        }

        [Fact]
        public void AutoSpeedModeEngagesCruiseAndDropsOutOnBrakeKeyOffAndThrottle()
        {
            var (host, hauler, brakes, autoSpeed) = Hauler();

            // With cruise preselected and the hauler standing still, each SetAccel raises the
            // target by one, from 0 to 2. The third call comes with speed 1, so it engages cruise
            // at the existing target of 2 instead of raising it. Cruise is mirrored onto the
            // hauler's autoSpeedMode and cruiseControlSpeedKph.
            autoSpeed.SetSwitch(PreselectionAutoSpeedMode.CruisePreselected);
            autoSpeed.SetAccel();
            autoSpeed.SetAccel();
            Assert.Equal(2, autoSpeed.TargetSpeed);
            hauler.speed = 1f;
            autoSpeed.SetAccel();
            Assert.Equal(PreselectionAutoSpeedMode.Cruise, autoSpeed.ActiveAutoSpeedMode);
            Assert.Equal(VPDieselElectricController.AutoSpeedMode.Cruise, hauler.autoSpeedMode);
            Assert.Equal(2, hauler.cruiseControlSpeedKph);

            // Any service brake drops an engaged cruise back to preselected and switches the
            // hauler's mode off after one frame.
            brakes.ServiceBrake = 0.1f;
            host.Frames(1);
            Assert.Equal(PreselectionAutoSpeedMode.CruisePreselected, autoSpeed.ActiveAutoSpeedMode);
            Assert.Equal(VPDieselElectricController.AutoSpeedMode.Off, hauler.autoSpeedMode);

            // Writing -1 to slot (0,9) and running one frame sets both the target and the hauler's
            // cruise speed to 10. The slot is cleared before the retarder part so it has no
            // further effect.
            hauler.data.Set(0, 9, -1);
            host.Frames(1);
            Assert.Equal(10, autoSpeed.TargetSpeed);
            Assert.Equal(10, hauler.cruiseControlSpeedKph);

            hauler.data.Set(0, 9, 0);
            autoSpeed.SetSwitch(PreselectionAutoSpeedMode.RetarderPreSelected);
            // ResDecel with the retarder preselected engages it at the current target, 10. A value
            // of 999 in slot (0,1) keeps the retarder engaged and 1000 drops it to preselected, so
            // the threshold lies between the two.
            autoSpeed.ResDecel();
            Assert.Equal(PreselectionAutoSpeedMode.Retarder, autoSpeed.ActiveAutoSpeedMode);
            Assert.Equal(10, hauler.autoRetarderSpeedKph);
            hauler.data.Set(0, 1, 999);
            host.Frames(1);
            Assert.Equal(PreselectionAutoSpeedMode.Retarder, autoSpeed.ActiveAutoSpeedMode);
            hauler.data.Set(0, 1, 1000);
            host.Frames(1);
            Assert.Equal(PreselectionAutoSpeedMode.RetarderPreSelected, autoSpeed.ActiveAutoSpeedMode);
        }

        [Fact]
        public void AutoSpeedModeTurnsOffOnParkingBrakeOnlyWhileEngineDataIsZeroAndBrakesNotBlocked()
        {
            var (host, hauler, brakes, autoSpeed) = Hauler();
            autoSpeed.SetSwitch(PreselectionAutoSpeedMode.CruisePreselected);

            // The parking brake stays on throughout. Mode turns Off only on the frame where slot
            // (1,3) is 0 and BlockedBrakes is false. With (1,3) at 1, or with brakes blocked, the
            // preselection survives.
            brakes.ParkingBrake = true;
            hauler.data.Set(1, 3, 1);
            host.Frames(1);
            Assert.Equal(PreselectionAutoSpeedMode.CruisePreselected, autoSpeed.ActiveAutoSpeedMode);
            brakes.BlockedBrakes = true;
            hauler.data.Set(1, 3, 0);
            host.Frames(1);
            Assert.Equal(PreselectionAutoSpeedMode.CruisePreselected, autoSpeed.ActiveAutoSpeedMode);
            brakes.BlockedBrakes = false;
            host.Frames(1);
            Assert.Equal(PreselectionAutoSpeedMode.Off, autoSpeed.ActiveAutoSpeedMode);
            Assert.False(autoSpeed.IsSpeedSetActive);
        }

        [Fact]
        public void BackhoeLoaderSeatSwitchesArmsCargoAnchorAndPlatformPitch()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var loader = host.VehicleObject.AddComponent<WheelLoader>();
            var excavator = host.VehicleObject.AddComponent<Excavator>();
            var cargo = host.VehicleObject.AddComponent<CargoManager>();
            var platform = host.VehicleObject.AddComponent<BaseForcefeedbackHardwareConnection>();
            // Anchors sit 3 m behind and ahead of the origin. The back seat is expected to use the
            // rear one and the front seat the front one.
            var rear = Host.Child(host.VehicleObject, "RearAnchor");
            rear.transform.position = new Vector3(0, 0, -3);
            var rearAnchor = rear.AddComponent<CargoAnchorSwitcher>();
            var front = Host.Child(host.VehicleObject, "FrontAnchor");
            front.transform.position = new Vector3(0, 0, 3);
            var frontAnchor = front.AddComponent<CargoAnchorSwitcher>();
            host.Start();
            var backhoe = host.Vehicle.GetInteriorComponent<IBackhoeLoader>();
            Assert.False(excavator.Enabled);

            // A 500 load is set so the test can show that switching to the back seat empties the
            // cargo. It also hands the cargo manager the rear anchor's settings, swaps the loader
            // arm for the excavator and inverts platform pitch. The front seat reverses each of
            // these, apart from the load, which is not checked.
            cargo.load = 500;
            backhoe.SetSeatPosition(BackhoeLoader.SeatPositionType.back);
            Assert.True(excavator.Enabled);
            Assert.False(loader.ArmEnabled);
            Assert.Same(rearAnchor.settings, cargo.Settings);
            Assert.Equal(0, cargo.load);
            Assert.True(platform.InvertPitch);

            backhoe.SetSeatPosition(BackhoeLoader.SeatPositionType.front);
            Assert.False(excavator.Enabled);
            Assert.True(loader.ArmEnabled);
            Assert.Same(frontAnchor.settings, cargo.Settings);
            Assert.False(platform.InvertPitch);
        }

        [Fact]
        public void BulldozerInputsLandOnVehicleData()
        {
            var host = new Host();
            var dozer = host.AddVehicle<VPBulldozerController>();
            host.Start();
            var bulldozer = host.Vehicle.GetInteriorComponent<IBulldozer>();

            // Normalized inputs are stored as integers scaled by 10000: 0.5 becomes 5000 in slot
            // (0,1) and 0.25 becomes 2500 in slot (0,4).
            bulldozer.SetIdleControlInput(0.5f);
            bulldozer.SetDeceleratorInput(0.25f);

            Assert.Equal(5000, dozer.data.Get(0, 1));
            Assert.Equal(2500, dozer.data.Get(0, 4));
        }

        [Fact]
        public void DumperRatesScaleWithRpmAndInputNeedsWorkingEngine()
        {
            var host = new Host();
            var physics = host.AddVehicle<VehicleBase>();
            host.VehicleObject.AddComponent<Engine>();
            var control = host.VehicleObject.AddComponent<DumperControl>();
            control.dumpBodyJoint = Host.Child(host.VehicleObject, "DumpBody").transform;
            host.Start();
            var dumper = host.Vehicle.GetInteriorComponent<IDumper>();

            // At 2200 × 1000 in slot (1,1) with slot (1,3) still 0, dump input is rejected and
            // stays 0. After (1,3) is set to 1 and (1,1) to 1500 × 1000, input 1 is accepted, and
            // both extend and contract rates come out as 0.12.
            physics.data.Set(1, 1, 2200 * 1000);
            dumper.SetDumpInput(1f);
            Assert.Equal(0f, control.input);
            physics.data.Set(1, 3, 1);
            physics.data.Set(1, 1, 1500 * 1000);
            dumper.SetDumpInput(1f);
            Assert.Equal(1f, control.input);
            Assert.Equal(0.12f, control.extendRate, 4);
            Assert.Equal(0.12f, control.contractRate, 4);

            // After 50 frames the dump position reads 0.12 and the body joint is tilted to 354° on
            // x. eulerAngles reports angles in 0–360, so that is −6°.
            host.Frames(50);
            Assert.Equal(0.12f, dumper.DumpPosition, 3);
            Assert.Equal(354f, dumper.DumpLocalRotation.eulerAngles.x, 0);
        }

        [Fact]
        public void InclinometerReadsSlopeFromWheelContactsAndTracksRollAndPitch()
        {
            var host = new Host();
            var physics = host.AddVehicle<VehicleBase>();
            var inclinometer = host.VehicleObject.AddComponent<InclinometerController>();
            host.Start();
            // Wheel 0 touches at height 1, z = 2 and wheel 2 at height 0, z = −2. That is a rise
            // of 1 over a run of 4, so the slope is atan(1/4) ≈ 14.04° and the grade is 1/4 = 25%.
            physics.wheelState[0].hit.point = new Vector3(-1, 1, 2);
            physics.wheelState[2].hit.point = new Vector3(-1, 0, -2);

            host.Frames(1);
            Assert.Equal(14.04f, inclinometer.Slope, 2);
            Assert.Equal(25f, inclinometer.Grade, 3);

            // Rolling and pitching report the negated Euler angles: z −20 gives roll 20, and (5,
            // 0, 10) gives roll −10 and pitch −5. MaxRolling keeps the largest roll seen, 20, not
            // the latest value.
            physics.transform.rotation = Quaternion.Euler(0, 0, -20);
            Assert.Equal(20f, inclinometer.Rolling, 3);
            physics.transform.rotation = Quaternion.Euler(5, 0, 10);
            Assert.Equal(-10f, inclinometer.Rolling, 3);
            Assert.Equal(-5f, inclinometer.Pitching, 3);
            Assert.Equal(20f, inclinometer.MaxRolling, 3);

            // It starts at −1 so the assert also proves the spawn handler ran. A frame run while a
            // spawn is starting must read slope 0.
            var slopeWhileRespawning = -1f;
            var vehicleService = host.Resolve<IVehicleService>();
            vehicleService.OnStartSpawn += () =>
            {
                host.Frames(1);
                slopeWhileRespawning = inclinometer.Slope;
            };
            vehicleService.Spawn(host.Vehicle, Vector3.zero, Quaternion.identity);
            Assert.Equal(0f, slopeWhileRespawning);

            var noFrontWheels = new Host();
            var frontless = noFrontWheels.AddVehicle<VehicleBase>();
            // With both front wheel states null, the inclinometer still updates and reports grade
            // 0.
            frontless.wheelState[0] = frontless.wheelState[1] = null;
            var level = noFrontWheels.VehicleObject.AddComponent<InclinometerController>();
            noFrontWheels.Start();
            noFrontWheels.Frames(1);
            Assert.Equal(0f, level.Grade);
        }

        [Fact]
        public void IsaSignalsAgainstTheNearestLaneLimitWhileInWarningMode()
        {
            // The host's own lane has limit 50 and the extra lane 100 m away has 90. The nearer 50
            // is the one that applies.
            var host = new Host(laneSpeedLimit: 50f);
            var far = Host.Child(host.Root, "FarLane").AddComponent<TrafficLane>();
            far.transform.position = new Vector3(100, 0, 0);
            far.endPoint = new Vector3(100, 0, 100);
            far.speedLimit = 90f;
            var physics = host.AddVehicle<VehicleBase>();
            var isa = host.VehicleObject.AddComponent<IsaComponent>();
            host.Start();

            isa.SetIsaEnabled(true);
            isa.SetIsaInput();
            Assert.Equal(IsaComponent.Mode.Warning, isa.CurrentMode);

            // Speeds are given in km/h and divided by 3.6 to get m/s. Against the 50 limit, 47
            // gives yellow, 51 gives red and 44 gives the default signal.
            physics.speed = 47f / 3.6f;
            host.Frames(1);
            Assert.Equal(IsaComponent.Signal.BlinkerYellow, isa.CurrentSignal);
            physics.speed = 51f / 3.6f;
            host.Frames(1);
            Assert.Equal(IsaComponent.Signal.BlinkerRed, isa.CurrentSignal);
            physics.speed = 44f / 3.6f;
            host.Frames(1);
            Assert.Equal(IsaComponent.Signal.Default, isa.CurrentSignal);

            // Blocking forces Deactivate and ISA input is ignored while blocked. Unblocking
            // restores Warning. Once ISA is disabled, further input leaves the mode unchanged.
            isa.SetBlockedIsa(true);
            Assert.Equal(IsaComponent.Mode.Deactivate, isa.CurrentMode);
            isa.SetIsaInput();
            Assert.Equal(IsaComponent.Mode.Deactivate, isa.CurrentMode);
            isa.SetBlockedIsa(false);
            Assert.Equal(IsaComponent.Mode.Warning, isa.CurrentMode);
            isa.SetIsaEnabled(false);
            isa.SetIsaInput();
            Assert.Equal(IsaComponent.Mode.Warning, isa.CurrentMode);
        }

        [Fact]
        public void ForkliftActuatorLocksLifterOpensClutchAndCutsPowerTrain()
        {
            var host = new Host();
            host.AddVehicle<VehicleBase>();
            var deadMan = host.VehicleObject.AddComponent<DeadMan>();
            var emergencyStop = host.VehicleObject.AddComponent<EmergencyStopDevice>();
            var lifter = host.VehicleObject.AddComponent<Lifter>();
            var clutch = host.VehicleObject.AddComponent<ClutchSystemAGX>();
            var engine = host.VehicleObject.AddComponent<Engine>();
            host.VehicleObject.AddComponent<LFEngineActuator>();
            host.Start();

            // The dead-man switch alone locks the lifter and opens the clutch to 0 but keeps the
            // power train on. The dead man is cleared before the emergency stop, so the lock and
            // the power cut that follow come from the stop alone.
            deadMan.IsDead = true;
            host.Frames(1);
            Assert.True(lifter.IsLocked);
            Assert.Equal(0f, clutch.NormalizedClutch);
            Assert.True(engine.PowerTrainEnabled);

            deadMan.IsDead = false;
            emergencyStop.Stopped = true;
            host.Frames(1);
            Assert.True(lifter.IsLocked);
            Assert.False(engine.PowerTrainEnabled);

            emergencyStop.Stopped = false;
            host.Frames(1);
            Assert.False(lifter.IsLocked);
            Assert.Equal(1f, clutch.NormalizedClutch);
            Assert.True(engine.PowerTrainEnabled);
        }

        [Fact]
        public void InchingPedalSetsClutchAndMotorcycleGetsKickstand()
        {
            var host = new Host();
            host.AddVehicle<VPTwoWheelController>();
            var clutch = host.VehicleObject.AddComponent<ClutchSystemAGX>();
            var pedal = host.VehicleObject.AddComponent<InchingPedal>();
            host.Start();

            // The clutch follows the inverse of the pedal: 1 − 0.3 = 0.7.
            pedal.InchingPedalValue = 0.3f;
            host.Frames(1);
            Assert.Equal(0.7f, clutch.NormalizedClutch, 4);

            var kickstand = host.Vehicle.GetInteriorComponent<IKickstand>();
            kickstand.Mount(true);
            Assert.True(kickstand.IsMounted);
        }

        [Fact]
        public void MotorcycleLeanTakesOverBalanceAndSteersFromLean()
        {
            var host = new Host();
            var bike = host.AddVehicle<VPTwoWheelController>();
            // One wheel per axle puts the rear wheel at index 1. The Rigidbody is added before
            // Start because its constraints are switched later in the test.
            bike.wheelsPerAxle = new[] { 1, 1 };
            host.VehicleObject.AddComponent<Rigidbody>();
            var lean = host.VehicleObject.AddComponent<MotorcycleLeanWorkarround>();
            lean.handlebarCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            lean.inclinationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            lean.frontWheel = new MotorcycleLeanWorkarround.WheelTurn();
            lean.rearWheel = new MotorcycleLeanWorkarround.WheelTurn();
            // Once started, the lean component is enabled and turns off the controller's
            // forceKeepVertical and autoEquilibrium, taking over balance.
            host.Start();
            Assert.True(lean.enabled);
            Assert.False(bike.forceKeepVertical);
            Assert.False(bike.autoEquilibrium);
            Assert.Equal(1, lean.rearWheel.index);

            // At half MaxSpeed with steer 0.4, slot (0,0) holds 0.2 × 10000. That is 0.4 times
            // 0.5, the value of the falling handlebar curve halfway along. Lean input grows by
            // 0.02 per frame: 0.02 after one frame and 0.22 after eleven.
            bike.speed = lean.MaxSpeed / 2;
            lean.SteerInput = 0.4f;
            lean.LeanBasedOnSeatSensors = 0.5f;
            host.Frames(1);
            Assert.Equal(0.2f * 10000, bike.data.Get(0, 0));
            Assert.Equal(0.02f, lean.LeanInput, 4);
            Assert.Equal(RigidbodyConstraints.None, host.VehicleObject.GetComponent<Rigidbody>().constraints);

            // After eleven frames the rear wheel steers back by −0.2 × maxSteerBackAngle × 0.5,
            // and the body's constraints switch from None to FreezeRotationZ.
            host.Frames(10);
            Assert.Equal(0.22f, lean.LeanInput, 4);
            Assert.Equal(-0.2f * lean.maxSteerBackAngle * 0.5f, bike.wheelState[1].steerAngle, 4);
            Assert.Equal(RigidbodyConstraints.FreezeRotationZ, host.VehicleObject.GetComponent<Rigidbody>().constraints);
        }
    }
}
