/*
 * Sliders and texts the kWh panel fills: power, energy per hour, per kilometre.
 */
namespace TellaDor.HUD
{
    using UnityEngine.UI;

    public class HDES_Yutong_kWh : AbstractHComponentDescriptor
    {
        public Slider kwSlider;
        public Slider kwh_hSlider;
        public Text kwh_hText;
        public Slider kwh_kmSlider;
        public Text kwh_kmText;
    }
}
