/*
 * Speed-limit warning that toggles between Deactivate and Warning. While in Warning it compares
 * the vehicle's km/h, rounded to two decimals, with the traffic service's lane speed each frame
 * and raises a signal event when the band changes. Mode changes take effect only after
 * SetIsaEnabled(true). Blocking forces Deactivate and unblocking restores the last mode the user
 * chose. Init must run before Warning is active, since Update reads speed through the rigidbody it
 * fetches.
 */
using TellaDor.Services;
using VehicleDynamics.ComponentBasedModel;
using Zenject;
using System;

namespace VehicleDynamics
{
    public class IsaComponent : BaseVehicleComponent, IIsa
    {
        public enum Signal
        {
            Default = 0, 
            Green = 1, 
            Yellow = 2, 
            BlinkerYellow = 3, 
            BlinkerRed = 4, 
            Red = 5
        }

        public enum Mode
        {
            Deactivate = 0, 
            Warning = 1
        }

        private IVehicleRigidbody _vehicleRb;

        [Inject] private ITrafficService _trafficService;
        [Inject] private IVehicleService _vehicleService;
        private Mode _currentMode;
        private Signal _currentSignal;
        private bool _isIsaBlocked;
        private int _activeStateBackup;
        /// <summary>
        /// Number of modes SetIsaInput cycles through (0 and 1).
        /// </summary>
        private int _avaiableModes = 2;
        private bool _isaActive;
        private bool _isaEnabled;
        private bool _isaEngaged;
        private int _mode;
        /// <summary>
        /// Used as a divisor, not a percentage: the yellow band is the top laneMax / speedDiffPerc,
        /// so 10 means the top tenth.
        /// </summary>
        public float speedDiffPerc = 10;
        private float _vehicleSpeed;
        private float _laneMaxSpeed;

        public event Action<Signal> OnISASignal;
        public event Action<Mode> OnISAMode;

        public Signal CurrentSignal
        {
            get => _currentSignal;
            private set
            {
                _currentSignal = value;
                // The setter fires the event on every assignment, even with an unchanged value,
                // which is why Update compares before assigning.
                OnISASignal?.Invoke(CurrentSignal);
            }
        }

        public Mode CurrentMode
        {
            get => _currentMode;
            private set
            {
                _currentMode = value;
                OnISAMode?.Invoke(CurrentMode);
            }
        }

        public bool IsIsaActive => _isaActive;
        public bool IsIsaEnabled => _isaEnabled;
        public bool IsIsaEngaged => _isaEngaged;

        public bool IsaInput { get; private set; }

        public override void Init()
        {
            _vehicleRb = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
        }

        private float SpeedInKmPerHour => (float) Math.Round(_vehicleRb.SpeedInKilometersPerHour(), 2);
        public void SetIsaInput()
        {
            if (_isIsaBlocked)
            {
                return;
            }

            // Toggles 0 → 1 → 0.
            _mode++;
            if (_mode == _avaiableModes)
            {
                _mode = 0;
            }

            // The choice is stored before the enabled check, so it is remembered even when ISA is
            // disabled.
            _activeStateBackup = _mode;
            SetActive(_mode);
        }

        private void SetActive(int mode)
        {
            // When disabled the request is ignored, and the current mode and signal stay as they
            // are.
            if (_isaEnabled == false)
            {
                return;
            }
            
            ChangeIsaMode(mode);
        }

        private void ChangeIsaMode(int mode)
        {
            switch (mode)
            {
                case 0: 
                    CurrentMode = Mode.Deactivate;
                    CurrentSignal = Signal.Default;
                    break;
                case 1: 
                    CurrentMode = Mode.Warning;
                    // Warning leaves the signal for Update to set on the next frame.
                    break;
            }
        }

        private void Update()
        {
            if (CurrentMode == Mode.Warning)
            {
                _vehicleSpeed = SpeedInKmPerHour;
                _laneMaxSpeed = _trafficService.GetUserLaneSpeed();
                    
                // With a lane speed of 50: above 45 and up to 50 gives BlinkerYellow, above 50
                // gives BlinkerRed, and 45 or less gives Default.
                if (_vehicleSpeed > _laneMaxSpeed - _laneMaxSpeed / speedDiffPerc && _vehicleSpeed <= _laneMaxSpeed)
                {
                    if (CurrentSignal != Signal.BlinkerYellow)
                    {
                        CurrentSignal = Signal.BlinkerYellow;
                    }
                }
                else if (_vehicleSpeed > _laneMaxSpeed)
                {
                    if (CurrentSignal != Signal.BlinkerRed)
                    {
                        CurrentSignal = Signal.BlinkerRed;
                    }
                }
                else
                {
                    if (CurrentSignal != Signal.Default)
                    {
                        CurrentSignal = Signal.Default;
                    }
                }
            }
        }

        public void SetIsaActive(int mode)
        {
            SetActive(mode);
        }

        public void SetIsaEnabled(bool enable)
        {
            _isaEnabled = enable;
        }

        public void SetBlockedIsa(bool isBlocked)
        {
            _isIsaBlocked = isBlocked;
            // Blocking deactivates ISA (if enabled) and clears the signal; unblocking reapplies
            // _activeStateBackup, which SetIsaInput cannot change while blocked.
            if (isBlocked)
            {
                SetIsaActive(0);
            }
            else
            {
                SetIsaActive(_activeStateBackup);
            }
        }
    }
}
