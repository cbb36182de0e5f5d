/*
 * Base for HUD panels and widgets; its three hooks are empty until overridden, and HScreen calls
 * InitializeComponent with the descriptor on the same GameObject.
 */
namespace TellaDor.HUD
{
    using UnityEngine;

    public abstract class AbstractHComponent : MonoBehaviour
    {
        protected string logTag => "[" + GetType().Name + "] ";

        public virtual AbstractHComponent ParentComponent { get; set; }

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
        }

        public virtual void ApplyData(object data)
        {
        }

        public virtual void RefreshData(object data)
        {
        }
    }
}
