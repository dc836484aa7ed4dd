/*
 * On contact with any non-wheel collider whose hierarchy yields a car controller, makes physics
 * ignore all further contacts between that collider and this body.
 */
using UnityEngine;
using RALNEVAN.OneClickCarCreator;

namespace RALNEVAN.RFPSMP2
{
    public class CharacterRigidBodyController : MonoBehaviour
    {
        private void OnCollisionEnter(Collision col)
        {
            if (!col.collider.GetComponent<WheelCollider>())
            {
                if (OneClickCarCreator.BasicFunctions.GetParentCarController(col.collider.transform))
                {
                    Basics.BasicFunctions.IgnoreCollisions(col.collider, this.GetComponent<Collider>());
                }
            }
        }
    }
}
