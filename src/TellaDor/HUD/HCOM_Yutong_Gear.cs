/*
 * Shows the automatic gearbox position on the HUD from data-bus keys for the selected gear, the
 * handbrake and the transmission type, plus the ignition key and engine state handled by the panel
 * base. Each incoming value is stored in a property whose setter also copies it into the
 * Yutong_Gear_Handler, and then the handler is asked to redraw, so the handler works from the same
 * state as this panel. The transmission type is only stored, and it takes effect at the next
 * redraw.
 */
using Sim = TellaDor.Services;
using Hardware = VehicleDatabase;
using TellaDor.Storage.Hardwares;

namespace TellaDor.HUD{
    public class HCOM_Yutong_Gear: GenericPanelHandler {
        HDES_Yutong_Gear _descriptor;
        Yutong_Gear_Handler _gearHandler;

        private bool _isStartPositionKey;
        /// <summary>
        /// These setters forward to _gearHandler, so none of these properties may be assigned
        /// before InitializeComponent creates it.
        /// </summary>
        public bool IsStartPositionKey { get { return _isStartPositionKey; } set { _isStartPositionKey = value; _gearHandler.IsStartPositionKey = value; } }

        private int _automaticGear;
        public int AutomaticGear { get { return _automaticGear; } set { _automaticGear = value; _gearHandler.AutomaticGear = value; } }

        private bool _isAutomatic;
        public bool IsAutomatic { get { return _isAutomatic; } set { _isAutomatic = value; _gearHandler.IsAutomatic = value; } }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descriptor = (HDES_Yutong_Gear)descriptor;

            base.InitializeComponent(screen, descriptor);
            _gearHandler = new Yutong_Gear_Handler(_descriptor);
            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            SetTransmision(new DataBusObject(DataBusKey.IsAutomatic, GetValue<bool>(DataBusKey.IsAutomatic)));
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, SetHandBrake);
            databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, SetTransmision);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, SetHandBrake);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, SetTransmision);
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            int value = (int)dataBusObject.Value;

            // Key positions 0 and 1 count as the start position only while the engine is off; with
            // the engine running, the flag keeps its previous value and nothing is redrawn.
            if (value == 0 || value == 1) {
                if (!IsEngineRunning) {
                    IsStartPositionKey = true;
                    _gearHandler.SetAutomaticGear();
                }
            }

            // Position -1 clears the start flag and hides every gear image.
            if (value == -1) {
                IsStartPositionKey = false;
                _gearHandler.InitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            _gearHandler.SetAutomaticGear();
        }

        private void SetGear(DataBusObject data) {
            AutomaticGear = data.Id.Equals(DataBusKey.AutomaticGear) ? (int)data.Value : AutomaticGear;

            _gearHandler.SetAutomaticGear();
        }

        private void SetHandBrake(DataBusObject data) {
            // Applying the handbrake forces gear 0, which the handler draws like first gear;
            // releasing it keeps the gear already stored.
            AutomaticGear = data.Id.Equals(DataBusKey.HandBrake) && (bool)data.Value ? 0 : AutomaticGear;

            _gearHandler.SetAutomaticGear();
        }

        private void SetTransmision(DataBusObject data) {
            IsAutomatic = data.Id.Equals(DataBusKey.IsAutomatic) ? (bool)data.Value : IsAutomatic;
        }
    }
}
