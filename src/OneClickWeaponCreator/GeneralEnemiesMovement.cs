/*
 * Each frame, steers the enemy's NavMeshAgent toward the nearest decoy, or toward the main
 * character when no decoy is reported. The agent is switched off when there is no main character,
 * when this enemy's health reaches zero, or when the character's life does. Nothing here turns it
 * back on; GeneralEnemiesHealth.Alive re-enables it on restore.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class GeneralEnemiesMovement : MonoBehaviour 
    {
        NavMeshAgent actualAgent;
        GeneralEnemiesHealth enemyHealth;


        void Awake () 
        {
            actualAgent = GetComponent<NavMeshAgent>();
            enemyHealth = GetComponent<GeneralEnemiesHealth>();

            CheckBasicObjects();
        }

        void CheckBasicObjects()
        {
            if (!actualAgent) { Debug.Log("WARNING: you need a NavMeshAgent component for this enemy"); gameObject.SetActive(false); }
            if (!enemyHealth) { Debug.Log("WARNING: you need a EnemyHealth component for this enemy"); gameObject.SetActive(false); }
        }

        void Update()
        {
            if (!MainCharacter.Singleton) { actualAgent.enabled = false; return; }
            if (enemyHealth.currentHealth > 0 && MainCharacter.Singleton.GetLife() > 0.0f)
            {
                if (actualAgent.enabled)
                {
                    // TOO_FAR_POSITION is the "no decoy" value, and it stays that way when there
                    // is no DecoyHandler.
                    Vector3 nearDecoyPosition = BasicDefines.TOO_FAR_POSITION;

                    if (DecoyHandler.Singleton)
                    { nearDecoyPosition = DecoyHandler.Singleton.GetNearDecoyPosition(transform.position); }

                    if (nearDecoyPosition != BasicDefines.TOO_FAR_POSITION)
                    {
                        actualAgent.SetDestination(nearDecoyPosition);
                    }
                    else
                        actualAgent.SetDestination(MainCharacter.Singleton.transform.position);

                }
            }
            else
            {
                actualAgent.enabled = false;
            }
        }
    }
}
