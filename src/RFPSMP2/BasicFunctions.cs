/*
 * Static helpers for vehicles and the main character. GetParentManageableVehicle walks up from a
 * transform through its parents and returns the first ManageableVehicle found, or null after the
 * root. DisableCollisionsWithMainCharacter makes physics ignore contacts between a collider and
 * the main character's child named CharacterRigidBody. It does so only when the main character is
 * active and a vehicle handler exists.
 */
using UnityEngine;

namespace RALNEVAN.RFPSMP2
{
    public class BasicFunctions : MonoBehaviour
    {
        public static ManageableVehicle GetParentManageableVehicle(Transform t)
        {
            Transform actualT = t.transform;
            // The walk starts at t itself, so a ManageableVehicle on t is returned before any
            // parent is checked.
            while (actualT != null)
            {
                ManageableVehicle parentVehicle = actualT.gameObject.GetComponent<ManageableVehicle>();
                if (parentVehicle)
                {
                    return parentVehicle;
                }
                actualT = actualT.parent;
            }
            return null;
        }

        public static void DisableCollisionsWithMainCharacter(Collider col)
        {
            if (OneClickWeaponCreator.MainCharacter.Singleton && OneClickWeaponCreator.MainCharacter.Singleton.gameObject.activeSelf)
            {
                if (VehicleHandler.Singleton)
                {
                    Transform mainChRB = Basics.BasicFunctions.GetTransformInChildsByName(OneClickWeaponCreator.MainCharacter.Singleton.transform, "CharacterRigidBody");
                    // The ignore is applied only when both objects are active and both colliders
                    // enabled; otherwise nothing changes.
                    if (mainChRB.gameObject.activeSelf && col.gameObject.activeSelf && mainChRB.GetComponent<Collider>().enabled && col.enabled)
                    {
                        Physics.IgnoreCollision(mainChRB.GetComponent<Collider>(), col);
                    }
                }
            }
        }
    }
}
