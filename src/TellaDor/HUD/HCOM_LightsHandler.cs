/*
 * Shows vehicle light indicators on a HUD panel from values published on the data bus.
 * InitializeComponent casts the descriptor and builds a LightsHandler that uses the same coroutine
 * service. InitDict registers a sprite for each light the descriptor supplies, and the subscribe
 * methods hook bus changes for those same lights. Most lights go straight to ApplyOnPanel, while
 * left, right and warning changes all go through LightsHandler.CheckBlinkers with the three
 * current values read again. Engine, key and initial-animation state set on this panel is copied
 * into the LightsHandler.
 */
namespace TellaDor.HUD
{
	using UnityEngine;

	public class HCOM_LightsHandler : GenericPanelHandler
	{
		/// <summary>
		/// Set once in InitializeComponent; its null sprite slots decide which keys get a sprite
		/// and a subscription.
		/// </summary>
		private HDES_TP_Lights _descriptor;
		private LightsHandler _lightsHandler;

		/// <summary>
		/// Each of these setters writes the base value and then copies it into _lightsHandler, so
		/// both hold the same state; the setter throws if _lightsHandler has not been created yet.
		/// </summary>
		protected override bool IsEngineRunning
		{
			set
			{
				base.IsEngineRunning = value;
				_lightsHandler.IsEngineRunning = value;
			}
		}

		protected override int KeyState
		{
			set
			{
				base.KeyState = value;
				_lightsHandler.KeyState = value;
			}
		}

		protected override bool IsInitialAnimation
		{
			set
			{
				base.IsInitialAnimation = value;
				_lightsHandler.IsInitialAnimation = value;
			}
		}

		/// <summary>
		/// _lightsHandler is built before base.InitializeComponent, so the overridden setters above
		/// have an object to write to if base initialization reaches them. Initialized is set only
		/// after base returns.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_Lights)descriptor;
			_lightsHandler = new LightsHandler(_descriptor, coroutineService);
			base.InitializeComponent(screen, descriptor);
			Initialized = true;
		}

		/// <summary>
		/// Each check stops a descriptor that omits a light from adding a sprite for it.
		/// RearWorkLights is registered under the BackWorkLights key.
		/// </summary>
		protected override void InitDict()
		{
			if (_descriptor.BeamLights != null)
				AddSprite(DataBusKey.BeamLights, _descriptor.BeamLights);

			if (_descriptor.FullBeamLights != null)
				AddSprite(DataBusKey.FullBeamLights, _descriptor.FullBeamLights);

			if (_descriptor.PositionLights != null)
				AddSprite(DataBusKey.PositionLights, _descriptor.PositionLights);

			if (_descriptor.LeftBlinker != null)
				AddSprite(DataBusKey.LeftBlinkerLights, _descriptor.LeftBlinker);

			if (_descriptor.RightBlinker != null)
				AddSprite(DataBusKey.RightBlinkerLights, _descriptor.RightBlinker);

			if (_descriptor.FrontFogLights != null)
				AddSprite(DataBusKey.FrontFogLights, _descriptor.FrontFogLights);

			if (_descriptor.RearFogLights != null)
				AddSprite(DataBusKey.RearFogLights, _descriptor.RearFogLights);

			if (_descriptor.Warning != null)
				AddSprite(DataBusKey.WarningLights, _descriptor.Warning);

			if (_descriptor.FrontWorkLights != null)
				AddSprite(DataBusKey.FrontWorkLights, _descriptor.FrontWorkLights);

			if (_descriptor.RearWorkLights != null)
				AddSprite(DataBusKey.BackWorkLights, _descriptor.RearWorkLights);

			if (_descriptor.RotaryLight != null)
				AddSprite(DataBusKey.RotaryLight, _descriptor.RotaryLight);
		}

		/// <summary>
		/// The null checks match InitDict, so a key is only subscribed when it has a sprite.
		/// Blinker and warning keys use their own handlers instead of ApplyOnPanel.
		/// </summary>
		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			if (_descriptor.BeamLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);

			if (_descriptor.FullBeamLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);

			if (_descriptor.PositionLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);

			if (_descriptor.LeftBlinker != null)
				databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);

			if (_descriptor.RightBlinker != null)
				databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

			if (_descriptor.FrontFogLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);

			if (_descriptor.RearFogLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);

			if (_descriptor.Warning != null)
				databus.SubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);

			if (_descriptor.FrontWorkLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);

			if (_descriptor.RearWorkLights != null)
				databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);

			if (_descriptor.RotaryLight != null)
				databus.SubscribeOnChangeValue(DataBusKey.RotaryLight, ApplyOnPanel);
		}

		/// <summary>
		/// Each key must be removed with the same handler it was given in SubscribeToBus, or the
		/// removal will not match the earlier subscription.
		/// </summary>
		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			if (_descriptor.BeamLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);

			if (_descriptor.FullBeamLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);

			if (_descriptor.PositionLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);

			if (_descriptor.LeftBlinker != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);

			if (_descriptor.RightBlinker != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

			if (_descriptor.FrontFogLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);

			if (_descriptor.RearFogLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);

			if (_descriptor.Warning != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);

			if (_descriptor.FrontWorkLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);

			if (_descriptor.RearWorkLights != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);

			if (_descriptor.RotaryLight != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.RotaryLight, ApplyOnPanel);
		}

		/// <summary>
		/// The incoming object is ignored and all three keys are read again. For example, switching
		/// the right blinker on while warning is on still passes warning as true to CheckBlinkers.
		/// </summary>
		private void OnBlinkerLights(DataBusObject obj)
		{
			var leftBlinkerEnable = TryRead(DataBusKey.LeftBlinkerLights);
			var rightBlinkerEnable = TryRead(DataBusKey.RightBlinkerLights);
			var isWarning = TryRead(DataBusKey.WarningLights);
			_lightsHandler.CheckBlinkers(leftBlinkerEnable, rightBlinkerEnable, isWarning);
		}

		/// <summary>
		/// Runs the same combined check as OnBlinkerLights, then ApplyOnPanel, so the warning
		/// sprite itself is also updated from the bus object.
		/// </summary>
		private void OnWarningLights(DataBusObject obj)
		{
			var leftBlinkerEnable = TryRead(DataBusKey.LeftBlinkerLights);
			var rightBlinkerEnable = TryRead(DataBusKey.RightBlinkerLights);
			var isWarning = TryRead(DataBusKey.WarningLights);
			_lightsHandler.CheckBlinkers(leftBlinkerEnable, rightBlinkerEnable, isWarning);
			ApplyOnPanel(obj);
		}

		protected override void DisplayIndicators(bool state)
		{
			base.DisplayIndicators(state);
			// Passing null is fine because OnBlinkerLights never reads its argument; blinker state
			// is applied again whenever indicators are shown or hidden.
			OnBlinkerLights(null);
		}

		private void OnDestroy()
		{
			// Unity calls OnDestroy when the component is destroyed, and the call is passed on to
			// the LightsHandler.
			_lightsHandler.OnDestroy();
		}
	}
}
