/*
 * A vehicle part whose only state is an Enabled flag, which is on by default.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class Excavator : MonoBehaviour, IExcavator
    {
        public bool Enabled { get; set; } = true;
    }
}
