/*
 * Contracts between the vehicle root, its parts and the services around it. Vehicle.Start gives
 * the VehicleBase to implementers of IVehiclePhysicsReliant and itself to implementers of
 * IVehicleReliant. Callers find parts by these interfaces through Vehicle.GetInteriorComponent.
 * IVehicleService registers spawned vehicles and tells subscribers when one is ready.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IComponent
    {
    }

    /// <summary>
    /// Vehicle.Start calls this once on each interior object and child Component that implements
    /// the interface, before any SetVehicle call.
    /// </summary>
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(VehicleBase vehiclebase);
    }

    /// <summary>
    /// Vehicle.Start calls this after all SetVehiclePhysics calls have run.
    /// </summary>
    public interface IVehicleReliant
    {
        void SetVehicle(Vehicle vehicle);
    }

    /// <summary>
    /// Dynamics implements this by scaling VehicleBase.speed by 3.6.
    /// </summary>
    public interface IVehicleRigidbody
    {
        float SpeedInKilometersPerHour();
    }

    public interface IAutoSpeedMode
    {
        PreselectionAutoSpeedMode ActiveAutoSpeedMode { get; }
        bool IsSpeedSetActive { get; }
        float TargetSpeed { get; }
        bool DumpIsFloating { get; set; }
        void SetSwitch(PreselectionAutoSpeedMode switchMode);
        void SetMode(PreselectionAutoSpeedMode newMode);
        void SetAccel();
        void ResDecel();
        void Update();
    }

    public interface IBackhoeLoader
    {
        BackhoeLoader.SeatPositionType SeatPosition { get; }
        void SetSeatPosition(BackhoeLoader.SeatPositionType position);
    }

    public interface IBulldozer
    {
        bool IsContraRotating { get; set; }
        float IdleControlInput { get; }
        float DeceleratorControlInput { get; }
        void SetIdleControlInput(float input);
        void SetDeceleratorInput(float input);
    }

    public interface IDumper
    {
        bool FloatingDump { get; set; }
        bool FixedDump { get; set; }
        bool IsDumpGoingUp { get; set; }
        bool IsDumpGoingDown { get; set; }
        Quaternion DumpLocalRotation { get; }
        float DumpPosition { get; }
        void SetDumpInput(float input);
    }

    public interface IInclinometer
    {
        float Slope { get; }
        float Grade { get; }
        float MaxRolling { get; }
        float MaxPitching { get; }
        bool IsInclinometerEnabled { get; }
        float Rolling { get; }
        float Pitching { get; }
        void ApplyParsedSettings(bool parsedSettingsInclinometer);
    }

    public interface IIsa
    {
        event Action<IsaComponent.Signal> OnISASignal;
        event Action<IsaComponent.Mode> OnISAMode;
        IsaComponent.Signal CurrentSignal { get; }
        IsaComponent.Mode CurrentMode { get; }
        bool IsIsaActive { get; }
        bool IsIsaEnabled { get; }
        bool IsIsaEngaged { get; }
        bool IsaInput { get; }
        void SetIsaInput();
        void SetIsaActive(int mode);
        void SetIsaEnabled(bool enable);
        void SetBlockedIsa(bool isBlocked);
    }

    public interface IKickstand
    {
        bool IsMounted { get; }
        void Mount(bool isMounted);
    }

    public interface IMotorcycleLean
    {
        float LeanBasedOnSeatSensors { get; set; }
        float LeanBasedOnInclinometer { get; set; }
        float LeanInput { get; set; }
        float BankAngle { get; }
        float SpeedNorm { get; }
        float MaxSpeed { get; set; }
        float SteerInput { set; }
        /// <summary>
        /// Declared here rather than inherited from IVehiclePhysicsReliant, so Vehicle.Start
        /// reaches an implementer only if the implementer also declares IVehiclePhysicsReliant.
        /// </summary>
        void SetVehiclePhysics(VehicleBase v);
        void FixedUpdate();
    }

    public interface IDeadMan
    {
        bool IsDead { get; set; }
    }

    public interface IEmergencyStop
    {
        bool Stopped { get; set; }
    }

    public interface IInchingPedal
    {
        float InchingPedalValue { get; set; }
    }

    public interface IEngineActuator
    {
    }

    /// <summary>
    /// RigidFrameHaulerBrakes implements this as plain properties with no logic linking them.
    /// </summary>
    public interface IRigidFrameHaulerBrakes
    {
        float ServiceBrake { get; set; }
        float RetarderPedal { get; set; }
        bool ParkingBrake { get; set; }
        bool LoadDumpBrake { get; set; }
        bool BlockedBrakes { get; set; }
    }

    /// <summary>
    /// Engine implements this and reads Rpm and IsWorking from its VehicleBase's data.
    /// </summary>
    public interface IEngine
    {
        float IdleRpm { get; }
        float MaxRpm { get; }
        float Rpm();
        bool IsWorking();
    }

    /// <summary>
    /// Engine implements this, with PowerTrainEnabled starting true.
    /// </summary>
    public interface IEngineExtended
    {
        bool PowerTrainEnabled { get; set; }
    }

    /// <summary>
    /// WheelLoader implements this, with ArmEnabled starting true.
    /// </summary>
    public interface IWheelLoader
    {
        bool ArmEnabled { get; set; }
    }

    /// <summary>
    /// Excavator implements this, with Enabled starting true.
    /// </summary>
    public interface IExcavator
    {
        bool Enabled { get; set; }
    }

    /// <summary>
    /// Lifter implements this by storing the flag, which it exposes as IsLocked.
    /// </summary>
    public interface ILifter
    {
        void LockAnyMovement(bool lockMovement);
    }

    /// <summary>
    /// ClutchSystemAGX implements this, starting at 1.
    /// </summary>
    public interface IClutch
    {
        float NormalizedClutch { get; set; }
    }

    /// <summary>
    /// VehicleService implements this, and Vehicle.Awake calls Spawn with its own pose. A ready
    /// callback runs at once if a vehicle has already spawned; otherwise it runs after the first
    /// Spawn.
    /// </summary>
    public interface IVehicleService
    {
        /// <summary>
        /// In VehicleService, OnStartSpawn is raised before the pose and MainVehicle are set, and
        /// OnCompletedSpawn is raised after.
        /// </summary>
        event Action OnStartSpawn;
        event Action OnCompletedSpawn;
        /// <summary>
        /// In VehicleService this is the vehicle from the latest Spawn, and it is null before the
        /// first one.
        /// </summary>
        Vehicle MainVehicle { get; }
        void SubscribeVehicleReady(Action onVehicleReady);
        void Spawn(Vehicle vehicle, Vector3 position, Quaternion rotation);
    }
}
