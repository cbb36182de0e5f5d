/*
 * Shows the automatic gear as one lit image out of the descriptor's gears array, using the state
 * that HCOM_Yutong_Gear copies into its properties. SetAutomaticGear draws only while the engine
 * runs or the key is at start, the transmission is automatic and the array is not empty; otherwise
 * it leaves the images as they are.
 */
using UI = UnityEngine.UI;

namespace TellaDor.HUD
{
    public class Yutong_Gear_Handler
    {
        readonly HDES_Yutong_Gear _descriptor;

        public Yutong_Gear_Handler(HDES_Yutong_Gear descriptor)
        {
            _descriptor = descriptor;
        }

        public int AutomaticGear { get; set; }
        public bool IsStartPositionKey { get; set; }
        public bool IsEngineRunning { get; set; }
        public bool IsAutomatic { get; set; }

        public void SetAutomaticGear()
        {
            if (IsEngineRunning || IsStartPositionKey)
            {
                if(_descriptor.gears.Length != 0 && IsAutomatic) {
                    // Each case hides all gear images and lights one of them: gears 0, 1 and 3
                    // light index 1, gear 2 lights index 2, and gear 4 lights index 0. Any other
                    // value changes nothing, and gear 2 needs at least three images.
                    switch (AutomaticGear)
                    {
                        case 0: //BASE
                            foreach(UI.Image sprite in _descriptor.gears) {
                                SetActive(sprite, false);
                            }

                            SetActive(_descriptor.gears[1], true);
                            break;

                        case 1: //1st
                            foreach (UI.Image sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }

                            SetActive(_descriptor.gears[1], true);
                            break;

                        case 2: //2nd
                            foreach (UI.Image sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }

                            SetActive(_descriptor.gears[2], true);
                            break;

                        case 3: //3rd
                            foreach (UI.Image sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }

                            SetActive(_descriptor.gears[1], true);
                            break;

                        case 4: //4th
                            foreach (UI.Image sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }

                            SetActive(_descriptor.gears[0], true);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides every gear image whatever the engine or key state; the panel calls this when the
        /// key goes to -1.
        /// </summary>
        public void InitialValues()
        {
            foreach (UI.Image sprite in _descriptor.gears)
            {
                SetActive(sprite, false);
            }
        }

        public void SetActive(UI.Image sprite, bool set)
        {
            var alpha = sprite.color;
            alpha.a = set ? 1f : 0f;
            sprite.color = alpha;
        }
    }
}
