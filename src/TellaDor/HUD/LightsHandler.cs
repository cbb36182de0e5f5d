/*
 * Each CheckBlinkers call first stops every routine this handler started. Then, only when KeyState
 * is 0 or more and no initial animation is running, it starts a fresh blink routine for each side
 * that should flash and darkens the other side. Warning makes both sides flash.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using TellaDor.Services;
    using UnityEngine.UI;

    // Blinks the lights panel's blinkers through the coroutine service.
    public class LightsHandler
    {
        private const float BlinkSeconds = 0.5f;

        private readonly HDES_TP_Lights _descriptor;
        private readonly ICoroutineService _coroutineService;

        public LightsHandler(HDES_TP_Lights descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public bool IsEngineRunning { get; set; }
        /// <summary>
        /// Starts at -1, so no blinking happens until a key state of 0 or more is set.
        /// </summary>
        public int KeyState { get; set; } = -1;
        public bool IsInitialAnimation { get; set; }

        public void CheckBlinkers(bool leftBlinker, bool rightBlinker, bool warning)
        {
            _coroutineService.StopAllCoroutines(this);
            if (KeyState < 0 || IsInitialAnimation)
            {
                return;
            }

            UpdateBlinker(_descriptor.LeftBlinker, leftBlinker || warning);
            UpdateBlinker(_descriptor.RightBlinker, rightBlinker || warning);
        }

        public void OnDestroy()
        {
            _coroutineService.StopAllCoroutines(this);
        }

        private void UpdateBlinker(Image blinker, bool blinking)
        {
            if (blinker == null)
            {
                return;
            }

            if (blinking)
            {
                _coroutineService.StartCoroutine(this, Blink(blinker));
            }
            else
            {
                SetActive(blinker, false);
            }
        }

        /// <summary>
        /// Lit for 0.5 s, then dark for 0.5 s, endlessly; the routine ends only through
        /// StopAllCoroutines with this handler as owner. Because StartCoroutine steps it once
        /// immediately, the lamp lights in the same call, and at 0.02 s per frame each phase lasts
        /// 25 frames.
        /// </summary>
        private IEnumerator<float> Blink(Image blinker)
        {
            while (true)
            {
                SetActive(blinker, true);
                yield return CoroutineUtils.WaitForSeconds(BlinkSeconds);
                SetActive(blinker, false);
                yield return CoroutineUtils.WaitForSeconds(BlinkSeconds);
            }
        }

        /// <summary>
        /// Only alpha changes, to 1 or 0; the image's red, green and blue are kept.
        /// </summary>
        private void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }
    }
}
