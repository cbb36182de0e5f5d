/*
 * Gear lamp images, empty by default; the example wires five.
 */
namespace TellaDor.HUD
{
    using UnityEngine.UI;

    public class HDES_Yutong_Gear : AbstractHComponentDescriptor
    {
        public Image[] gears = new Image[0];
    }
}
