/*
 * A vehicle part whose only state is an ArmEnabled flag, which is true by default.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class WheelLoader : MonoBehaviour, IWheelLoader
    {
        public bool ArmEnabled { get; set; } = true;
    }
}
