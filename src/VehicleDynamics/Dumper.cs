/*
 * Wraps DumperControl so the dump body moves faster at higher engine rpm and gets no input while
 * the engine isn't working. Creation succeeds only when the vehicle base carries a DumperControl.
 * The base extend and contract rates are captured at construction, so each call scales the
 * original rates and the boost never builds on itself.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class Dumper : IDumper
    {
        private DumperControl dumperControl;
        private IEngine engine;

        /// <summary>
        /// Rate multiplier at MaxRpm; at IdleRpm the multiplier is 1.
        /// </summary>
        private const float MaxRpmPowerBoostModifier = 1.4f;

        public bool FloatingDump { get => floatingDump; set => floatingDump = value; }
        public bool FixedDump { get; set; }
        public bool IsDumpGoingUp { get; set; }
        public bool IsDumpGoingDown { get; set; }

        private bool floatingDump = false;

        private float initialDumpContractRate = 0;
        private float initialDumpExtendRate = 0;
        
        public static Dumper CreateIfDumper(Vehicle vehicle)
        {
            var dumperControl = vehicle.VehicleBase.GetComponent<DumperControl>();
            if (dumperControl != null)
            {
                var engine = vehicle.GetInteriorComponent<IEngine>();
                return new Dumper(dumperControl, engine);
            }

            return null;
        }

        private Dumper(DumperControl dumperControl, IEngine engine)
        {
            this.engine = engine;
            this.dumperControl = dumperControl;
            // Baselines for every later boost.
            initialDumpExtendRate = dumperControl.extendRate;
            initialDumpContractRate = dumperControl.contractRate;
        }

        public void SetDumpInput(float input)
        {
            // Maps the current rpm from the IdleRpm..MaxRpm range onto
            // 1..MaxRpmPowerBoostModifier.
            var dumpPowerBoost = MathUtils.Scale(engine.Rpm(), engine.IdleRpm, engine.MaxRpm, 1f, MaxRpmPowerBoostModifier);
            dumperControl.contractRate = initialDumpContractRate * dumpPowerBoost;
            dumperControl.extendRate = initialDumpExtendRate * dumpPowerBoost;
            // The rates are updated even when the engine is off; only the input is zeroed.
            dumperControl.input = engine.IsWorking() ? input : 0;
        }

        public Quaternion DumpLocalRotation => dumperControl.dumpBodyJoint.transform.localRotation;
        public float DumpPosition => dumperControl.position;
    }
}
