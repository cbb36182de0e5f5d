/*
 * One selectable value of a ConfigurationParam and the text to show for it.
 */
using System;

namespace TellaDor.Configuration
{
    [Serializable]
    public class ConfigurationParamValue
    {
        public string Value;
        public string ShowValueAs;
    }
}
