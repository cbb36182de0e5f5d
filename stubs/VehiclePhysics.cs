// Stand-in for Vehicle Physics Pro (VehiclePhysics, VehiclePhysics.Specialized, EdyCommonTools),
// the physics asset, which is not here. No solver: the host sets speed, wheel contacts and data
// as the physics would, and reads what the scripts write.
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    // The vehicle's data bus: integer values by channel and id.
    public class VehicleData
    {
        private readonly Dictionary<(int, int), int> _values = new Dictionary<(int, int), int>();

        public int Get(int channel, int id) => _values.TryGetValue((channel, id), out var value) ? value : 0;

        public void Set(int channel, int id, int value) => _values[(channel, id)] = value;
    }

    public class WheelState
    {
        public RaycastHit hit;
        public float steerAngle;
    }

    public class VehicleBase : MonoBehaviour
    {
        public enum WheelPos
        {
            Default,
            Left,
            Right
        }

        public VehicleData data = new VehicleData();
        public float speed;
        public bool initialized = true;

        // Wheels are numbered axle by axle, left before right; one wheel on an axle is its default.
        public int[] wheelsPerAxle = { 2, 2 };
        public WheelState[] wheelState;

        public Transform cachedTransform => transform;
        public Rigidbody cachedRigidbody => GetComponent<Rigidbody>();

        public int GetAxleCount() => wheelsPerAxle.Length;

        public int GetWheelIndex(int axle, WheelPos position)
        {
            if (axle < 0 || axle >= wheelsPerAxle.Length)
            {
                return -1;
            }

            var first = 0;
            for (var i = 0; i < axle; i++)
            {
                first += wheelsPerAxle[i];
            }

            return position == WheelPos.Right && wheelsPerAxle[axle] > 1 ? first + 1 : first;
        }
    }

    public class VPTwoWheelController : VehicleBase
    {
        public bool forceKeepVertical = true;
        public float equilibriumFactor = 1f;
        public bool autoEquilibrium = true;
        public float maxSteerAngle = 35f;
    }
}

namespace VehiclePhysics.Specialized
{
    public class VPDieselElectricController : VehicleBase
    {
        public enum AutoSpeedMode
        {
            Off,
            Cruise,
            Retarder
        }

        public AutoSpeedMode autoSpeedMode;
        public float cruiseControlSpeedKph;
        public float autoRetarderSpeedKph;
    }

    public class VPBulldozerController : VehicleBase
    {
    }

    public class DumperControl : MonoBehaviour
    {
        public float input;
        public float extendRate = 0.1f;
        public float contractRate = 0.1f;
        public float maxAngle = 50f;
        public float position;
        public Transform dumpBodyJoint;

        private void FixedUpdate()
        {
            position = Mathf.Clamp(position + input * (input > 0 ? extendRate : contractRate) * Time.deltaTime, 0, 1);
            if (dumpBodyJoint != null)
            {
                dumpBodyJoint.localRotation = Quaternion.Euler(-position * maxAngle, 0, 0);
            }
        }
    }
}

namespace EdyCommonTools
{
    public static class MathUtility
    {
        public static Vector3 ClosestPointOnPlane(Vector3 planePoint, Vector3 planeNormal, Vector3 point)
        {
            var normal = planeNormal * (1 / planeNormal.magnitude);
            return point - normal * Vector3.Dot(point - planePoint, normal);
        }
    }

    public static class BiasedRatio
    {
        // Bends a 0..1 ratio toward 0 (bias under 0.5) or 1 (bias over 0.5); 0.5 leaves it linear.
        public static float BiasedLerpRaw(float ratio, float bias)
        {
            if (bias <= 0)
            {
                return 0;
            }

            return ratio / ((1 / bias - 2) * (1 - ratio) + 1);
        }
    }
}
