/*
 * On initialization it sets itself as ParentComponent of each selection and unselectable button
 * found beneath it and applies parameters to them by position; stored values live in a string
 * dictionary by key.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using TellaDor.Configuration;

    // The exercise configuration menu: hands its data to its buttons and keeps the values they store.
    public class HCOM_ExerciseConfiguration : AbstractHComponent, ICanStoreParameters
    {
        public ConfigurationParam[] Parameters = new ConfigurationParam[0];
        public string[] ExerciseParameters = new string[0];

        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            HandOn(GetComponentsInChildren<HWID_ConfigurationParameterHSelectionButton>(), Parameters);
            HandOn(GetComponentsInChildren<HWID_ExerciseParamHUnselectableButton>(), ExerciseParameters);
        }

        /// <summary>
        /// Pairs buttons with data by index: extra buttons still get this parent but no data, and
        /// extra data items are ignored; with two selection buttons and one parameter, the second
        /// button gets none.
        /// </summary>
        private void HandOn(HSelectionButton[] buttons, object[] data)
        {
            for (var i = 0; i < buttons.Length; i++)
            {
                buttons[i].ParentComponent = this;
                if (i < data.Length)
                {
                    buttons[i].ApplyData(data[i]);
                }
            }
        }

        public string GetParameter(string key)
        {
            // A key never stored returns null; StoreParameter overwrites any earlier value for the
            // same key.
            return _parameters.TryGetValue(key, out var value) ? value : null;
        }

        public void StoreParameter(string key, string value)
        {
            _parameters[key] = value;
        }
    }
}
