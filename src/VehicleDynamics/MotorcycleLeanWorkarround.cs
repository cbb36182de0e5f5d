/*
 * Balances and steers a two-wheeler from lean inputs from seat sensors and an inclinometer,
 * replacing the physics package's auto-equilibrium, which SetVehiclePhysics switches off. The
 * component is disabled in Awake and enabled once SetVehiclePhysics supplies the controller. From
 * then on, each FixedUpdate steers the front wheel through the data bus, applies a roll-correcting
 * torque, steers the rear wheel against the lean, toggles the roll freeze and moves LeanInput
 * toward desiredInclination. The wheels use the LeanInput from the previous step, because
 * ProcessLean sets the new target after them.
 */
using System;
using EdyCommonTools;
using UnityEngine;
using UnityEngine.Serialization;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class MotorcycleLeanWorkarround : MonoBehaviour, IVehicleReliant, IMotorcycleLean
    {
        [Serializable]
        public class WheelTurn
        {
            public int index;
            public float maxAngle;
            public float bias;
            public float cachedValue;

            /// <summary>
            /// Caps speedNorm at 1, scales maxAngle by a bias curve of 1 - speedNorm, and caches
            /// the result.
            /// </summary>
            public float GetSteerAngle(float speedNorm)
            {
                speedNorm = Mathf.Min(1, speedNorm);
                var angle = BiasedRatio.BiasedLerpRaw(1 - speedNorm, bias) * maxAngle;
                cachedValue = angle;
                return angle;
            }
        }

        /// <summary>
        /// Divisor for SpeedNorm and for every curve lookup, which are all evaluated on speed /
        /// maxSpeed.
        /// </summary>
        [SerializeField] private float maxSpeed = 33.333336f;
        public bool doConstraints = true;
        public float threshold = 0.1f;
        public bool doKeepVertical = true;
        public float keepVerticalFactor = 1f;
        public ForceMode mode = ForceMode.VelocityChange;
        public float maxSteerBackAngle = 7f;
        public float maxSteerFrontAngleForInclinationHelp = 10f;
        public float bodyInclinationMultiplier = 0.5f;
        public float headInclinationMultiplier = 0.5f;
        public float headPitchDeadzone = 10f;
        public float inclinationDeadzone = 0.1f;
        public float seatSensorLeanFactor = 1f;
        public float angularDrag = 5f;
        [FormerlySerializedAs("m_HandleBarCurve")]
        public AnimationCurve handlebarCurve;
        [FormerlySerializedAs("m_InclinationCurve")]
        public AnimationCurve inclinationCurve;
        public WheelTurn frontWheel;
        public WheelTurn rearWheel;
        private VPTwoWheelController motorcycle;
        private Rigidbody rb;

        public float counterSteerMaxTurn;
        public float desiredInclination;
        public float desiredCounterSteerInclination;
        public float inclinometerLeanFactor;
        public bool counterSteering;
        private float handlebarSteer;
        private float steerRawValue;
        public float LeanBasedOnSeatSensors { get; set; }
        public float LeanBasedOnInclinometer { get; set; }
        public float LeanInput { get; set; }

        private float LeanRaw;
        public float BankAngle { get; private set; }
        public float SpeedNorm { get; private set; }
        public float MaxSpeed { get => maxSpeed; set => maxSpeed = value; }
        public float SteerInput { set => steerRawValue = value; }
        public int inputActionId;

        private void Awake()
        {
            desiredCounterSteerInclination = 0f;
            // Kept disabled so FixedUpdate cannot run before a controller has been assigned.
            enabled = false;
        }

        public void SetVehicle(Vehicle vehicle) => SetVehiclePhysics(vehicle.VehicleBase);

        public void SetVehiclePhysics(VehicleBase v)
        {
            motorcycle = (VPTwoWheelController)v;
            rb = motorcycle.cachedRigidbody;
            motorcycle.forceKeepVertical = false;
            motorcycle.equilibriumFactor = 0.0f;
            motorcycle.autoEquilibrium = false;
            // The rear wheel is looked up at axle 1, default position.
            rearWheel.index = motorcycle.GetWheelIndex(1, VehicleBase.WheelPos.Default);
            enabled = true;
        }

        public void FixedUpdate()
        {

            if (!motorcycle.initialized)
            {
                return;
            }
            
            UpdateFrontWheel();

            KeepVertical();

            var speed = motorcycle.speed;
            // Not capped, so speeds above maxSpeed give values over 1.
            SpeedNorm = speed / maxSpeed;

            UpdateRearWheel();

            UpdateConstraints();

            ProcessLean();

            UpdateAngularDrag();

            // The step size is deltaTime times the sum of both lean factors. For example, a 0.02
            // step with factors summing to 1 moves 0.02 per step and reaches 0.5 in 25 steps.
            LeanInput = Mathf.MoveTowards(LeanInput, desiredInclination, Time.deltaTime * (inclinometerLeanFactor + seatSensorLeanFactor));
        }

        private void KeepVertical()
        {
            BankAngle = QuaternionUtils.GetRoll(motorcycle.cachedTransform.localRotation);
            // The torque about the forward axis is opposite to the bank angle and proportional to
            // keepVerticalFactor.
            if (doKeepVertical)
                rb.AddRelativeTorque(-keepVerticalFactor * BankAngle * Vector3.forward, mode);
        }

        private void UpdateConstraints()
        {
            if (doConstraints)
            {
                // Roll is frozen while the lean input exceeds the threshold and freed otherwise.
                // Assigning here replaces any other constraints on the rigidbody.
                if (Mathf.Abs(LeanInput) > threshold)
                {
                    rb.constraints = RigidbodyConstraints.FreezeRotationZ;
                }
                else
                {
                    rb.constraints = RigidbodyConstraints.None;
                }
            }
        }

        private void ProcessLean()
        {
            // Weighted sum of both lean sources, then deadzone-filtered and scaled by
            // bodyInclinationMultiplier.
            LeanRaw = LeanBasedOnInclinometer * inclinometerLeanFactor + LeanBasedOnSeatSensors * seatSensorLeanFactor;
            desiredInclination = FilteredLean(LeanRaw) * bodyInclinationMultiplier;
        }

        private void UpdateAngularDrag()
        {
            rb.angularDrag = angularDrag;
        }

        private void UpdateFrontWheel()
        {
            var speed = motorcycle.speed;

            // The handlebar value is scaled by the curve at the current speed ratio. When the
            // curve is 0 or below and counter-steering is off, it is zeroed.
            if (counterSteering || handlebarCurve.Evaluate(speed / maxSpeed) > 0)
            {
                steerRawValue *= handlebarCurve.Evaluate(speed / maxSpeed);
            }
            else
            {
                steerRawValue = 0;
            }

            // adapt front wheel to inclination
            var inclinationSteering =
                LeanInput *
                maxSteerFrontAngleForInclinationHelp *
                inclinationCurve.Evaluate(speed / maxSpeed) /
                motorcycle.maxSteerAngle;

            // The lean help is expressed as a fraction of maxSteerAngle: LeanInput 0.5, 10°, curve
            // 1 and maxSteerAngle 40 add 0.125.
            steerRawValue += inclinationSteering;

            SetData(channel: 0, id: 0, value: steerRawValue);
        }

        private void SetData(int channel, int id, float value)
        {
            // The data bus takes fixed-point integers scaled by 10000, so 0.125 is sent as 1250.
            int odbIIvalue = Utils.Float2ODBII(value, 10000);
            motorcycle.data.Set(channel, id, odbIIvalue);
        }

        private void UpdateRearWheel()
        {
            var axleRear = motorcycle.wheelState[rearWheel.index];

            var speed = motorcycle.speed;

            // Steers opposite to the lean: LeanInput 0.5 with the curve at 1 and the default 7°
            // gives -3.5°.
            axleRear.steerAngle = -LeanInput * maxSteerBackAngle * inclinationCurve.Evaluate(speed / MaxSpeed);

        }

        /// <summary>
        /// Values inside ±inclinationDeadzone give 0. Beyond it the range is remapped so the
        /// deadzone edge maps to 0 and 0.5 stays 0.5, and negative values are handled the same way.
        /// </summary>
        private float FilteredLean(float _leanRaw)
        {
            if (_leanRaw > inclinationDeadzone)
            {
                return MathUtils.Scale(_leanRaw, inclinationDeadzone, 0.5f, 0f, 0.5f);
            }
            if (_leanRaw < -inclinationDeadzone)
            {
                return MathUtils.Scale(_leanRaw, -inclinationDeadzone, -0.5f, 0f, -0.5f);
            }
            return 0;
        }
    }
}
