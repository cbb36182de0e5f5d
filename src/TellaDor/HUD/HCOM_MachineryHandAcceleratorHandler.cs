/*
 * Shows a single hand accelerator LED sprite. The sprite is registered and subscribed only when
 * the descriptor supplies it, and it is forced off when initial values are set.
 */
namespace TellaDor.HUD
{
	using UnityEngine;

	public class HCOM_MachineryHandAcceleratorHandler : GenericPanelHandler
	{
		private HDES_MachineryHandAccelerator _descriptor;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_MachineryHandAccelerator)descriptor;
			base.InitializeComponent(screen, descriptor);
			Initialized = true;
		}

		protected override void InitDict()
		{
			if (_descriptor.HandAccelerator != null)
				AddSprite(DataBusKey.HandAcceleratorLED, _descriptor.HandAccelerator);

		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			if (_descriptor.HandAccelerator != null)
				databus.SubscribeOnChangeValue(DataBusKey.HandAcceleratorLED, ApplyOnPanel);
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			if (_descriptor.HandAccelerator != null)
				databus.UnsubscribeOnChangeValue(DataBusKey.HandAcceleratorLED, ApplyOnPanel);
		}

		/// <summary>
		/// Hides the LED after the base initial values are applied, whatever the bus currently
		/// holds.
		/// </summary>
		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			ForceDisplayIndicators(false);
		}

		/// <summary>
		/// Visibility follows what GetValue returns for the LED key rather than state alone;
		/// ForceDisplayIndicators applies state directly.
		/// </summary>
		protected override void DisplayIndicators(bool state)
		{
			SetActive(_descriptor.HandAccelerator, this.GetValue<bool>(DataBusKey.HandAcceleratorLED, state));
		}

		protected override void ForceDisplayIndicators(bool state)
		{
			SetActive(_descriptor.HandAccelerator, state);
		}
	}
}
