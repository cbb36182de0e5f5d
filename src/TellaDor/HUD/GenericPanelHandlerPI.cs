/*
 * Extends the generic panel with images keyed by telemetry id; forcing indicators on or off also
 * passes every registered telemetry image to SetActive with the same state. Registering an id
 * twice replaces its earlier image, and Update does nothing unless a subclass overrides it.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using TellaDor.Services.Telemetry;
    using UnityEngine.UI;
    using Zenject;

    // A panel whose indicators also come from the telemetry service.
    public class GenericPanelHandlerPI : GenericPanelHandler
    {
        [Inject] protected ITelemetryService _telemetryService;

        private readonly Dictionary<TelemetryId, Image> _telemetryIndicators = new Dictionary<TelemetryId, Image>();

        protected void AddSprite(TelemetryId id, Image sprite)
        {
            _telemetryIndicators[id] = sprite;
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            foreach (var sprite in _telemetryIndicators.Values)
            {
                SetActive(sprite, state);
            }
        }

        protected virtual void Update()
        {
        }
    }
}
