/*
 * Holds a cruise or retarder speed-hold choice for a diesel-electric vehicle and writes it into
 * VPDieselElectricController's autoSpeedMode and target-kph fields. SetSwitch records the switch
 * position and arms that mode. SetAccel and ResDecel raise or lower TargetSpeed, and once the
 * vehicle moves faster than 0.2 they promote a preselected mode to its engaged form.
 * SetVehiclePhysics and SetVehicle must supply the controller and the brakes before Update runs
 * each frame; Update resets speeds on a data flag, drops back to the switch mode when braking, and
 * turns everything off on parking or load-dump brake. ModifySpeed picks the controller field from
 * the switch position, not from the active mode.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

#pragma warning disable 0649

namespace VehicleDynamics
{
    /// <summary>
    /// Preselected values keep the controller's auto-speed off while TargetSpeed is adjusted;
    /// Cruise and Retarder engage it.
    /// </summary>
    public enum PreselectionAutoSpeedMode
    {
        Off, 
        CruisePreselected, 
        RetarderPreSelected, 
        Cruise, 
        Retarder
    }

    public class AutoSpeedMode: IAutoSpeedMode, IVehiclePhysicsReliant, IVehicleReliant
    {
        private VPDieselElectricController VPvehicle;
        /// <summary>
        /// SetMode falls back to this position when braking cancels an engaged mode, and
        /// ModifySpeed uses it to choose which controller speed field to write.
        /// </summary>
        private PreselectionAutoSpeedMode AutoSpeedModeSwitch { get; set; }
        public PreselectionAutoSpeedMode ActiveAutoSpeedMode { get; private set; }
        public bool IsSpeedSetActive { get; private set; }
        public float TargetSpeed { get; private set; }
        public bool DumpIsFloating { get; set; }

        private IRigidFrameHaulerBrakes brakes;

        public void SetSwitch(PreselectionAutoSpeedMode switchMode)
        {
            // Repeating the current position does nothing, so a Cruise that was promoted from
            // CruisePreselected is not knocked back while the switch stays put.
            if (switchMode != AutoSpeedModeSwitch)
            {
                SetMode(switchMode);
                AutoSpeedModeSwitch = switchMode;
            }
        }

        public void SetMode(PreselectionAutoSpeedMode newMode)
        {
            // Re-selecting the active mode leaves IsSpeedSetActive and the controller untouched.
            if (newMode == ActiveAutoSpeedMode)
            {
                return;
            }
            
            // Every mode except Off counts as a speed set, and the Off case clears this again.
            IsSpeedSetActive = true;
            switch (newMode)
            {
                case PreselectionAutoSpeedMode.Off:
                    ActiveAutoSpeedMode = newMode;
                    IsSpeedSetActive = false;
                    VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Off;
                    break;
                // Both preselected modes hold the controller off; they only remember which engaged
                // mode to promote to.
                case PreselectionAutoSpeedMode.CruisePreselected:
                    ActiveAutoSpeedMode = PreselectionAutoSpeedMode.CruisePreselected;
                    VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Off;
                    break;
                case PreselectionAutoSpeedMode.RetarderPreSelected:
                    ActiveAutoSpeedMode = PreselectionAutoSpeedMode.RetarderPreSelected;
                    VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Off;
                    break;
                case PreselectionAutoSpeedMode.Cruise:
                    ActiveAutoSpeedMode = newMode;
                    VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Cruise;
                    break;
                case PreselectionAutoSpeedMode.Retarder:
                    ActiveAutoSpeedMode = newMode;
                    VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Retarder;
                    break;
            }
        }

        public void SetAccel()
        {
            switch (ActiveAutoSpeedMode)
            {
                case PreselectionAutoSpeedMode.CruisePreselected:
                    // When moving, the first press engages Cruise at the stored TargetSpeed
                    // without adding 1. At standstill each press only raises the target, for
                    // example from 10 to 11.
                    if (VPvehicle.speed > 0.2f)
                    {
                        SetMode(PreselectionAutoSpeedMode.Cruise);
                        ModifySpeed(TargetSpeed);
                    }
                    else
                    {
                        TargetSpeed++;
                    }

                    break;
                case PreselectionAutoSpeedMode.RetarderPreSelected:  
                    if (VPvehicle.speed > 0.2f)
                    {
                        SetMode(PreselectionAutoSpeedMode.Retarder);
                        ModifySpeed(TargetSpeed);
                    }
                    else
                    {
                        TargetSpeed++;
                    }

                    break;
                // In an engaged mode each press adds 1 and writes the new target to the controller
                // straight away.
                case PreselectionAutoSpeedMode.Cruise:
                    TargetSpeed++;
                    ModifySpeed(TargetSpeed);
                    break;
                case PreselectionAutoSpeedMode.Retarder:
                    TargetSpeed++;
                    ModifySpeed(TargetSpeed);
                    break;
                default:
                    break;
            }

            // Keeps TargetSpeed from going below 0. Off and the default case change nothing else.
            TargetSpeed = Mathf.Clamp(TargetSpeed, 0, Mathf.Infinity);
        }

        public void ResDecel()
        {
            switch (ActiveAutoSpeedMode)
            {
                case PreselectionAutoSpeedMode.CruisePreselected:
                    if (VPvehicle.speed > 0.2f)
                    {
                        SetMode(PreselectionAutoSpeedMode.Cruise);
                        ModifySpeed(TargetSpeed);
                    }
                    else
                    {
                        TargetSpeed--;
                    }

                    break;
                case PreselectionAutoSpeedMode.RetarderPreSelected:
                    if (VPvehicle.speed > 0.2f)
                    {
                        SetMode(PreselectionAutoSpeedMode.Retarder);
                        ModifySpeed(TargetSpeed);
                    }
                    else
                    {
                        TargetSpeed--;
                    }
                    break;
                case PreselectionAutoSpeedMode.Cruise:
                    // ModifySpeed stores the lowered value as the new TargetSpeed after clamping,
                    // so a target of 0 stays 0.
                    ModifySpeed(TargetSpeed - 1);
                    break;
                case PreselectionAutoSpeedMode.Retarder:
                    ModifySpeed(TargetSpeed - 1);
                    break;
                default:
                    break;
            }
            
            TargetSpeed = Mathf.Clamp(TargetSpeed, 0, Mathf.Infinity);
        }

        private void ModifySpeed(float value)
        {
            // TargetSpeed is stored even when the switch is Off and no controller field is written
            // below.
            TargetSpeed = Mathf.Clamp(value, 0, Mathf.Infinity);

            // With the switch on CruisePreselected and the active mode promoted to Cruise, the
            // value still goes to cruiseControlSpeedKph.
            switch (AutoSpeedModeSwitch)
            {
                case PreselectionAutoSpeedMode.Cruise:
                    VPvehicle.cruiseControlSpeedKph = Mathf.Clamp(value, 0, Mathf.Infinity);
                    break;
                case PreselectionAutoSpeedMode.Retarder:
                    VPvehicle.autoRetarderSpeedKph = Mathf.Clamp(value, 0, Mathf.Infinity);
                    break;
                case PreselectionAutoSpeedMode.CruisePreselected:
                    VPvehicle.cruiseControlSpeedKph = Mathf.Clamp(value, 0, Mathf.Infinity);
                    break;
                case PreselectionAutoSpeedMode.RetarderPreSelected:
                    VPvehicle.autoRetarderSpeedKph = Mathf.Clamp(value, 0, Mathf.Infinity);
                    break;
            }
        }

        private void CheckAutoSpeedDisabling()
        {
            // Every frame in which data channel 0, id 9 reads -1, the target goes back to 10.
            if(VPvehicle.data.Get(0, 9) == -1) ResetSettledSpeeds();

            switch (ActiveAutoSpeedMode)
            {
                case PreselectionAutoSpeedMode.Cruise:
                    // Either brake input at 0.1 or above drops Cruise back to the switch position.
                    // For CruisePreselected this turns the controller off but keeps TargetSpeed.
                    if(brakes.ServiceBrake >= 0.1f || brakes.RetarderPedal >= 0.1f)
                        SetMode(AutoSpeedModeSwitch);
                    break;
                case PreselectionAutoSpeedMode.Retarder:
                    // Channel 0, id 1 is read as a fixed-point value scaled by 10000, so a stored
                    // 1000 reaches the 0.1 limit.
                    if (VPvehicle.data.Get(0, 1)/10000f >= 0.1f)
                        SetMode(AutoSpeedModeSwitch);
                    break;
            }
        }

        private void CheckInnerAutoSpeedDisable()
        {
            // Parking or load-dump brake forces Off, but only while brakes are not blocked and
            // data channel 1, id 3 reads 0.
            if(brakes.ParkingBrake || brakes.LoadDumpBrake)
            {
                if (!brakes.BlockedBrakes)
                {
                    if (VPvehicle.data.Get(1, 3) == 0) {
                        SetMode(PreselectionAutoSpeedMode.Off);
                    }
                }
            }
        }

        private void ResetSettledSpeeds()
        {
            // Fixed target of 10, pushed through ModifySpeed so the controller field chosen by the
            // switch is updated too.
            TargetSpeed = 10;
            ModifySpeed(TargetSpeed);
        }

        public void Update()
        {
            // The brake check runs first, so a forced Off from the second check overrides it in
            // the same frame.
            CheckAutoSpeedDisabling();
            CheckInnerAutoSpeedDisable();
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            // A direct cast, so a VehicleBase of any other type throws InvalidCastException.
            VPvehicle = (VPDieselElectricController)vehiclebase;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            brakes = vehicle.GetInteriorComponent<IRigidFrameHaulerBrakes>();

        }
    }
}
