/*
 * Feeds the energy panel: kWh-per-hour and kWh-per-kilometre values arrive as data-bus change
 * events, while engine power is read from the bus on every Update call; all of them are passed on
 * to Yutong_kWh_Handler.
 */
using Sim = TellaDor.Services;
using Hardware = VehicleDatabase;
using TellaDor.Storage.Hardwares;

namespace TellaDor.HUD{
    public class HCOM_Yutong_kWh : GenericPanelHandler {
        HDES_Yutong_kWh _descriptor;
        Yutong_kWh_Handler _handler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descriptor = (HDES_Yutong_kWh)descriptor;

            base.InitializeComponent(screen, descriptor);
            _handler = new Yutong_kWh_Handler(_descriptor);
            Initialized = true;
        }

        protected override void SubscribeToBus() {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.kWh_h, SetkWh_hValue);
            databus.SubscribeOnChangeValue(DataBusKey.kWh_km, SetkWh_kmValue);
        }

        protected override void UnsubscribeToBus() {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.kWh_h, SetkWh_hValue);
            databus.UnsubscribeOnChangeValue(DataBusKey.kWh_km, SetkWh_kmValue);
        }

        private void Update() {
            // With the key state at zero or above, the live engine power is shown; below zero, the
            // slider gets the fixed value -110.
            if(KeyState >= 0) {
                SetkWValue(databus.Read<float>(DataBusKey.EnginePower));
            }
            else {
                SetkWValue(-110f);
            }
        }

        private void SetkWValue(float value) {
            _handler.SetkWValue(value);
        }

        private void SetkWh_hValue(DataBusObject obj) {
            _handler.SetkWh_hValue((float)obj.Value);
        }

        private void SetkWh_kmValue(DataBusObject obj) {
            _handler.SetkWh_kmValue((float)obj.Value);
        }
    }
}
