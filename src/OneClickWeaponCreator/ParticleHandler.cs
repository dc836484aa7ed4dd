/*
 * Spawns particle prefabs at hit points. NewBlood and NewSpark use a fixed prefab, and AddParticle
 * picks one by the hit collider's DecalAndParticleType. All three go through NewParticle, which
 * turns the copy to face along the surface normal, files it under the "_PARTICLES" container and
 * destroys it after particleLifeTime seconds. Awake points Singleton at the last instance to wake.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Spawns short-lived hit particles under "_PARTICLES".
    /// </summary>
    public class ParticleHandler : MonoBehaviour
    {
        public static ParticleHandler Singleton = null;

        public GameObject bloodParticle;
        public GameObject sparkParticle;
        public GameObject woodParticle;
        public GameObject metalParticle;
        public GameObject groundParticle;
        /// <summary>
        /// Seconds each spawned copy lives; with the default 3, a particle spawned at time 10 is
        /// destroyed at time 13.
        /// </summary>
        public float particleLifeTime = 3.0f;

        private void Awake()
        {
            Singleton = this;
        }

        public void NewBlood(Vector3 position, Vector3 normal)
        {
            NewParticle(bloodParticle, position, normal);
        }

        public void NewSpark(Vector3 position, Vector3 normal)
        {
            NewParticle(sparkParticle, position, normal);
        }

        /// <summary>
        /// The particle that the hit collider's DecalAndParticleType names; none for noParticle.
        /// </summary>
        public void AddParticle(RaycastHit hit)
        {
            // The switch has no default, so a particle type without a case below spawns nothing.
            switch (DecalAndParticleType.GetParticleType(hit.collider))
            {
                case DecalAndParticleType.ParticleType.wood:
                    NewParticle(woodParticle, hit.point, hit.normal);
                    break;
                case DecalAndParticleType.ParticleType.metal:
                    NewParticle(metalParticle, hit.point, hit.normal);
                    break;
                case DecalAndParticleType.ParticleType.ground:
                    NewParticle(groundParticle, hit.point, hit.normal);
                    break;
                case DecalAndParticleType.ParticleType.blood:
                    NewParticle(bloodParticle, hit.point, hit.normal);
                    break;
            }
        }

        private void NewParticle(GameObject particle, Vector3 position, Vector3 normal)
        {
            // A prefab field left unassigned makes the call spawn nothing.
            if (!particle)
            {
                return;
            }
            // LookRotation(normal) turns the copy's forward axis to point out of the hit surface.
            GameObject newParticle = (GameObject)Instantiate(particle, position, Quaternion.LookRotation(normal));
            newParticle.transform.parent = BasicFunctions.CreateContainerIfNotExists("_PARTICLES").transform;
            Destroy(newParticle, particleLifeTime);
        }
    }
}
