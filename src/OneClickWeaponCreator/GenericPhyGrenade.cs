/*
 * Throws an explosive from a weapon's launch zone that detonates on its first qualifying
 * collision. LaunchGrenade aims like the bullet code, through a screen-centre raycast with a
 * random offset, then places the body half a unit ahead of the launch zone and arms it. While it
 * is armed, OnCollisionEnter ignores the shooter; on any other contact it spawns the particle and
 * damages enemies within 6 units. It also pushes the main character if near, plays the sound,
 * disarms and calls CollideAllNearExplosionableObjects. Update parks a disarmed grenade far below
 * the world and disarms one that has flown 4 seconds.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class GenericPhyGrenade : ExplosionableObject
    {
        public static int MAX_MISIL_NUMBER = 4;

        /// <summary>
        /// Damage passed to every enemy within the 6-unit blast radius.
        /// </summary>
        private float damageWhenExploding = 100;

        /// <summary>
        /// Cooldown between explosions. A blast needs it at or below 0 and sets it to 2, and Update
        /// counts it down and clamps it at 0.
        /// </summary>
        private float counterBetweenExplosions;
        /// <summary>
        /// Seconds since launch. Once it reaches 4, Update disarms the grenade.
        /// </summary>
        private float counterBeforeBeDestroyed;
        /// <summary>
        /// Armed flag. Collisions explode only while it is true, and while it is false Update keeps
        /// the grenade parked off-world.
        /// </summary>
        private bool isWorking;
        private MainCharacter lastShooter;
        private GenericWeapon linkedWeapon;

        protected override void StartExtended()
        {

        }

        private void SetDamageWhenExploding(float d)
        {
            this.damageWhenExploding = d;
        }

        #region GET / SET methods


        public bool GetIsWorking()
        {
            return this.isWorking;
        }

        #endregion

        /// <summary>
        /// Returns before storing anything when no camera exists. It reads linkedWeapon.LaunchZone
        /// directly, so the weapon must have one.
        /// </summary>
        public void LaunchGrenade(MainCharacter shooter, GenericWeapon linkedWeapon)
        {
            Camera camera = Camera.main;
            if (WeAreTheMainCamera.RealCamera) { camera = WeAreTheMainCamera.RealCamera; }
            if (!camera) { return; }

            this.lastShooter = shooter;
            this.linkedWeapon = linkedWeapon;

            Vector3 newForward = linkedWeapon.LaunchZone.transform.forward;
            // The nearest hit other than the shooter's body wins. A fresh offset within
            // ±Dispersion on all axes is rolled each time a nearer hit replaces the previous one.
            if (shooter.ThirdPersonCameraEnabled)
            {
                Ray ray = camera.ScreenPointToRay(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));
                RaycastHit[] hits = Physics.RaycastAll(ray);
                float nearestHitDistance = float.MaxValue;
                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit hit = hits[i];

                    if (!hit.collider.Equals(shooter.CharacterRigidBodyCollider) && hit.distance < nearestHitDistance)
                    {
                        // A fresh random offset is drawn for each nearer hit, and the nearest
                        // non-shooter hit sets the direction.
                        nearestHitDistance = hit.distance;
                        Vector3 randomVector = (-linkedWeapon.Dispersion + (2.0f * linkedWeapon.Dispersion * Random.Range(0, 1000) / 1000.0f)) * Vector3.one;
                        newForward = ((hit.point + randomVector) - linkedWeapon.LaunchZone.transform.position).normalized;
                    }
                }
            }
            else
            {
                // In first person the screen-centre ray is used only while not aiming; otherwise
                // the launch zone's forward stays.
                if (!shooter.AimEnabled)
                {
                    Ray ray = camera.ScreenPointToRay(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        Vector3 randomVector = (-linkedWeapon.Dispersion + (2.0f * linkedWeapon.Dispersion * Random.Range(0, 1000) / 1000.0f)) * Vector3.one;
                        newForward = ((hit.point + randomVector) - linkedWeapon.LaunchZone.transform.position).normalized;
                    }
                }
            }

            // Launch speed is fixed at 50 units per second along the chosen direction.
            this.GetComponent<Rigidbody>().velocity = 50.0f * newForward;
            this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            // Rigidbody and transform are both set to the same point, 0.5 units along the throw
            // direction from the launch zone.
            this.GetComponent<Rigidbody>().position = linkedWeapon.LaunchZone.position + 0.5f * newForward;
            this.transform.position = linkedWeapon.LaunchZone.position + 0.5f * newForward;
            this.transform.rotation = linkedWeapon.LaunchZone.rotation;
            this.isWorking = true;
            // Zeroing both counters lets a relaunched grenade explode on its first contact and
            // gives it the full 4 seconds of flight.
            this.counterBetweenExplosions = 0;
            this.counterBeforeBeDestroyed = 0;

            for (int i = 0; i < InvisibleWall.invisibleWallList.Count; i++)
            {
                BasicFunctions.IgnoreCollisions(this.GetComponent<Collider>(), InvisibleWall.invisibleWallList[i].GetComponent<Collider>());
            }
        }

        private void OnCollisionEnter(Collision col)
        {
            if (this.isWorking)
            {
                Collider hitCollider = col.collider;
                bool mustMakeExplosion = true;
                if (this.lastShooter)
                {
                    // Both the shooter's root object and its separate body collider are excluded,
                    // so the grenade cannot detonate on its thrower.
                    if (hitCollider.gameObject.Equals(this.lastShooter.gameObject))
                    {
                        mustMakeExplosion = false;
                    }
                    if (hitCollider.Equals(this.lastShooter.CharacterRigidBodyCollider))
                    {
                        mustMakeExplosion = false;
                    }
                }
                if (mustMakeExplosion)
                {
                    // Collisions during the 2-second cooldown are ignored even while armed.
                    if (this.counterBetweenExplosions <= 0.0f)
                    {
                        this.counterBetweenExplosions = 2.0f;

                        if (this.explosionParticle)
                        {
                            GameObject newParticle = (GameObject)Instantiate(this.explosionParticle, transform.position, Quaternion.identity);
                            newParticle.transform.parent = this.particleContainer.transform;
                        }
                        else
                        {
                            Debug.Log("NOTE -> Explosions use Detonator Explosion Framework. It's free, you can download in the asset store in https://www.assetstore.unity3d.com/en/#!/content/1");
                        }

                        // Each enemy within 6 units takes damageWhenExploding with a force value
                        // of 40, measured from the grenade's centre.
                        for (int i = 0; i < RALNEVAN.Generic.GenericEnemyBase.EnemyList.Count; i++)
                        {
                            if (Vector3.Distance(RALNEVAN.Generic.GenericEnemyBase.EnemyList[i].transform.position, this.transform.position) < 6.0f)
                            {
                                RALNEVAN.Generic.GenericEnemyBase.EnemyList[i].GetShooted(this.linkedWeapon, this.transform.position, this.transform.position, 40.0f, this.damageWhenExploding, "GenericPhyGrenade -> OnCollisionEnter");
                            }
                        }
                        float dist = Vector3.Distance(MainCharacter.Singleton.transform.position, this.transform.position);
                        // Force falls with the cube of distance. At 3 units the factor is 6/3 = 2,
                        // giving 5×8 = 40; at 1 unit 5×216 = 1080; near 6 it approaches 5. Exactly
                        // 0 uses a flat 100 to avoid dividing by zero.
                        if (dist < 6.0f)
                        {
                            float force = 100.0f;
                            if (dist > 0.0f)
                            {
                                float factor = 6.0f / dist;
                                force = 5.0f * Mathf.Pow(factor, 3.0f);
                            }
                            MainCharacter.Singleton.ReceiveAttack(force);
                        }

                        // Disarming before the chain reaction means any contact during it cannot
                        // trigger a second blast, and Update then parks the grenade.
                        this.isWorking = false;

                        this.audioGameObject.transform.position = this.transform.position;
                        BasicFunctions.PlaySound(this.audioGameObject.GetComponent<AudioSource>(), this.audioGameObject.GetComponent<AudioSource>().clip, 1.0f);

                        CollideAllNearExplosionableObjects();
                    }
                }
            }
        }

        private void Update()
        {
            if (this.isWorking)
            {

            }
            else
            {
                // Parking far below the world keeps an unarmed grenade out of play without
                // deactivating it.
                this.transform.position = -99999.0f * Vector3.up;
            }
            // The counter is clamped at 0 so the next blast check sees 0, not an ever-growing
            // negative value.
            this.counterBetweenExplosions -= Time.deltaTime;
            if (this.counterBetweenExplosions <= 0.0f)
            {
                this.counterBetweenExplosions = 0.0f;
            }
            // Checked before the increment, so disarming happens on the first frame after the
            // counter has reached 4.
            if (this.counterBeforeBeDestroyed >= 4.0f)
            {
                this.isWorking = false;
            }
            this.counterBeforeBeDestroyed += Time.deltaTime;
        }
    }
}
