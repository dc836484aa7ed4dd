/*
 * Tracks an enemy's integer health and switches it between alive and dead physics states. Awake
 * caches components, deactivates the object when the collider, agent or rigidbody is missing, and
 * records the spawn position. TakeDamage subtracts hits until health reaches zero. Death then
 * plays its effects, makes the rigidbody non-kinematic and may move the enemy to
 * BasicDefines.TOO_FAR_POSITION. Restore returns the enemy to the recorded position with full
 * health and brings back the alive settings.
 */
using UnityEngine;
using RALNEVAN.Basics;


namespace RALNEVAN.OneClickWeaponCreator
{
    public class GeneralEnemiesHealth : MonoBehaviour 
    {
        public int startingHealth = 100;                   
        public int currentHealth;      
        public float sinkSpeed = 2.5f;                
        public int scoreValue = 10;                  
        public AudioClip deathClip;
        public GameObject deadExplosionParticle;
        public bool showOptionalWarnings = false;
        public bool disableCapsuleColliders = true;
        public bool dissapearOnDead = true;
        
        Animator actualAnimator;                        
        AudioSource enemyAudioSource;                   
        /// <summary>
        /// Whatever clip the AudioSource starts with is treated as the hurt sound.
        /// </summary>
        AudioClip hurtClip;
        CapsuleCollider capsuleCollider;                 
        NavMeshAgent actualAgent;
        Rigidbody actualRigidBody;
        /// <summary>
        /// Death resets this to zero and Update adds to it in every state; GeneralEnemy pairs it
        /// with IsDead for respawn timing.
        /// </summary>
        float deadTime = 0.0f;
        bool isDead;                                               
        bool isSinking;   
        Vector3 restorePosition = Vector3.zero;
        
        void Awake()
        {
            actualAnimator = GetComponent<Animator>();
            enemyAudioSource = GetComponent<AudioSource>();
            capsuleCollider = GetComponent<CapsuleCollider>();
            actualAgent = GetComponent<NavMeshAgent>();
            actualRigidBody = GetComponent<Rigidbody>();
            if (enemyAudioSource) { hurtClip = enemyAudioSource.clip; }

            // Missing required components deactivate the object here, and the rest is skipped.
            CheckBasicObjects();
            if (!gameObject.activeSelf) { return; }
            currentHealth = startingHealth;
            // Restore teleports back here, so the position at Awake time is the respawn spot.
            restorePosition = transform.position;

            // With disableCapsuleColliders set, the living enemy's capsule is a trigger so it does
            // not block physically; Death makes it solid again.
            if (disableCapsuleColliders)
            {
                capsuleCollider.isTrigger = true;
            }

            actualRigidBody.isKinematic = true;
        }
        
        public void Restore()
        {
            transform.position = restorePosition;
            currentHealth = startingHealth;
            Alive();
        }

        public bool IsDead
        { get { return isDead; } }
        public float DeadTime
        { get { return deadTime; } }

        void CheckBasicObjects()
        {
            if (!actualAnimator && showOptionalWarnings) { Debug.Log("WARNING: there is no actualAnimator component for this enemy"); }
            if (!enemyAudioSource && showOptionalWarnings) { Debug.Log("WARNING: there is no enemyAudioSource component for this enemy"); }
            if (!deadExplosionParticle && showOptionalWarnings) { Debug.Log("WARNING: there is no deadExplosionParticle for this enemy"); }

            if (!capsuleCollider) { Debug.Log("WARNING: you need a capsuleCollider component for this enemy"); gameObject.SetActive(false); }
            if (!actualAgent) { Debug.Log("WARNING: you need a actualAgent component for this enemy"); gameObject.SetActive(false); }
            if (!actualRigidBody) { Debug.Log("WARNING: you need a actualRigidBody component for this enemy"); gameObject.SetActive(false); }
        }
        
        void Update()
        {
            if (isSinking)
            {
                // Moves along the object's local down axis at sinkSpeed units per second, 2.5 by
                // default, until Alive clears isSinking.
                transform.Translate(-Vector3.up * sinkSpeed * Time.deltaTime);
            }

            deadTime += Time.deltaTime;
        }

        public void TakeDamage(int amount, Vector3 hitPoint, string zone)
        {
            // Hits on a dead enemy are ignored, so Death runs once per life.
            if (isDead) { return; }

            if (enemyAudioSource)
            {
                enemyAudioSource.Play();
            }

            // Damage is not clamped: 100 health taking 130 ends at -30, and Death fires once at or
            // below zero.
            currentHealth -= amount;

            if (currentHealth <= 0)
            {
                Death();
            }
        }

        private void Alive()
        {
            isDead = false;
            isSinking = false;
            // Re-enables the agent that GeneralEnemiesMovement turns off once health reaches zero.
            actualAgent.enabled = true;
            // Death put the death clip on the source; hits play the hurt clip again.
            if (enemyAudioSource) { enemyAudioSource.clip = hurtClip; }


            if(disableCapsuleColliders)
            {
                capsuleCollider.isTrigger = true;
            }

            actualRigidBody.isKinematic = true;
        }

        void Death()
        {
            isDead = true;
            deadTime = 0.0f;

            if(disableCapsuleColliders)
            {
                capsuleCollider.isTrigger = false;
            }

            if (actualAnimator) { actualAnimator.SetTrigger("Dead"); }

            if (enemyAudioSource)
            {
                enemyAudioSource.clip = deathClip;
                enemyAudioSource.Play();
            }

            if (deadExplosionParticle)
            {
                GameObject explosion = (GameObject)Instantiate(deadExplosionParticle, transform.position, Quaternion.identity);
                // The explosion spawns at the death spot before the teleport below, and is removed
                // after 4 seconds.
                Destroy(explosion, 4);
            }

            if (dissapearOnDead)
            {
                // Moved away rather than deactivated, so Update and the dead timer keep running.
                transform.position = BasicDefines.TOO_FAR_POSITION;
            }

            actualRigidBody.isKinematic = false;
        }

        public void StartSinking()
        {
            isSinking = true;
        }
    }
}
