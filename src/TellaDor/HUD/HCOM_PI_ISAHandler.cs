/*
 * Drives an ISA indicator image from telemetry instead of the data bus. Initialization waits for
 * the telemetry service, then enables the panel unless ISA is reported as disabled. After that,
 * Update reads the ISA signal and mode on each call and forwards changes to an ISAHandler, which
 * owns the image colour and blinking.
 */
namespace TellaDor.HUD
{
    using VehicleDynamics;
    using static VehicleDynamics.IsaComponent;
    using UnityEngine;
    using TellaDor.Services.Telemetry;
    using TellaDor.Services;

    public class HCOM_PI_ISAHandler : GenericPanelHandlerPI
    {
        private HDES_ISA _descriptor;
        private ISAHandler _isaHandler;
        /// <summary>
        /// The last signal and mode forwarded. Both start at 0, so a first reading of 0 and 0 is
        /// not forwarded.
        /// </summary>
        private float _status;
        private float _mode;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_ISA)descriptor;
            _isaHandler = new ISAHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            if (_telemetryService.IsServiceReady)
            {
                CheckTelemetry();
            }
            else
            {
                _telemetryService.OnServiceReady += OnServiceReady;
            }
        }

        protected override void InitDict()
        {
            AddSprite(TelemetryId.ISAMode, _descriptor.IsaImage);
        }

        /// <summary>
        /// Detaches itself first so the check runs only once.
        /// </summary>
        private void OnServiceReady(IService service)
        {
            _telemetryService.OnServiceReady -= OnServiceReady;
            CheckTelemetry();
        }

        private void CheckTelemetry()
        {
            if (!_telemetryService.ExistsTelemetryInfo())
                return;

            // If ISAEnabled cannot be read, the panel still initializes. Only a read value other
            // than 1 hides the image and leaves Initialized false, which keeps Update idle.
            if (_telemetryService.TryGetValue(TelemetryId.ISAEnabled, out float isEnabled) && isEnabled != 1)
            {
                SetActive(_descriptor.IsaImage, false);
                return;
            }

            Initialized = true;
        }

        protected override void Update()
        {
            if (!Initialized)
                return;

            base.Update();
            if (_telemetryService.TryGetValue(TelemetryId.ISASignal, out float isValue) &&
                _telemetryService.TryGetValue(TelemetryId.ISAMode, out float modeValue))
            {
                if (_status != isValue || _mode != modeValue)
                {
                    _status = isValue;
                    _mode = modeValue;
                    // The signal is applied before the mode, so a Deactivate mode hides the image
                    // even if the signal has just shown it.
                    UpdateHandler((Signal)_status, (Mode)_mode);
                }
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.IsaImage, state);
        }

        private void UpdateHandler(Signal state, Mode mode)
        {
            _isaHandler.OnISASignal(state);
            _isaHandler.OnISAMode(mode);
        }
    }
}
