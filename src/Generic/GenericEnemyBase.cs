using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Base of every enemy: keeps the scene's enemy list and hands each hit to the subclass.
    /// </summary>
    public class GenericEnemyBase : MonoBehaviour
    {
        public static List<GenericEnemyBase> EnemyList = new List<GenericEnemyBase>();

        public float respawnTime = 10.0f;
        public float detectionDistance = 50.0f;
        public float damageWhenAttack = 10.0f;

        [HideInInspector]
        public GenericWeaponBase lastGenericWeaponBase;

        private void Awake()
        {
            EnemyList.Add(this);
            AwakeExtended();
        }

        private void OnDestroy()
        {
            EnemyList.Remove(this);
        }

        /// <summary>
        /// Records the weapon of the hit (null for mines and barrels), then lets the enemy take it.
        /// </summary>
        public void GetShooted(GenericWeaponBase weapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage, string zone)
        {
            lastGenericWeaponBase = weapon;
            GetShootedExtended(weapon, o, p, strikeSpeed, lifeDamage);
        }

        protected virtual void AwakeExtended()
        {
        }

        protected virtual void GetShootedExtended(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage)
        {
        }

        public virtual bool GetDead()
        {
            return false;
        }

        public virtual bool GetCanBeRespawned()
        {
            return false;
        }

        public virtual void Resurrect(Vector3 position)
        {
        }

        public virtual void Kill(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, bool forceEnemyExplosion)
        {
        }

        public virtual void SetGeneralTarget(bool hasGT, Vector3 target, float t)
        {
        }
    }
}
