/*
 * Subclasses fill the indicator map in InitDict through AddSprite. InitializeComponent then
 * subscribes to the key and engine changes, and Start reads the bus once so that earlier values
 * show. When the key goes from off to on, every indicator lights for a lamp check. After the
 * check, each indicator follows its own bus bool. Turning the key off hides all of them.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using TellaDor.Services;
    using TellaDor.Storage.Hardwares;
    using UnityEngine.UI;
    using Zenject;

    // A HUD panel fed by the data bus: indicators by key, the ignition key's lamp check, the engine state.
    public class GenericPanelHandler : AbstractHComponent
    {
        /// <summary>
        /// Length of the lamp check, in seconds.
        /// </summary>
        private const float InitialAnimationSeconds = 1f;

        [Inject] protected DataBus databus;
        [Inject] protected ICoroutineService coroutineService;
        [Inject] protected IHardwareStorage hardwareStorage;

        /// <summary>
        /// Each indicator image is stored under the bus key whose bool decides it. Calling
        /// AddSprite again with the same key replaces the earlier image.
        /// </summary>
        private readonly Dictionary<DataBusKey, Image> _indicators = new Dictionary<DataBusKey, Image>();
        private bool _isEngineRunning;
        /// <summary>
        /// Any negative value means the key is off, and 0 or more means on. Starting at -1 makes
        /// the first non-negative write begin the lamp check.
        /// </summary>
        private int _keyState = -1;
        /// <summary>
        /// Set while the lamp check runs, so that ApplyOnPanel drops updates and the check is not
        /// cut short.
        /// </summary>
        private bool _isInitialAnimation;

        protected virtual bool IsEngineRunning { get => _isEngineRunning; set => _isEngineRunning = value; }
        protected virtual int KeyState { get => _keyState; set => _keyState = value; }
        protected virtual bool IsInitialAnimation { get => _isInitialAnimation; set => _isInitialAnimation = value; }
        public bool Initialized { get; protected set; }

        /// <summary>
        /// The map is filled before subscribing, because OnIgnitionKey walks it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            InitDict();
            SubscribeToBus();
        }

        private void Start()
        {
            SetInitialValues();
        }

        private void OnDisable()
        {
            UnsubscribeToBus();
        }

        protected virtual void InitDict()
        {
        }

        protected void AddSprite(DataBusKey key, Image sprite)
        {
            _indicators[key] = sprite;
        }

        /// <summary>
        /// Only alpha changes, 1 for on and 0 for off, so the colour's RGB is kept.
        /// </summary>
        protected void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }

        protected virtual void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.KeyState, OnIgnitionKey);
            databus.SubscribeOnChangeValue(DataBusKey.IsEngineRunning, OnEngineRunning);
        }

        protected virtual void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.KeyState, OnIgnitionKey);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsEngineRunning, OnEngineRunning);
        }

        /// <summary>
        /// Acts only when the key crosses zero. For example, -1 to 0 starts the check, 0 to 2 does
        /// nothing, and 2 to -1 hides all indicators. The cast throws if the value isn't a boxed
        /// int.
        /// </summary>
        protected virtual void OnIgnitionKey(DataBusObject dataBusObject)
        {
            var wasOn = KeyState >= 0;
            KeyState = (int)dataBusObject.Value;

            if (!wasOn && KeyState >= 0)
            {
                IsInitialAnimation = true;
                ForceDisplayIndicators(true);
                coroutineService.StartCoroutine(this, InitialAnimation());
            }
            else if (wasOn && KeyState < 0)
            {
                DisplayIndicators(false);
            }
        }

        protected virtual void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
        }

        /// <summary>
        /// KeyState is read again after the wait, so if the key went off during the check, the
        /// indicators end hidden.
        /// </summary>
        private IEnumerator<float> InitialAnimation()
        {
            yield return CoroutineUtils.WaitForSeconds(InitialAnimationSeconds);
            IsInitialAnimation = false;
            DisplayIndicators(KeyState >= 0);
        }

        /// <summary>
        /// With state false, nothing is read from the bus and every indicator gets default false.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            foreach (var indicator in _indicators)
            {
                SetActive(indicator.Value, GetValue<bool>(indicator.Key, state));
            }
        }

        protected virtual void ForceDisplayIndicators(bool state)
        {
            foreach (var sprite in _indicators.Values)
            {
                SetActive(sprite, state);
            }
        }

        /// <summary>
        /// Meant as a handler for subclasses' subscriptions. An image lights only when the key is
        /// on and the bool value is true.
        /// </summary>
        protected void ApplyOnPanel(DataBusObject obj)
        {
            if (IsInitialAnimation || !_indicators.TryGetValue(obj.Id, out var sprite))
            {
                return;
            }

            SetActive(sprite, KeyState >= 0 && (bool)obj.Value);
        }

        protected T GetValue<T>(DataBusKey key)
        {
            return databus.Read<T>(key);
        }

        protected T GetValue<T>(DataBusKey key, bool state)
        {
            return state ? databus.Read<T>(key) : default;
        }

        protected bool TryRead(DataBusKey key)
        {
            return databus.Read<bool>(key);
        }

        /// <summary>
        /// Unless a key write came first, KeyState is still -1 here, so the indicators start
        /// hidden.
        /// </summary>
        protected virtual void SetInitialValues()
        {
            IsEngineRunning = GetValue<bool>(DataBusKey.IsEngineRunning);
            DisplayIndicators(KeyState >= 0);
        }
    }
}
