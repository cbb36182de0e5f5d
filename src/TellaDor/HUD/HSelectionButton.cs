/*
 * Turns Unity event-system calls into overridable hooks: OnMove is overridden directly, while
 * OnSelect and OnSubmit are non-virtual and only forward. All three hooks do nothing here, and
 * subclasses get the injected event hub and localization service.
 */
namespace TellaDor.HUD
{
    using TellaDor.Common;
    using TellaDor.Services;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Zenject;

    // A menu button: selecting it and submitting it run its ProcessOnSelect and ProcessOnClick.
    public class HSelectionButton : AbstractHComponent, IMoveHandler, ISelectHandler, ISubmitHandler
    {
        public Text ButtonTitle;
        public Text SelectionValueLabel;

        [Inject] protected EventHub eventHUB;
        [Inject] protected ILocalizationService _localization;

        public virtual void ProcessOnSelect()
        {
        }

        public virtual void ProcessOnClick()
        {
        }

        public virtual void OnMove(AxisEventData eventData)
        {
        }

        public void OnSelect(BaseEventData eventData)
        {
            ProcessOnSelect();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            ProcessOnClick();
        }
    }
}
