/*
 * On Awake it initializes every HUD component below it, nested ones included, passing each the
 * descriptor on its own GameObject, or null when none is there.
 */
namespace TellaDor.HUD
{
    using UnityEngine;

    public class HScreen : MonoBehaviour, IHScreen
    {
        private void Awake()
        {
            foreach (var component in GetComponentsInChildren<AbstractHComponent>())
            {
                component.InitializeComponent(this, component.GetComponent<IHComponentDescriptor>());
            }
        }
    }
}
