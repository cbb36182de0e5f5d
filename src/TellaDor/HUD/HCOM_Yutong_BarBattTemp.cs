/*
 * Wires the battery descriptor to a Yutong_BarBattTemp_Handler that does the drawing. Bus changes
 * of battery level and temperature reach that handler as floats, and an ignition change shows the
 * bars when KeyState is 0 or more and shuts the indicators off below that. The handler is created
 * during InitializeComponent, after base initialization, and Initialized is set only once it
 * exists.
 */
namespace TellaDor.HUD
{
    // The battery panel: level and temperature squares, and the bars while the key is on.
    public class HCOM_Yutong_BarBattTemp : GenericPanelHandler
    {
        HDES_Yutong_BarBattTemp _descriptor;
        Yutong_BarBattTemp_Handler _handler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Yutong_BarBattTemp)descriptor;

            base.InitializeComponent(screen, descriptor);
            _handler = new Yutong_BarBattTemp_Handler(_descriptor);
            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _handler.SetInitialValues();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BatteryLevel, SetBattLevel);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryTemperature, SetBattTemp);
        }

        /// <summary>
        /// The same method groups are passed as when subscribing; delegates from a method group
        /// compare equal by target and method, so the removal finds them.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryLevel, SetBattLevel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryTemperature, SetBattTemp);
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            base.OnIgnitionKey(dataBusObject);
            if (KeyState >= 0)
            {
                _handler.SetBarLevel();
            }
            else
            {
                _handler.ShutOffIndicators();
            }
        }

        /// <summary>
        /// The cast unboxes, so the value must be written as a float; a boxed int or double here
        /// throws InvalidCastException.
        /// </summary>
        private void SetBattLevel(DataBusObject obj)
        {
            _handler.SetBattLevel((float)obj.Value);
        }

        private void SetBattTemp(DataBusObject obj)
        {
            _handler.SetBattTemp((float)obj.Value);
        }
    }
}
