/*
 * Writes kWh-per-hour, kWh-per-kilometre and power values into the descriptor's sliders. The two
 * kWh values also get text with two decimals, so 3.5 becomes "3.50". Each kWh setter does nothing
 * when its slider or text is missing, and the power setter does nothing when its slider is
 * missing.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class Yutong_kWh_Handler
    {
        readonly HDES_Yutong_kWh _descriptor;

        public Yutong_kWh_Handler(HDES_Yutong_kWh descriptor) {
            _descriptor = descriptor;
        }

        public void SetkWh_hValue(float _value) {
            if (_descriptor.kwh_hSlider != null && _descriptor.kwh_hText != null)
            {
                _descriptor.kwh_hSlider.value = _value;
                _descriptor.kwh_hText.text = _value.ToString("F2");
            }
        }

        public void SetkWh_kmValue(float _value) {
            if (_descriptor.kwh_kmSlider != null && _descriptor.kwh_kmText != null)
            {
                _descriptor.kwh_kmSlider.value = _value;
                _descriptor.kwh_kmText.text = _value.ToString("F2");
            }
        }

        public void SetkWValue(float _value) {
            if (_descriptor.kwSlider != null)
            {
                _descriptor.kwSlider.value = _value;
            }
        }
    }
}
