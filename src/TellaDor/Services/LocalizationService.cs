using System.Collections.Generic;
using System.Text.Json;

namespace TellaDor.Services
{
    public interface ILocalizationService
    {
        string Get(string key);
    }

    // Texts by key, from the Localization.json that ships with the code; an unknown key shows as itself.
    public class LocalizationService : ILocalizationService
    {
        private readonly Dictionary<string, string> _texts;

        public LocalizationService()
        {
            using (var json = typeof(LocalizationService).Assembly.GetManifestResourceStream("Localization.json"))
            {
                _texts = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
            }
        }

        public string Get(string key)
        {
            return key != null && _texts.TryGetValue(key, out var text) ? text : key;
        }
    }
}
