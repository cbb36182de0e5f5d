/*
 * Drives the manual-gear readout from data-bus values for the gear number, sequential gear,
 * preselection, shifting and temporal mode, together with the ignition key and engine state. Each
 * value is mirrored into a Yutong_OnlyManualGearHandler through property setters. The handler
 * combines those mirrored flags with the vehicle's HUD data to decide what text and arrows to
 * draw. Vehicle static info is cached once hardware storage reports the vehicle ready. The display
 * is redrawn after every ignition or engine change, but after gear-related changes only while the
 * engine runs.
 */
using System;
using Sim = TellaDor.Services;
using Hardware = VehicleDatabase;
using TellaDor.Storage.Hardwares;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_Yutong_OnlyManualGear : GenericPanelHandler
    {
        HDES_Yutong_OnlyManualGear _descriptor;
        Yutong_OnlyManualGearHandler _gearHandler;

        Hardware.UserVehicleHelper _userVehicleHelper;

        private bool _isPreselectedGear;
        public bool IsPreselectedGear { get { return _isPreselectedGear; } set { _isPreselectedGear = value; _gearHandler.IsPreselectedGear = value; } }

        private bool _isGearboxShifting;
        public bool IsGearboxShifting { get { return _isGearboxShifting; } set { _isGearboxShifting = value; _gearHandler.IsGearboxShifting = value; } }

        private int _gear;
        public int Gear { get { return _gear; } set { _gear = value; _gearHandler.Gear = value; } }

        private int _gearInSecuencial;
        public int GearInSecuencial { get { return _gearInSecuencial; } set { _gearInSecuencial = value; _gearHandler.GearInSecuencial = value; } }

        private bool _isTemporalMode;
        public bool IsTemporalMode{ get{ return _isTemporalMode; } set{ _isTemporalMode = value; _gearHandler.IsTemporalMode = value;}}

        private bool _isStartPositionKey;
        public bool IsStartPositionKey { get { return _isStartPositionKey; } set { _isStartPositionKey = value; _gearHandler.IsStartPositionKey = value; } }

        /// <summary>
        /// Overridden so the engine flag is also copied into the handler, whose drawing depends on
        /// it.
        /// </summary>
        protected override bool IsEngineRunning
        {
            get{return base.IsEngineRunning;}

            set { base.IsEngineRunning = value; _gearHandler.IsEngineRunning = value; }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descriptor = (HDES_Yutong_OnlyManualGear)descriptor;
            base.InitializeComponent(screen, descriptor);
            hardwareStorage.SubscribeVehicleReady(OnServiceReady);
            _gearHandler = new Yutong_OnlyManualGearHandler(_descriptor, _userVehicleHelper, coroutineService);
            Initialized = true;
        }

        /// <summary>
        /// Called by hardware storage once the vehicle is ready; it caches the vehicle's static
        /// info.
        /// </summary>
        private void OnServiceReady()
        {
            _userVehicleHelper = hardwareStorage.StaticInfo;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Current bus values go through the same methods used for change events, so the
            // display starts from the bus state; SetGear serves three different keys.
            SetGear(new DataBusObject(DataBusKey.Gear, GetValue<int>(DataBusKey.Gear)));
            SetGear(new DataBusObject(DataBusKey.GearInSecuencial, GetValue<int>(DataBusKey.GearInSecuencial)));
            SetPreselectedGear(new DataBusObject(DataBusKey.IsPreselectedGear, GetValue<bool>(DataBusKey.IsPreselectedGear)));
            SetGear(new DataBusObject(DataBusKey.IsGearboxShifting, GetValue<bool>(DataBusKey.IsGearboxShifting)));
            OnTemporalMode(new DataBusObject(DataBusKey.IsTemporalMode, GetValue<bool>(DataBusKey.IsTemporalMode)));
        }

        protected override void SubscribeToBus() {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.Gear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.GearInSecuencial, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.IsPreselectedGear, SetPreselectedGear);
            databus.SubscribeOnChangeValue(DataBusKey.IsGearboxShifting, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.IsTemporalMode, OnTemporalMode);
        }

        private void OnTemporalMode(DataBusObject obj)
        {
            IsTemporalMode = (bool)obj.Value;
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.GearInSecuencial, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsPreselectedGear, SetPreselectedGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsGearboxShifting, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsTemporalMode, OnTemporalMode);
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            int value = (int)dataBusObject.Value;

            // Key 0 or 1 with the engine off marks the start position, -1 clears it, and any other
            // value leaves the flag as it is; the handler redraws in every case.
            if (value == 0 || value == 1)
            {
                if (!IsEngineRunning)
                {
                    IsStartPositionKey = true;
                }
            }

            if (value == -1)
            {
                IsStartPositionKey = false;
            }

            _gearHandler.SetGear();
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;

            _gearHandler.SetGear();
        }

        private void SetPreselectedGear(DataBusObject data)
        {
            IsPreselectedGear = data.Id.Equals(DataBusKey.IsPreselectedGear) ? (bool)data.Value : IsPreselectedGear;
        }

        private void SetGear(DataBusObject data)
        {
            // One method serves Gear, GearInSecuencial and IsGearboxShifting. Each line updates
            // only the property that matches the event key and reassigns the others to themselves,
            // which also re-syncs them to the handler.
            Gear = data.Id.Equals(DataBusKey.Gear) ? (int)data.Value : Gear;
            GearInSecuencial = data.Id.Equals(DataBusKey.GearInSecuencial) ?  (int)data.Value : GearInSecuencial;
            IsGearboxShifting = data.Id.Equals(DataBusKey.IsGearboxShifting) ? (bool)data.Value : IsGearboxShifting;

            // Gear changes redraw only while the engine runs; with the key merely at start, new
            // values wait for the next ignition or engine event.
            if (IsEngineRunning)
            {
                _gearHandler.SetGear();
            }
        }
    }
}
