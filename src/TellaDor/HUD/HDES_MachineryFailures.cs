/*
 * UI images for machinery failure and warning lamps; any left unassigned stay null, as in the
 * example, where only FuelLevel is wired.
 */
namespace TellaDor.HUD
{
    using UnityEngine.UI;

    public class HDES_MachineryFailures : AbstractHComponentDescriptor
    {
        public Image CoolingLiquidOverheating;
        public Image TransmissionOilTemperature;
        public Image EngineOilPressure;
        public Image EngineOilTemperature;
        public Image FuelLevel;
        public Image EngineOverHeating;
        public Image HydraulicOilTemp;
        public Image Battery;
        public Image TransmissionFailure;
        public Image Warning;
    }
}
