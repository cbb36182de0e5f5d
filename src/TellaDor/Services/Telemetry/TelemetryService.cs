/*
 * Reads ISA state from the main vehicle's interior component on each request, as floats: enabled
 * becomes 1 or 0, while signal and mode become their enum numbers. The service marks itself ready
 * and raises OnServiceReady when the vehicle service reports a vehicle ready.
 */
using System;
using VehicleDynamics;

namespace TellaDor.Services.Telemetry
{
    public enum TelemetryId
    {
        ISAEnabled,
        ISASignal,
        ISAMode
    }

    public interface ITelemetryService : IService
    {
        bool ExistsTelemetryInfo();
        bool TryGetValue(TelemetryId id, out float value);
    }

    public class TelemetryService : ITelemetryService
    {
        private readonly IVehicleService _vehicleService;

        public TelemetryService(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // Subscribing in the constructor means readiness is tracked from creation on; a
            // handler added to OnServiceReady after that moment misses the event and must check
            // IsServiceReady.
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        public bool IsServiceReady { get; private set; }

        public event Action<IService> OnServiceReady;

        /// <summary>
        /// Resolved again on every access, so it yields null while there is no main vehicle or when
        /// the vehicle lacks an IIsa.
        /// </summary>
        private IIsa Isa => _vehicleService.MainVehicle?.GetInteriorComponent<IIsa>();

        private void OnVehicleReady()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public bool ExistsTelemetryInfo()
        {
            return Isa != null;
        }

        /// <summary>
        /// Without ISA it returns false with value 0; an id outside the three cases returns true
        /// with value 0.
        /// </summary>
        public bool TryGetValue(TelemetryId id, out float value)
        {
            var isa = Isa;
            value = 0;
            if (isa == null)
            {
                return false;
            }

            switch (id)
            {
                case TelemetryId.ISAEnabled:
                    value = isa.IsIsaEnabled ? 1 : 0;
                    break;
                case TelemetryId.ISASignal:
                    value = (float)isa.CurrentSignal;
                    break;
                case TelemetryId.ISAMode:
                    value = (float)isa.CurrentMode;
                    break;
            }

            return true;
        }
    }
}
