/*
 * Descriptor holding the single hand accelerator lamp image.
 */
namespace TellaDor.HUD
{
    using UnityEngine.UI;

    public class HDES_MachineryHandAccelerator : AbstractHComponentDescriptor
    {
        public Image HandAccelerator;
    }
}
