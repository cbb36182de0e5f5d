/*
 * UI references for the battery panel; the square arrays start empty rather than null, so
 * iterating an unwired array visits nothing.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_Yutong_BarBattTemp : AbstractHComponentDescriptor
    {
        public Image[] battSquares = new Image[0];
        public Image[] battTempSquares = new Image[0];
        public GameObject leftGOBar;
        public GameObject rightGOBar;
        public Slider battSlider;
        public Text battLevelText;
    }
}
