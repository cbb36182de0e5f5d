/*
 * Records whether the kickstand is mounted; it starts unmounted and changes only through Mount.
 */
namespace VehicleDynamics {
    public class Kickstand: IKickstand {

        public bool IsMounted { get; private set; }

        public Kickstand() {
            IsMounted = false;
        }
        
        public void Mount(bool isMounted) {
            IsMounted = isMounted;
        }
    }
}
