/*
 * Base for descriptors that hold a panel's UI references; LedGearText groups one gear text with
 * its short and long arrow images.
 */
namespace TellaDor.HUD
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        [Serializable]
        public class LedGearText
        {
            public Text Gear;
            public Image ShortGearArrow;
            public Image LongGearArrow;
        }
    }
}
