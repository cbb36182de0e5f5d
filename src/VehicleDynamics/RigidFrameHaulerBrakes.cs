/*
 * Plain holder for brake inputs: two float pedal values and three on/off brake states, with no
 * logic linking them.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class RigidFrameHaulerBrakes : MonoBehaviour, IRigidFrameHaulerBrakes
    {
        public float ServiceBrake { get; set; }
        public float RetarderPedal { get; set; }
        public bool ParkingBrake { get; set; }
        public bool LoadDumpBrake { get; set; }
        public bool BlockedBrakes { get; set; }
    }
}
