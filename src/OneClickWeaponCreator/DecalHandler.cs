using UnityEngine;
using System.Collections.Generic;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Leaves bullet decals on surfaces, keeping at most maxDecals; the oldest goes first.
    /// </summary>
    public class DecalHandler : MonoBehaviour
    {
        public static DecalHandler Singleton = null;

        public GameObject decal;
        public int maxDecals = 50;

        private List<GameObject> decalList = new List<GameObject>();

        private void Awake()
        {
            Singleton = this;
        }

        public void AddDecal(RaycastHit hit)
        {
            if (!decal || DecalAndParticleType.GetDecalType(hit.collider) != DecalAndParticleType.DecalType.weapon)
            {
                return;
            }
            // Lifted a little off the surface so it is not hidden inside it.
            GameObject newDecal = (GameObject)Instantiate(decal, hit.point + 0.01f * hit.normal, Quaternion.LookRotation(hit.normal));
            newDecal.transform.parent = BasicFunctions.CreateContainerIfNotExists("_DECALS").transform;
            decalList.Add(newDecal);
            if (decalList.Count > maxDecals)
            {
                Destroy(decalList[0]);
                decalList.RemoveAt(0);
            }
        }
    }
}
