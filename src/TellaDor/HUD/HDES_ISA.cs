/*
 * Holds the ISA indicator image and the four colours configured for it.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_ISA : AbstractHComponentDescriptor
    {
        public Image IsaImage;
        public Color DefaultColor;
        public Color GreenColor;
        public Color YellowColor;
        public Color RedColor;
    }
}
