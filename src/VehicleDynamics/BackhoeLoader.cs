/*
 * Runs a vehicle that has both a wheel-loader front arm and an excavator back arm, and switches
 * between them as the operator's seat turns. The factory returns an instance only when both
 * interior components exist. The constructor finds two cargo anchors ordered front to back, starts
 * in the front seat position and disables the back arm. Changing seat position turns one arm on
 * and the other off, reconfigures the shared CargoManager with the matching anchor's settings,
 * empties it, and sets the force-feedback platform's pitch inversion.
 */
using UnityEngine;

namespace VehicleDynamics {
    public class BackhoeLoader : IBackhoeLoader {

        public enum SeatPositionType
        {
            front,
            back
        };

        SeatPositionType seatPosition = SeatPositionType.front;
        private IWheelLoader frontArm;
        private IExcavator backArm;

        private CargoAnchorSwitcher frontCargoAnchor;
        private CargoAnchorSwitcher backCargoAnchor;
        private CargoManager cargoManager;
        private Vehicle vehicle;
        private BaseForcefeedbackHardwareConnection _platform;

        /// <summary>
        /// Returns null unless the vehicle has both an IWheelLoader and an IExcavator.
        /// </summary>
        public static BackhoeLoader CreateIfBackhoeLoader(Vehicle v) {
            var frontArm = v.GetInteriorComponent<IWheelLoader>();
            var backArm = v.GetInteriorComponent<IExcavator>();
            
            if (frontArm != null && backArm != null)
            {
                return new BackhoeLoader(v, frontArm, backArm);
            }

            return null;
        }

        private BackhoeLoader(Vehicle v, IWheelLoader frontArm, IExcavator backArm)
        {
            vehicle = v;
            this.frontArm = frontArm;
            this.backArm = backArm;
            this.cargoManager = v.GetComponentInChildren<CargoManager>();
            FindCargoAndAnchors(v);

            // Matches the initial front seat position; frontArm.ArmEnabled is not set here.
            backArm.Enabled = false;
            
            _platform = v.GetComponentInChildren<BaseForcefeedbackHardwareConnection>();
        }

        private void FindCargoAndAnchors(Vehicle v)
        {
            cargoManager = v.GetComponentInChildren<CargoManager>();
            CargoAnchorSwitcher[] switchers = v.GetComponentsInChildren<CargoAnchorSwitcher>();
            // Sorted by local z, largest first, so index 0 is the anchor furthest forward. Fewer
            // than two switchers make the indexing below throw IndexOutOfRangeException.
            System.Array.Sort(switchers, SortCargoAnchorSwitcher);
            frontCargoAnchor = switchers[0];
            backCargoAnchor = switchers[1];
        }

        private int SortCargoAnchorSwitcher(CargoAnchorSwitcher a, CargoAnchorSwitcher b)
        {
            var va = vehicle.transform.InverseTransformPoint(a.transform.position);
            var vb = vehicle.transform.InverseTransformPoint(b.transform.position);
            
            // Never returns 0; anchors with equal z are reported as b first.
            if (va.z > vb.z)
            {
                return -1;
            }

            return 1;
        }
        
        public SeatPositionType SeatPosition => seatPosition;
        
        public void SetSeatPosition(SeatPositionType position) {
            // Choosing the current position again returns early, so cargo is not emptied a second
            // time.
            if (seatPosition != position)
            {
                switch (position)
                {
                    case SeatPositionType.front:
                        frontArm.ArmEnabled = true;
                        backArm.Enabled = false;
                        cargoManager.Reconfigure(frontCargoAnchor.settings);
                        // Cargo is dropped after the reconfigure on every switch.
                        cargoManager.EmptySuddenly();
                        _platform.InvertPitch = false;
                        break;

                    case SeatPositionType.back:
                        frontArm.ArmEnabled = false;
                        backArm.Enabled = true;
                        cargoManager.Reconfigure(backCargoAnchor.settings);
                        cargoManager.EmptySuddenly();
                        // The back seat faces the other way, so platform pitch is inverted.
                        _platform.InvertPitch = true;
                        break;
                }

                seatPosition = position;
            }
        }

        private void SetFrontCargoAnchor()
        {
            SwitchCargoAnchor(frontCargoAnchor, backCargoAnchor);
        }

        private void SetBackCargoAnchor()
        {
            SwitchCargoAnchor(backCargoAnchor, frontCargoAnchor);
        }
        
        private void SwitchCargoAnchor(CargoAnchorSwitcher newAnchor, CargoAnchorSwitcher anchorToBeReleased) {
            // The old anchor releases the cargo manager before the new one takes it.
            anchorToBeReleased.Release(cargoManager);
            newAnchor.Anchor(cargoManager);
        }
    }
}
