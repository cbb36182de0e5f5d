/*
 * Lamp images for the lights panel; LightsHandler blinks LeftBlinker and RightBlinker and skips
 * either one when it is null.
 */
namespace TellaDor.HUD
{
    using UnityEngine.UI;

    public class HDES_TP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FullBeamLights;
        public Image PositionLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image Warning;
        public Image FrontWorkLights;
        public Image RearWorkLights;
        public Image RotaryLight;
    }
}
