/*
 * Measures the vehicle's slope along its length from the ground hit points of a front and a rear
 * wheel, and reports roll and pitch from the body rotation with running maxima. Zenject injection
 * subscribes to vehicle-ready, which then hooks the spawn start and completion events so readings
 * are zeroed during a respawn. SetVehiclePhysics picks a wheel on the first and the last axle and
 * marks the component initialized. FixedUpdate then recomputes Slope and Grade on each physics
 * step.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class InclinometerController : MonoBehaviour, IInclinometer, IComponent, IVehiclePhysicsReliant
    {
        private IVehicleService _vehicleService;
        private bool _initialized;
        private VehiclePhysics.VehicleBase _vehicleBase;
        private int _wheelIndexFront;
        private int _wheelIndexRear;
        /// <summary>
        /// True between OnStartSpawn and OnCompletedSpawn.
        /// </summary>
        private bool _isRespawnVehicle;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        public float Slope { get; private set; }
        
        public float Grade { get; private set; }

        public float MaxRolling { get; private set; }

        public float MaxPitching { get; private set; }

        public bool IsInclinometerEnabled { get; private set; }

        private void OnVehicleReady()
        {
            _vehicleService.OnStartSpawn += OnStartSpawn;
            _vehicleService.OnCompletedSpawn += OnCompletedSpawn;
        }

        private void OnStartSpawn()
        {
            _isRespawnVehicle = true;
        }

        private void OnCompletedSpawn()
        {
            _isRespawnVehicle = false;
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            _vehicleBase = vehiclebase;
            _wheelIndexFront = GetWheelIndex(0);
            // The last axle is GetAxleCount() - 1.
            _wheelIndexRear = GetWheelIndex(_vehicleBase.GetAxleCount() - 1);
            _initialized = true;
        }

        public void ApplyParsedSettings(bool parsedSettingsInclinometer)
        {
            IsInclinometerEnabled = parsedSettingsInclinometer;
        }

        /// <summary>
        /// Prefers the wheel at the default position and falls back to the right wheel. Returns -1
        /// when neither has wheel state, which makes FixedUpdate report zero.
        /// </summary>
        private int GetWheelIndex(int axle)
        {
            var wheelIndexDefault = _vehicleBase.GetWheelIndex(axle, VehiclePhysics.VehicleBase.WheelPos.Default);

            if (wheelIndexDefault < 0)
            {
                return -1;
            }

            // if there's a wheel state for the given default index, then return that
            if (_vehicleBase.wheelState[wheelIndexDefault] != null)
            {
                return wheelIndexDefault;
            }

            // check if there's a wheel state for the right wheel index
            var wheelIndexRight = _vehicleBase.GetWheelIndex(axle, VehiclePhysics.VehicleBase.WheelPos.Right);

            // if first left then right wheel index is null, then return -1
            if (_vehicleBase.wheelState[wheelIndexRight] == null)
            {
                return -1;
            }

            // otherwise return the right wheel index, which is actually valid and contains data
            return wheelIndexRight;
        }

        private void FixedUpdate()
        {
            // Any missing setup, an invalid wheel index or a respawn in progress zeroes Slope and
            // Grade rather than keeping stale values.
            if (!_initialized || _vehicleBase.wheelState == null || _vehicleBase.wheelState.Length == 0 || _wheelIndexFront < 0 || _wheelIndexRear < 0 || _isRespawnVehicle)
            {
                Slope = 0;
                Grade = 0;
                return;
            }
            
            // Projecting onto the plane through the vehicle's position with its right vector as
            // normal drops sideways offset, so only height and length difference remain. Slope is
            // then 90 minus the angle of the rear-to-front vector from up: front 1 m higher over a
            // 1 m run gives 45, and a lower front gives a negative slope. Grade is the tangent in
            // percent clamped to ±60, so 10° gives about 17.6 and 45° caps at 60.
            var rayCastWheelFrontPoint = _vehicleBase.wheelState[_wheelIndexFront].hit.point;
            var rayCastWheelBackPoint = _vehicleBase.wheelState[_wheelIndexRear].hit.point;
            var vehiclePositionAxle = _vehicleBase.cachedTransform.position;

            // project rayCast onto vehicle plane
            rayCastWheelFrontPoint = EdyCommonTools.MathUtility.ClosestPointOnPlane(vehiclePositionAxle, _vehicleBase.cachedTransform.right, rayCastWheelFrontPoint);
            rayCastWheelBackPoint = EdyCommonTools.MathUtility.ClosestPointOnPlane(vehiclePositionAxle, _vehicleBase.cachedTransform.right, rayCastWheelBackPoint);

            // the angle of direction between the two wheels 
            Slope = 90 - Vector3.Angle((rayCastWheelFrontPoint - rayCastWheelBackPoint), Vector3.up);

            // the conversion of the Slope-Value in a usable value
            Grade = Mathf.Clamp(Mathf.Tan(Slope * Mathf.Deg2Rad) * 100, -60, 60);
        }

        /// <summary>
        /// Euler z is wrapped to -180..180, so 350 becomes -10. Its absolute value raises
        /// MaxRolling, and the negated angle is returned (10 here). MaxRolling only updates when
        /// this getter is read.
        /// </summary>
        public float Rolling
        {
            get
            {
                var roll = _vehicleBase.transform.rotation.eulerAngles.z;

                if (roll > 180)
                {
                    roll -= 360;
                }

                var value = roll;

                if (value < 0)
                {
                    value *= -1;
                }

                if (value > MaxRolling)
                {
                    MaxRolling = value;
                }

                if (MaxRolling > 180)
                {
                    MaxRolling = 180;
                }

                return -1 * roll;
            }
        }

        /// <summary>
        /// Same scheme as Rolling on Euler x; MaxPitching updates only when this is read, and the
        /// sign is flipped on return.
        /// </summary>
        public float Pitching
        {
            get
            {
                var pitch = _vehicleBase.transform.rotation.eulerAngles.x;

                if (pitch > 180)
                {
                    pitch -= 360;
                }

                var value = pitch;

                if (value < 0)
                {
                    value *= -1;
                }

                if (value > MaxPitching)
                {
                    MaxPitching = value;
                }

                if (MaxPitching > 180)
                {
                    MaxPitching = 180;
                }

                return -1 * pitch;
            }
        }
    }
}
