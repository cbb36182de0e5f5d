/*
 * Renders battery state as UI images whose visibility is switched through alpha: one lit square
 * for the charge level and one for the temperature, a slider and percentage text, and two side
 * bars whose child images are lit or hidden together. The square sizes are computed once in the
 * constructor from the descriptor's array lengths. ShutOffIndicators, which is also used for
 * initial values, hides everything and resets the slider and text to zero.
 */
using UnityEngine;
using UI = UnityEngine.UI;

namespace TellaDor.HUD
{
    public class Yutong_BarBattTemp_Handler
    {
        readonly HDES_Yutong_BarBattTemp _descriptor;

        float battSquareValue;
        float battTempSquareValue;

        public Yutong_BarBattTemp_Handler(HDES_Yutong_BarBattTemp descriptor)
        {
            _descriptor= descriptor;

            // Step per square: charge spans 0 to 1 and temperature spans 0 to 150 over Length - 1
            // steps, so 11 charge squares give 0.1 each and 16 temperature squares give 10 each.
            battSquareValue = 1 / (_descriptor.battSquares.Length - 1f);
            battTempSquareValue = 150 / (_descriptor.battTempSquares.Length - 1f);
        }

        public void SetBarLevel()
        {
            if (ObjectUtil.IsNotNull(_descriptor.leftGOBar) && ObjectUtil.IsNotNull(_descriptor.rightGOBar))
            {
                // GetComponentsInChildren also returns an Image on the bar object itself.
                UI.Image[] imagesInLeftGoBar = _descriptor.leftGOBar.GetComponentsInChildren<UI.Image>();
                foreach (var image in imagesInLeftGoBar)
                {
                    SetActive(image, true);
                }

                UI.Image[] imagesInRightGoBar = _descriptor.rightGOBar.GetComponentsInChildren<UI.Image>();
                foreach (var image in imagesInRightGoBar)
                {
                    SetActive(image, true);
                }
            }
        }

        public void SetBattLevel(float _value)
        {
            if (_descriptor.battSquares.Length != 0)
            {
                // Picks the nearest square by rounding: 0.37 / 0.1 = 3.7 gives square 4. The value
                // must stay within 0 to 1 so the index stays inside the array.
                int squareIndex = Mathf.RoundToInt(_value / battSquareValue);

                // Set all squares to off
                foreach (UI.Image sprite in _descriptor.battSquares)
                {
                    SetActive(sprite, false);
                }

                // Set one sprite active
                SetActive(_descriptor.battSquares[squareIndex], true);

                _descriptor.battSlider.value = _value;
                // Charge is shown as a whole-number percentage, so 0.37 becomes "37%".
                _descriptor.battLevelText.text = (_value * 100f).ToString("F0") + "%";
            }
        }

        public void SetBattTemp(float _value)
        {
            if (_descriptor.battTempSquares.Length != 0)
            {
                // Temperature uses the same rounding: 72 / 10 = 7.2 lights square 7.
                int squareIndex = Mathf.RoundToInt(_value / battTempSquareValue);

                // Set all squares to off
                foreach (UI.Image sprite in _descriptor.battTempSquares)
                {
                    SetActive(sprite, false);
                }

                // Set one sprite active
                SetActive(_descriptor.battTempSquares[squareIndex], true);
            }
        }

        internal void SetInitialValues()
        {
            ShutOffIndicators();
        }

        public void ShutOffIndicators()
        {
            if (ObjectUtil.IsNotNull(_descriptor.leftGOBar) && ObjectUtil.IsNotNull(_descriptor.rightGOBar))
            {
                UI.Image[] imagesInLeftGoBar = _descriptor.leftGOBar.GetComponentsInChildren<UI.Image>();
                foreach (var image in imagesInLeftGoBar)
                {
                    SetActive(image, false);
                }

                UI.Image[] imagesInRightGoBar = _descriptor.rightGOBar.GetComponentsInChildren<UI.Image>();
                foreach (var image in imagesInRightGoBar)
                {
                    SetActive(image, false);
                }
            }

            if (_descriptor.battTempSquares.Length != 0)
            {
                foreach (UI.Image sprite in _descriptor.battTempSquares)
                {
                    SetActive(sprite, false);
                }
            }

            if (_descriptor.battSquares.Length != 0)
            {
                foreach (UI.Image sprite in _descriptor.battSquares)
                {
                    SetActive(sprite, false);
                }

                _descriptor.battSlider.value = 0;
                _descriptor.battLevelText.text = "0%";
            }
        }

        public void SetActive(UI.Image sprite, bool set)
        {
            // Only alpha changes, so the image stays enabled and keeps its colour; 1 shows it and
            // 0 hides it.
            var alpha = sprite.color;
            alpha.a = set ? 1f : 0f;
            sprite.color = alpha;
        }
    }
}
