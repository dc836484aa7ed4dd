/*
 * Weapon component holding tuning values and an ammo count, and finding its Model, LaunchZone and
 * WeaponFlash children by name at Awake. The ammo methods keep ActualBullets between 0 and
 * MaxBullets. NewShoot shows the muzzle flash for 0.2 seconds and plays the shot sound from a
 * SoundPool created at Awake, and Update hides the flash when its timer runs out. The projectile
 * classes read LaunchZone and Dispersion from this component.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class GenericWeapon : RALNEVAN.Generic.GenericWeaponBase
    {
        [HideInInspector]
        public enum WeaponType
        {
            basicGun,
            shotgun,
            rifle,
            machinegun,
            bazooka,
            grenadeLauncher,
            noWeapon
        }

        public string weaponName = "Generic Weapon";
        public WeaponType weaponType;
        public float Damage = 40;
        public int MaxBullets = 30;
        public int ActualBullets = 30;
        public int BulletsPerShoot = 1;
        /// <summary>
        /// Half-width of the random offset, in world units, that the projectile code adds to the
        /// aim point on each axis.
        /// </summary>
        public float Dispersion = 0.05f;
        public float ShootSpeed = 2;
        public float RecoilSpeed = 1;

        public float ShootMinTime;
        public bool RecoilEnabled;
        public AudioClip shootSound;

        public Vector3 aimOffset = new Vector3(-0.085f, 0, 0);
        public Vector3 aimRotation = Vector3.zero;
        public float aimFOV = 31.0f;

        [HideInInspector]
        public GameObject Model;

        /// <summary>
        /// Null when no child is named LaunchZone. The LaunchZone property exposes it as found.
        /// </summary>
        private Transform launchZone;

        private Transform WeaponFlash;
        private float flashTime;
        private SoundPool shootSoundPool;

        private void Awake()
        {
            this.Model = BasicFunctions.GetTransformInChildsByName(this.transform, "Model").gameObject;
            this.launchZone = BasicFunctions.GetTransformInChildsByName(this.transform, "LaunchZone");

            this.WeaponFlash = BasicFunctions.GetTransformInChildsByName(this.transform, "WeaponFlash");

            // The launch-zone marker is only a position, so its mesh is hidden if it has one.
            if (this.launchZone && this.launchZone.GetComponent<Renderer>())
            {
                this.launchZone.GetComponent<Renderer>().enabled = false;
            }

            this.shootSoundPool = this.gameObject.AddComponent<SoundPool>();
            // Pool named after this object, holding the shot clip, with a size argument of 24.
            this.shootSoundPool.CreatePool(this.gameObject.name, this.shootSound, 24);
        }

        public void Reload()
        {
            this.ActualBullets = this.MaxBullets;
        }

        /// <summary>
        /// Adds one round and caps at MaxBullets. With 30 max, 29 becomes 30 and 30 stays 30.
        /// </summary>
        public void ReloadOne()
        {
            this.ActualBullets++;
            if (this.ActualBullets >= this.MaxBullets)
            {
                this.ActualBullets = this.MaxBullets;
            }
        }

        public bool GetWeNeedAmmo()
        {
            return (this.ActualBullets <= 0);
        }

        /// <summary>
        /// Removes one round and floors at 0. The zone argument is not read.
        /// </summary>
        public void DecreaseActualWeaponActualBullets(string zone)
        {
            this.ActualBullets--;
            if (this.ActualBullets <= 0)
            {
                this.ActualBullets = 0;
            }
        }

        public Transform LaunchZone
        {
            get { return launchZone; }
        }

        private void OnDisable()
        {
            if (this.WeaponFlash)
            {
                this.WeaponFlash.GetComponent<Renderer>().enabled = false;
            }
        }

        public void NewShoot()
        {
            this.flashTime = 0.2f;
            if (this.WeaponFlash)
            {
                // A random spin about the flash's local y axis varies its look on each shot.
                this.WeaponFlash.transform.Rotate(new Vector3(0, Random.Range(0, 360), 0), Space.Self);
                this.WeaponFlash.GetComponent<Renderer>().enabled = true;
            }
            shootSoundPool.Play(1.0f);
        }

        private void Update()
        {
            if (this.WeaponFlash)
            {
                // Visibility is read before the decrement, so the flash stays on for about 0.2
                // seconds after NewShoot.
                this.WeaponFlash.GetComponent<Renderer>().enabled = (this.flashTime > 0.0f);
            }
            this.flashTime -= Time.deltaTime;
        }
    }
}
