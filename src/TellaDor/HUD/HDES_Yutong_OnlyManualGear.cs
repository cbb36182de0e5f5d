/*
 * Holds one LedGearText, created up front so BigGears starts non-null.
 */
namespace TellaDor.HUD
{
    public class HDES_Yutong_OnlyManualGear : AbstractHComponentDescriptor
    {
        public LedGearText BigGears = new LedGearText();
    }
}
