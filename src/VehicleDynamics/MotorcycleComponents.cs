/*
 * Small components for a machine with dead-man and emergency-stop inputs, an inching pedal, and an
 * engine actuator that combines them. Other code sets the flags and the pedal value. InchingPedal
 * and LFEngineActuator read them in OnUpdate, after InjectDependencies has resolved their
 * dependencies from the container.
 */
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class DeadMan : BaseVehicleComponent, IDeadMan
    {
        public bool IsDead { get; set; }
    }

    public class EmergencyStopDevice : BaseVehicleComponent, IEmergencyStop
    {
        public bool Stopped { get; set; }
    }
    
    public class InchingPedal : BaseVehicleComponent, IInchingPedal
    {
        public float InchingPedalValue { get; set; }
        
        private ClutchSystemAGX _clutchSystem;

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Inverts the pedal: fully pressed (1) gives clutch 0 and released (0) gives clutch 1.
            _clutchSystem.NormalizedClutch = 1f - InchingPedalValue;
        }

        public override void InjectDependencies(IContainer container)
        {
            _clutchSystem = container.GetVehicleComponent<ClutchSystemAGX>();
        }
    }

    [RequireComponent(typeof(IDeadMan))]
    [RequireComponent(typeof(IEmergencyStop))]
    public class LFEngineActuator : BaseVehicleComponent, IEngineActuator
    {
        private IDeadMan _deadMan;
        private IEmergencyStop _emergencyStop;
        private ILifter _lifter;
        private IClutch _clutch;
        private IEngineExtended _powerTrain;

        public override void InjectDependencies(IContainer container)
        {
            base.InjectDependencies(container);

            _deadMan = container.GetVehicleComponent<IDeadMan>();
            _emergencyStop = container.GetVehicleComponent<IEmergencyStop>();
            _lifter = container.GetVehicleComponent<ILifter>();
            _clutch = container.GetVehicleComponent<IClutch>();
            _powerTrain = container.GetVehicleComponent<IEngineExtended>();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            var isDeadOrStopped = IsDeadOrStopped();

            // Either flag locks the lifter and sets the clutch to 0. Only the emergency stop also
            // disables the power train, so the dead-man alone leaves it running but disconnected.
            _lifter.LockAnyMovement(isDeadOrStopped);
            _clutch.NormalizedClutch = isDeadOrStopped ? 0f : 1f;
            _powerTrain.PowerTrainEnabled = !_emergencyStop.Stopped;
        }

        private bool IsDeadOrStopped()
        {
            return _deadMan.IsDead || _emergencyStop.Stopped;
        }
    }
}
