/*
 * Adapts GenericEnemyBase to GeneralEnemiesHealth: shots, bullet triggers and Kill all become
 * TakeDamage calls. Respawn checks read the health component's dead flag and timer. A trigger
 * volume tracks whether the main character is inside, and while it is, Update attacks once every
 * timeBetweenAttacks seconds for damageWhenAttack damage. Resurrect ignores its position argument
 * and lets Restore return the enemy to its Awake position.
 */
using System;
using UnityEngine;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
   
    
    public class GeneralEnemy : GenericEnemyBase
    {
        public bool showOptionalWarnings = false;

        GeneralEnemiesHealth enemyHealth;
        Animator actualAnimator;                        

        bool playerInRange;                             
        public float timeBetweenAttacks = 0.5f;         
        /// <summary>
        /// Accumulates every frame, even out of range, so the first hit after entering range comes
        /// as soon as the timer passes timeBetweenAttacks.
        /// </summary>
        float timer;


        protected override void AwakeExtended()
        {
            enemyHealth = GetComponent<GeneralEnemiesHealth>();
            actualAnimator = GetComponent<Animator>();

            CheckBasicObjects();
        }

        protected override void GetShootedExtended(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage)
        {
            // Float damage is truncated, so 12.9 deals 12; the hit point passed is o.
            enemyHealth.TakeDamage((int)lifeDamage, o, "GeneralEnemy -> GetShootedExtended");
        }

        public override void Resurrect(Vector3 position)
        {
            playerInRange = false;
            enemyHealth.Restore();
        }

        public override bool GetCanBeRespawned()
        {            
            // Respawnable only once DeadTime, which is reset at death, reaches respawnTime.
            return enemyHealth.IsDead && enemyHealth.DeadTime >= respawnTime;
        }

        public override bool GetDead()
        {
            return enemyHealth.IsDead;
        }

        void CheckBasicObjects()
        {
            if (!enemyHealth) { Debug.Log("WARNING: you need a enemyHealth component for this enemy"); gameObject.SetActive(false); }
            if (!actualAnimator && showOptionalWarnings) { Debug.Log("WARNING: there is no actualAnimator component for this enemy"); }
        }

        void OnTriggerEnter(Collider col)
        {
            if (!MainCharacter.Singleton) { return; }

            // Either the character's GameObject itself or its CharacterRigidBodyCollider counts as
            // the player entering.
            if (col.gameObject.Equals(MainCharacter.Singleton.gameObject) || (MainCharacter.Singleton.CharacterRigidBodyCollider && col.Equals(MainCharacter.Singleton.CharacterRigidBodyCollider))) { playerInRange = true; }

            GenericPhyBullet aux_bullet = col.gameObject.GetComponent<GenericPhyBullet>();
            if (aux_bullet && aux_bullet.LinkedWeapon)
            {
                // Records the hitting weapon in the inherited lastGenericWeaponBase before
                // applying its Damage.
                lastGenericWeaponBase = aux_bullet.LinkedWeapon;
                enemyHealth.TakeDamage((int)aux_bullet.LinkedWeapon.Damage, aux_bullet.transform.position, "GeneralEnemy -> OnTriggerEnter");
            }
        }

        public override void Kill(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, bool forceEnemyExplosion)
        {
            // Deals all the health that is left.
            enemyHealth.TakeDamage(enemyHealth.currentHealth, o, "GeneralEnemy -> Kill");
        }

        void OnTriggerExit(Collider col)
        {
            if (!MainCharacter.Singleton) { return; }
            if (col.gameObject.Equals(MainCharacter.Singleton.gameObject) || (MainCharacter.Singleton.CharacterRigidBodyCollider && col.Equals(MainCharacter.Singleton.CharacterRigidBodyCollider))) { playerInRange = false; }
        }

        void Update()
        {
            if (!MainCharacter.Singleton) { return; }

            timer += Time.deltaTime;

            if (timer >= timeBetweenAttacks && playerInRange)
            { Attack(); }

            // Fires the trigger on every frame while the character's life is at or below zero.
            if (MainCharacter.Singleton.GetLife() <= 0.0f && actualAnimator) { actualAnimator.SetTrigger("PlayerDead"); }
        }

        void Attack()
        {
            if (!MainCharacter.Singleton) { return; }

            // The timer resets even when no damage is dealt, so it keeps cycling while the enemy
            // or the player is dead.
            timer = 0;
            if (MainCharacter.Singleton.GetLife() > 0.0f && enemyHealth.currentHealth > 0)
            { MainCharacter.Singleton.ReceiveAttack(damageWhenAttack); }
        }
    }
}
