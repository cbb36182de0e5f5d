/*
 * A selection button that lets the user step through the values of one ConfigurationParam with
 * left and right moves, showing its localized title and current value. Each value change is
 * written to the parent component when that parent implements ICanStoreParameters, and the
 * parameter and value are published on eventHUB. ApplyData loads a parameter and starts at its
 * first value. ProcessOnSelect republishes what is shown, and ProcessOnClick runs the parameter's
 * button action. The simulator's PlayMaker FSM is looked up at injection time so the exit action
 * can notify it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

using Zenject;

using TellaDor.Services;
using TellaDor.Configuration;
using TellaDor.Common;

namespace TellaDor.HUD
{
    /// <summary>
    /// Component that represents changeable exercise configuration
    /// Its data model is ConfigurationParam
    /// It can also act as an ICanStoreParameters component, which means
    /// the value of this parameter will be set automatically in the parent components
    /// </summary>
    public class HWID_ConfigurationParameterHSelectionButton : HSelectionButton
    {
        /// <summary>
        /// Zenject fills these fields before it calls the [Inject] method Initialize.
        /// </summary>
        [Inject]
        protected IContextService _context;
        [Inject]
        private Services.ICoroutineService coroutineService;
        [Inject]
        private Configuration.IConfiguration configuration;
        [Inject]
        private FsmFactory playmakerFSMGameObject;
        [Inject]
        private Services.TrainingManager.ITrainingManagerGlobalService _trainingManagerService;

        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;
        private PlayMakerFSM simFSM;

        /// <summary>
        /// Nombres/ids de los parametros que debe escuchar este componente para activar el metodo
        /// de cambio en los datos a mostrar
        /// </summary>
        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        private ConfigurationParam currentParameter;
        private ConfigurationParamValue currentParameterValue;
        /// <summary>
        /// Index into currentParameter.Values; ApplyData resets it to 0, and the wrap-around in
        /// NextTeachingPlan and PreviousTeachingPlan keeps it in range.
        /// </summary>
        private int currentParamIndex;

        private AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get { return _ParentComponent; }
            // Caches the parent as a parameter store; a parent without ICanStoreParameters leaves
            // _storeParams null, so value changes are shown and published but not stored.
            set
            {
                _ParentComponent = value;
                _storeParams = (value as ICanStoreParameters);
                _canStoreParams = (_storeParams != null);
                if (!_canStoreParams)
                {
                    Debug.Log("HWID_ConfigurationParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }

        public ConfigurationParamValue CurrentParameterValue {
            get { return currentParameterValue; }
        }

        public ConfigurationParam CurrentParameter {
            get { return currentParameter; }
        }

        [Inject]
        protected void Initialize() {
            var gameObj = playmakerFSMGameObject.GetSimulatorFsm();
            simFSM = gameObj.GetComponent<PlayMakerFSM>();
        }

        public override void ApplyData(object data)
        {
            // Any other data type is logged and ignored, leaving the button as it was.
            var param = (data as ConfigurationParam);
            if (param == null)
            {
                Debug.LogError(logTag + "Component HWID_ConfigurationParameterHSelectionButton doesn't support data type [" + data.GetType() + "]");
                return;
            }

            currentParamIndex = 0;
            SetValues(param);
        }

        public override void ProcessOnSelect()
        {
            eventHUB.Publish<ConfigurationParam>(currentParameter);

            // If the parent holds a value for this key and the parameter has values, the shown
            // value is published when it equals the stored one by Equals; otherwise a value of
            // "-1" with the same label is published.
            if(_storeParams != null) {
                if (_storeParams.GetParameter(currentParameter.key) != null) {
                    if (currentParameter.Values != null && currentParameter.Values.Length != 0) {
                        if (_storeParams.GetParameter(currentParameter.key).Equals(currentParameterValue.Value)) {
                            eventHUB.Publish<ConfigurationParamValue>(currentParameterValue);
                        }
                        else {
                            eventHUB.Publish<ConfigurationParamValue>(new ConfigurationParamValue { Value = "-1", ShowValueAs = currentParameterValue.ShowValueAs });
                        }
                    }
                }
            }
        }

        public override void ProcessOnClick() {

            // Action "0" sends Exit to the simulator FSM when there is one and then closes the app
            // with the parameter's path and argument. "1" does nothing, and "2" opens
            // training-manager file selection; other, empty or null actions are ignored.
            if (currentParameter.ButtonAction != null && !currentParameter.ButtonAction.Equals(string.Empty)) {
                switch (currentParameter.ButtonAction) {
                    case "0":
                        if (ObjectUtil.IsNotNull(simFSM)) {
                            simFSM.SendEvent("Exit");
                        }

                        AppQuit.CloseApp(coroutineService, AppQuit.AppRoot(), currentParameter.Path, currentParameter.Argument);                        
                        break;
                    case "1":
                        break;
                    case "2":
                        _trainingManagerService.SelectTMFile();
                        break;
                }
            }
        }

        protected void SetValues(ConfigurationParam td)
        {
            currentParameter = td;
            eventHUB.Publish<ConfigurationParam>(currentParameter);

            ButtonTitle.text = _localization.Get(currentParameter.Title);
            name = "Param_" + ButtonTitle.text;

            // A parameter without values keeps only its title, and the value label is left
            // untouched.
            if(currentParameter.Values != null && currentParameter.Values.Length != 0) {
                // currentParamIndex must already be valid here; ApplyData sets it to 0 first.
                currentParameterValue = td.Values[currentParamIndex];
                SetCurrentParamValue(currentParameterValue);
            }
        }

        private void SetCurrentParamValue(ConfigurationParamValue currentTP)
        {
            // Null comes from an empty value list and leaves everything unchanged.
            if (currentTP != null)
            {
                SelectionValueLabel.text = "< " + _localization.Get(currentTP.ShowValueAs) + " >";
                // currentParameterValue follows the arrows only when a parent store exists;
                // without one, only the label and the published value change.
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(currentParameter.key, currentTP.Value);
                    currentParameterValue = currentTP;
                }

                eventHUB.Publish<ConfigurationParamValue>(currentTP);
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    LeftArrowClick();
                    break;
                case MoveDirection.Right:
                    RightArrowClick();
                    break;

                // Up and down moves return here without any action.
                default:
                    return;
            }
        }

        private ConfigurationParamValue NextTeachingPlan()
        {
            if(currentParameter.Values == null || currentParameter.Values.Length == 0) {
                return null;
            }

            int cur = (currentParamIndex + 1) % currentParameter.Values.Length;
            currentParamIndex = cur;
            return currentParameter.Values[cur];
        }

        private ConfigurationParamValue PreviousTeachingPlan()
        {
            if (currentParameter.Values == null || currentParameter.Values.Length == 0) {
                return null; 
            }

            // Adding Length before the modulo keeps the index non-negative: with 3 values at index
            // 0, (0 - 1 + 3) % 3 = 2, and NextTeachingPlan from 2 gives (2 + 1) % 3 = 0.
            int cur = (currentParamIndex - 1 + currentParameter.Values.Length) % currentParameter.Values.Length;
            currentParamIndex = cur;
            return currentParameter.Values[cur];
        }

        virtual public void LeftArrowClick()
        {
            // Arrow clicks are ignored while the component is disabled or its GameObject is
            // inactive.
            if (enabled && gameObject.GetActive())
            {
                SetCurrentParamValue(PreviousTeachingPlan());
            }
        }

        virtual public void RightArrowClick()
        {
            if (enabled && gameObject.GetActive())
            {
                SetCurrentParamValue(NextTeachingPlan());
            }
        }

        public override void RefreshData(object data)
        {
        }
    }
}
