/*
 * Fires a projectile from the main character's current launch zone and reports what it strikes.
 * ShootBullet picks a direction, either from a raycast through the screen centre or from the
 * launch zone's forward. It then resets the rigidbody, trail and lastPosition and stores the
 * lifetime. Each physics step FixedUpdate calls ThrowRay, which casts a ray from lastPosition to
 * the current position and passes any hit to MainCharacter.CatchBulletHit. When the lifetime runs
 * out the object is deactivated rather than destroyed, and a later ShootBullet reuses it.
 */
using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class GenericPhyBullet : MonoBehaviour
    {
        /// <summary>
        /// Aim-point hits farther than this from the bullet's own position are ignored, and the
        /// launch zone's forward is kept instead.
        /// </summary>
        private float maxRayCastDistance = 900.0f;

        /// <summary>
        /// Start point of the next swept ray, so each sweep covers only the path travelled since
        /// the previous sweep or launch.
        /// </summary>
        private Vector3 lastPosition;
        /// <summary>
        /// Seconds until deactivation. A ray hit reported to the main character sets it to 0, and a
        /// collision without such a hit cuts it to 0.25.
        /// </summary>
        private float lifeTime;
        /// <summary>
        /// The bullet mesh renders only once this is below zero. ShootBullet sets it to 0, so the
        /// mesh stays hidden for the first Update after launch and appears on the next.
        /// </summary>
        private float timeBeforeShowing;
        private GenericWeapon linkedWeapon;
        private Transform Weapon_Bullet;

        private void Start()
        {
            this.lastPosition = this.transform.position;

            // May be null when no child has that name, so every later use checks it first.
            this.Weapon_Bullet = BasicFunctions.GetTransformInChildsByName(this.transform, "Weapon_Bullet");
            if (this.Weapon_Bullet)
            {
                this.Weapon_Bullet.gameObject.GetComponent<Renderer>().enabled = false;
            }

            // A tiny mass means contacts transfer almost no momentum to the bodies the bullet
            // touches.
            this.GetComponent<Rigidbody>().mass = 0.001f;
        }

        public GenericWeapon LinkedWeapon
        {
            get { return this.linkedWeapon; }
        }

        /// <summary>
        /// Returns without changing state when no camera is found. Without a launch zone from
        /// MainCharacter.Singleton it stores the weapon and lifetime but only logs, leaving
        /// position and velocity unchanged.
        /// </summary>
        public void ShootBullet(MainCharacter shooter, GenericWeapon linkedWeapon, float lifeTime, float dispersionFactor, Quaternion rotation)
        {
            Camera camera = Camera.main;
            if (WeAreTheMainCamera.RealCamera) { camera = WeAreTheMainCamera.RealCamera; }
            if (!camera) { return; }

            this.linkedWeapon = linkedWeapon;
            this.lifeTime = lifeTime;
            Transform launchZone = null;
            if (MainCharacter.Singleton)
            {
                launchZone = MainCharacter.Singleton.GetActualWeaponLaunchZone();
            }
            if (launchZone)
            {
                // One random scalar times Vector3.one shifts the aim point equally on all three
                // axes. Random.Range(0,1000) yields 0–999, so with dispersion 0.05 and a roll of
                // 750 the offset is −0.05 + 0.1×0.75 = 0.025 on x, y and z.
                Vector3 randomVector = (-dispersionFactor + (2.0f * dispersionFactor * Random.Range(0, 1000) / 1000.0f)) * Vector3.one;

                Vector3 newForward = launchZone.transform.forward;
                // RaycastAll returns hits in no guaranteed order, so the loop tracks the minimum
                // distance itself and skips the shooter's body collider.
                if (shooter.ThirdPersonCameraEnabled)
                {
                    Ray ray = camera.ScreenPointToRay(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));
                    RaycastHit[] hits = Physics.RaycastAll(ray);
                    // The nearest hit other than the shooter's own body collider decides the aim.
                    float nearestHitDistance = float.MaxValue;
                    for (int i = 0; i < hits.Length; i++)
                    {
                        RaycastHit hit = hits[i];

                        if (!hit.collider.Equals(shooter.CharacterRigidBodyCollider) && hit.distance < nearestHitDistance)
                        {
                            // The range check measures from the bullet's position before it is
                            // moved to the launch zone, not from the launch zone.
                            if (Vector3.Distance(this.transform.position, hit.point) < this.maxRayCastDistance)
                            {
                                nearestHitDistance = hit.distance;
                                newForward = ((hit.point + randomVector) - launchZone.transform.position).normalized;
                            }
                        }
                    }
                }
                else
                {
                    // In first person the screen-centre ray is used only while not aiming; with
                    // aim enabled the launch zone's forward stays as the direction.
                    if (!shooter.AimEnabled)
                    {
                        Ray ray = camera.ScreenPointToRay(new Vector2(0.5f * Screen.width, 0.5f * Screen.height));
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit))
                        {
                            if (Vector3.Distance(this.transform.position, hit.point) < this.maxRayCastDistance)
                            {
                                newForward = ((hit.point + randomVector) - launchZone.transform.position).normalized;
                            }
                        }
                    }
                }

                // Moving position and lastPosition together stops the first sweep from spanning
                // the gap between the old location and the launch zone.
                this.transform.position = launchZone.transform.position;
                this.lastPosition = this.transform.position;
                this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                // Launch speed is fixed at 90 units per second along the chosen direction,
                // independent of the weapon.
                this.GetComponent<Rigidbody>().velocity = 90.0f * newForward;
                this.transform.rotation = rotation;
                // This overrides the forward axis of the passed rotation. FixedUpdate realigns it
                // to the travel direction on the next step.
                this.transform.forward = launchZone.forward;
                // Clearing the trail removes the streak that would otherwise link the previous
                // flight to the new launch point.
                this.GetComponent<TrailRenderer>().Clear();
                this.timeBeforeShowing = 0; 
                if (this.Weapon_Bullet)
                {
                    this.Weapon_Bullet.gameObject.GetComponent<Renderer>().enabled = false;
                }

                for (int i = 0; i < InvisibleWall.invisibleWallList.Count; i++)
                {
                    BasicFunctions.IgnoreCollisions(this.GetComponent<Collider>(), InvisibleWall.invisibleWallList[i].GetComponent<Collider>());
                }
            }
            else
            {
                Debug.Log("NOTE -> no launchZone defined, you have to add it");
            }
        }

        private void OnCollisionEnter(Collision col)
        {
            if (col.collider.GetComponent<GenericPhyBullet>()) { return; }
            // Sweeps at once so the contact point is reported this frame. If the sweep found a
            // hit, lifeTime is already 0 and the 0.25 below is skipped.
            ThrowRay();
            if (this.lifeTime > 0)
            {
                this.lifeTime = 0.25f;
            }
        }

        private void ThrowRay()
        {
            // The small upward bias keeps the direction non-zero when the bullet has not moved.
            // The ray covers the path travelled since the last sweep.
            Vector3 diff = (this.transform.position - this.lastPosition).normalized + 0.001f * Vector3.up;
            Ray ray = new Ray(this.lastPosition, diff);

            RaycastHit hit;
            // The ray length equals the distance moved, so a bullet that has not moved casts a
            // zero-length ray and finds nothing.
            if (Physics.Raycast(ray, out hit, Vector3.Distance(this.transform.position, this.lastPosition)))
            {
                // Without a main character the hit is neither reported nor ends the bullet, and it
                // keeps flying.
                if (MainCharacter.Singleton)
                {
                    MainCharacter.Singleton.CatchBulletHit(hit);
                    this.lifeTime = 0;
                }
            }
            this.lastPosition = this.transform.position;
        }

        private void Update()
        {
            if (this.Weapon_Bullet)
            {
                // Read before the decrement, so visibility lags the timer by one frame.
                this.Weapon_Bullet.gameObject.GetComponent<Renderer>().enabled = (this.timeBeforeShowing < 0.0f);
            }
            this.timeBeforeShowing -= Time.deltaTime;
        }

        //Using FixedUpdate method for having more realistic physics
        private void FixedUpdate()
        {
            // Points the bullet along its travel direction before the sweep, which starts from
            // where the last sweep ended.
            this.transform.forward = ((this.transform.position - this.lastPosition).normalized) + 0.001f * Vector3.up;
            ThrowRay();
            // The trail shows only while bullet time is enabled on the main character.
            this.GetComponent<TrailRenderer>().enabled = MainCharacter.Singleton && MainCharacter.Singleton.GetBulletTimeEnabled();
            lifeTime -= Time.deltaTime;
            // Clamping to 0 before deactivating leaves no negative lifetime behind for the next
            // launch.
            if (lifeTime <= 0)
            {
                lifeTime = 0;
                this.gameObject.SetActive(false);
            }
        }
    }
}
