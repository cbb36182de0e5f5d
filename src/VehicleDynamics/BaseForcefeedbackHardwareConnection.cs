using UnityEngine;

namespace VehicleDynamics
{
    // The motion platform's connection reads InvertPitch; the platform itself is a device and is not here.
    public class BaseForcefeedbackHardwareConnection : MonoBehaviour
    {
        public bool InvertPitch { get; set; }
    }
}
