using System;
using UnityEngine;
using UnityEngine.EventSystems;
using TellaDor.Services;
using TellaDor.Configuration;
using TellaDor.Common;

namespace TellaDor.HUD
{
    /// <summary>
    /// Component that represents unchangeable exercise configuration.
    /// It acts as an ICanStoreParameters component, which means
    /// the value of this parameter will be set automatically in the parent components
    /// </summary>
    public class HWID_ExerciseParamHUnselectableButton : HSelectionButton
    {
        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        /// <summary>
        /// Nombres/ids de los parametros que debe escuchar este componente para activar el metodo
        /// de cambio en los datos a mostrar
        /// </summary>
        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        private ExerciseParam currentParameter;
        private ExerciseParamValue currentParameterValue;
        private int currentParamIndex;

        private AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get { return _ParentComponent; }
            set
            {
                _ParentComponent = value;
                _storeParams = (value as ICanStoreParameters);
                _canStoreParams = (_storeParams != null);
                if (!_canStoreParams)
                {
                    Debug.Log("HWID_ExerciseParamHUnselectableButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }

        public override void ApplyData(object data)
        {
            // Only string data is handled. Any other type gives null here, and that null is passed
            // to localization.
            String param = (data as String);

            ButtonTitle.text = _localization.Get(param);
            name = "Param_" + ButtonTitle.text;
        }

        /// <summary>
        /// Called through the class, this returns the full type name. Calls on an instance still
        /// use object.ToString.
        /// </summary>
        public static new string ToString()
        {
            return typeof(HWID_ExerciseParamHUnselectableButton).ToString();
        }

        public override void RefreshData(object data)
        {
        }

    }
}
