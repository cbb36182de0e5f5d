/*
 * Formats the manual gear for an LED-style readout made of a gear text plus short and long arrow
 * images. The vehicle's HUD data supplies a multiplier that folds several raw gear numbers into
 * one displayed gear, with the arrows telling them apart. It also supplies flags that switch the
 * lowest gears to an "L" label. SetGear() decides whether to draw or blank the BigGears readout
 * from the engine, start-key and shifting flags that the panel mirrors in.
 */
using DG.Tweening;
using System;
using UnityEngine;
using HData = VehicleDatabase.HardwareStructures;

namespace TellaDor.HUD
{
    public class Yutong_OnlyManualGearHandler {
        readonly HDES_Yutong_OnlyManualGear _descriptor;
        readonly VehicleDatabase.UserVehicleHelper _userVehicleHelper;

        private Services.ICoroutineService _coroutineService;

        public Yutong_OnlyManualGearHandler(HDES_Yutong_OnlyManualGear descriptor, VehicleDatabase.UserVehicleHelper userVehicleHelper, Services.ICoroutineService coroutineService) {
            _descriptor = descriptor;
            _userVehicleHelper = userVehicleHelper;

            _coroutineService = coroutineService;
        }

        public bool IsPreselectedGear { get; set; }
        public bool IsGearboxShifting { get; set; }
        public int Gear { get; set; }
        public int GearInSecuencial { get; set; }
        public bool IsTemporalMode { get; set; }
        public bool IsStartPositionKey { get; set; }
        public bool IsEngineRunning { get; set; }

        public void SetGear()
        {
            if (IsEngineRunning || IsStartPositionKey)
            {
                // While the gearbox is shifting, the readout keeps its last content.
                if (!IsGearboxShifting)
                {
                    SetGear(_descriptor.BigGears);
                }
            }

            else
            {
                ShutOffGear(_descriptor.BigGears);
            }
        }

        public void SetGear(AbstractHComponentDescriptor.LedGearText ledGear)
        {
            if (ObjectUtil.IsNull(ledGear.Gear))
            {
                return;
            }

            // With only the key at start, the text is blanked and the arrows are left as they
            // were.
            if (!IsEngineRunning)
            {
                ledGear.Gear.text = "";
                return;
            }

            int gearMultiplier = _userVehicleHelper.HudData.multiplier;
            // With multiplier 1, any gear modulo 1 is 0, so no gear counts as odd and the shown
            // gear equals the raw gear.
            bool currentGearIsOdd = (Math.Abs(Gear) % gearMultiplier == 1);

            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow) && ObjectUtil.IsNotNull(ledGear.LongGearArrow))
            {
                if (gearMultiplier == 1)
                {
                    SetActive(ledGear.ShortGearArrow, false);
                    SetActive(ledGear.LongGearArrow, false);
                }

                else
                {
                    // Arrows light only for forward gears: with multiplier 2, raw gear 3 lights
                    // the short arrow and raw gear 4 lights the long one.
                    SetActive(ledGear.ShortGearArrow, currentGearIsOdd && Gear != 0 && !(Gear < 0));
                    SetActive(ledGear.LongGearArrow, !currentGearIsOdd && Gear != 0 && !(Gear < 0));
                }
            }

            // Odd gears round up before the division: multiplier 2 maps raw gear 3 to (3 + 1) / 2
            // = 2 and raw gear 4 to 4 / 2 = 2.
            int currentGearToShow = (currentGearIsOdd ? Gear + 1 : Gear) / gearMultiplier;

            if (Gear >= 0)
            {
                // The low-gear flags are checked in the order logear, lo1Gear, lo2Gear, and the
                // first one set decides the label.
                if (_userVehicleHelper.HudData.logear || _userVehicleHelper.HudData.lo1Gear || _userVehicleHelper.HudData.lo2Gear)
                {
                    if (Gear == 0)
                    {
                        ledGear.Gear.text = "N";
                    }

                    else if (_userVehicleHelper.HudData.logear)
                    {
                        // With multiplier 2, raw gear 3 shows 2 - 1 = "1".
                        ledGear.Gear.text = Gear == 1 || Gear == 2 ? "L" : (currentGearToShow - 1).ToString();
                    }

                    else if (_userVehicleHelper.HudData.lo1Gear)
                    {
                        ledGear.Gear.text = Gear == 1 ? "L" : (currentGearToShow - 1).ToString();
                    }

                    else if (_userVehicleHelper.HudData.lo2Gear)
                    {
                        // With multiplier 2, raw gear 5 shows (5 + 1) / 2 - 2 = "1".
                        ledGear.Gear.text = Gear == 1 || Gear == 2 ? "L" : (currentGearToShow - 2).ToString();
                    }
                }
                else
                {
                    if (Gear == 0)
                    {
                        ledGear.Gear.text = "N";
                    }
                    else
                    {
                        ledGear.Gear.text = Gear < 0 ? "R" : currentGearToShow.ToString();
                    }
                }
            }
            else
            {
                // Any negative gear shows "R".
                ledGear.Gear.text = "R";
            }
        }

        private void ShutOffGear(AbstractHComponentDescriptor.LedGearText ledGear)
        {
            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow))
            {
                SetActive(ledGear.ShortGearArrow, false);
            }

            if (ObjectUtil.IsNotNull(ledGear.LongGearArrow))
            {
                SetActive(ledGear.LongGearArrow, false);
            }

            if (ObjectUtil.IsNotNull(ledGear.Gear))
            {
                ledGear.Gear.text = "";
            }
        }

        public void SetActive(UnityEngine.UI.Image sprite, bool set)
        {
            var alpha = sprite.color;
            alpha.a = set ? 1f : 0f;
            sprite.color = alpha;
        }
    }
}
