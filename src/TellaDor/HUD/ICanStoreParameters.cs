/*
 * String settings by key; HCOM_ExerciseConfiguration implements it with a dictionary.
 */
namespace TellaDor.HUD
{
    public interface ICanStoreParameters
    {
        string GetParameter(string key);
        void StoreParameter(string key, string value);
    }
}
