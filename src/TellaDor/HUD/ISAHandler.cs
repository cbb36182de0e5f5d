/*
 * Colours and blinks the ISA image for each signal, and hides it when the mode is Deactivate. Each
 * listed signal first stops this object's coroutines, makes the image opaque and sets the
 * descriptor colour. The two blinking signals then start a coroutine that toggles the image alpha
 * in 0.2 second steps.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using static VehicleDynamics.IsaComponent;
    using TellaDor.Services;
    using UnityEngine.UI;

    public class ISAHandler
    {
        private readonly HDES_ISA _descriptor;
        protected ICoroutineService _coroutineService;
        /// <summary>
        /// Set by every incoming signal and cleared when a blink loop starts; a loop keeps toggling
        /// only while the flag stays false.
        /// </summary>
        private bool _changeSignal;

        public Mode Mode { get; private set; }

        public ISAHandler(HDES_ISA descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        internal void OnISAMode(Mode mode)
        {
            Mode = mode;
            // Deactivate stops any blinking and hides the image; other modes only record the
            // value.
            if (mode == Mode.Deactivate)
            {
                _coroutineService.StopAllCoroutines(this);
                SetActive(_descriptor.IsaImage, false);
            }
        }

        internal void OnISASignal(Signal signal)
        {
            _changeSignal = true;
            // Signal values not listed here change nothing except setting _changeSignal.
            switch (signal)
            {
                case Signal.Default:
                    UpdateMode(_descriptor.DefaultColor);
                    break;
                case Signal.Green:
                    UpdateMode(_descriptor.GreenColor);
                    break;
                case Signal.Yellow:
                    UpdateMode(_descriptor.YellowColor);
                    break;
                case Signal.BlinkerYellow:
                    UpdateMode(_descriptor.YellowColor);
                    _coroutineService.StartCoroutine(this, BlinkAnimation(0.2f));
                    break;
                case Signal.Red:
                    UpdateMode(_descriptor.RedColor);
                    break;
                case Signal.BlinkerRed:
                    UpdateMode(_descriptor.RedColor);
                    _coroutineService.StartCoroutine(this, BlinkAnimation(0.2f));
                    break;
            }
        }

        private void UpdateMode(UnityEngine.Color color)
        {
            // Stopping first keeps an earlier blink loop from toggling the image after the new
            // colour is set.
            _coroutineService.StopAllCoroutines(this);
            SetActive(_descriptor.IsaImage, true);
            _descriptor.IsaImage.color = color;
        }

        private IEnumerator<float> BlinkAnimation(float seconds)
        {
            _changeSignal = false;
            while (!_changeSignal)
            {
                // UpdateMode has already shown the image, so it stays visible for the first 0.4
                // seconds. After that it alternates 0.2 seconds hidden and 0.2 seconds visible.
                yield return CoroutineUtils.WaitForSeconds(seconds);
                SetActive(_descriptor.IsaImage, true);
                yield return CoroutineUtils.WaitForSeconds(seconds);
                SetActive(_descriptor.IsaImage, false);
            }
        }

        /// <summary>
        /// Only alpha is changed, so the colour set by UpdateMode is kept across hiding and
        /// showing.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1 : 0;
            sprite.color = color;
        }
    }
}
