using UnityEngine;

namespace RALNEVAN.RFPSMP2
{
    /// <summary>
    /// Its children are the points where the main character can leave the vehicle.
    /// </summary>
    public class VehicleMainCharacterPositionHandler : MonoBehaviour
    {
        /// <summary>
        /// The first point that no collider outside this vehicle blocks on the way from the vehicle;
        /// above the vehicle when all are blocked.
        /// </summary>
        public Vector3 GetAvailablePosition()
        {
            ManageableVehicle ownVehicle = BasicFunctions.GetParentManageableVehicle(transform);
            foreach (Transform point in transform)
            {
                Vector3 way = point.position - transform.position;
                RaycastHit hit;
                if (!Physics.Raycast(transform.position, way, out hit, way.magnitude) || BasicFunctions.GetParentManageableVehicle(hit.collider.transform) == ownVehicle)
                {
                    return point.position;
                }
            }
            return transform.position + 2.0f * Vector3.up;
        }
    }
}
