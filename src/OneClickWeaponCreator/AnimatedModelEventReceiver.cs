using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Added by MainCharacter to its third-person model so the model's animation events find a
    /// receiver; the events need no action.
    /// </summary>
    public class AnimatedModelEventReceiver : MonoBehaviour
    {
    }
}
