using System;

namespace TellaDor.Configuration
{
    // A changeable exercise configuration: its title key, its values, and the action its button runs.
    [Serializable]
    public class ConfigurationParam
    {
        public string key;
        public string Title;
        public ConfigurationParamValue[] Values;
        public string ButtonAction;
        public string Path;
        public string Argument;
    }
}
