/*
 * Base class for the vehicle parts that Vehicle drives: it injects dependencies into every part,
 * then calls Init on every part, then calls OnUpdate each frame. All three do nothing unless a
 * subclass overrides them.
 */
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class BaseVehicleComponent : MonoBehaviour
    {
        public virtual void Init()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void InjectDependencies(IContainer container)
        {
        }
    }
}
