using UnityEngine;

namespace TellaDor.Services
{
    // The simulator's state machine: one GameObject with its PlayMakerFSM, made on first request.
    public class FsmFactory
    {
        private GameObject _simulatorFsm;

        public GameObject GetSimulatorFsm()
        {
            if (_simulatorFsm == null)
            {
                _simulatorFsm = new GameObject("SimulatorFSM");
                _simulatorFsm.AddComponent<PlayMakerFSM>();
            }

            return _simulatorFsm;
        }
    }
}
