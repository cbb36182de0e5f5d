/*
 * Serializable HUD settings of a vehicle: a multiplier that defaults to 1, plus three boolean
 * flags.
 */
using System;

namespace VehicleDatabase.HardwareStructures
{
    [Serializable]
    public class HudData
    {
        public int multiplier = 1;
        public bool logear;
        public bool lo1Gear;
        public bool lo2Gear;
    }
}
