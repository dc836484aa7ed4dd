using UnityEngine;
using RALNEVAN.Generic;
using RALNEVAN.OneClickWeaponCreator;

namespace RALNEVAN.Basics
{
    /// <summary>
    /// Helpers shared by every script: hierarchy look-ups, sound, messages and difficulty.
    /// </summary>
    public static class BasicFunctions
    {
        /// <summary>
        /// The first of t and all its descendants, inactive ones included, with that name; null if
        /// none.
        /// </summary>
        public static Transform GetTransformInChildsByName(Transform t, string name)
        {
            if (t.name == name)
            {
                return t;
            }
            foreach (Transform child in t)
            {
                Transform found = GetTransformInChildsByName(child, name);
                if (found)
                {
                    return found;
                }
            }
            return null;
        }

        public static void IgnoreCollisions(Collider a, Collider b)
        {
            Physics.IgnoreCollision(a, b);
        }

        public static GameObject CreateContainerIfNotExists(string name)
        {
            GameObject container = GameObject.Find(name);
            if (!container)
            {
                container = new GameObject(name);
            }
            return container;
        }

        public static void PlaySound(AudioSource source, AudioClip clip, float volume)
        {
            if (source && clip)
            {
                source.clip = clip;
                source.volume = volume;
                source.Play();
            }
        }

        /// <summary>
        /// True for the main character's body collider, the child that MainCharacter finds as
        /// "CharacterRigidBody".
        /// </summary>
        public static bool GetIsMainCharacter(string colliderName)
        {
            return colliderName == "CharacterRigidBody";
        }

        public static GenericEnemyBase GetParentGenericEnemyBase(Transform t)
        {
            for (Transform actualT = t; actualT != null; actualT = actualT.parent)
            {
                GenericEnemyBase enemy = actualT.GetComponent<GenericEnemyBase>();
                if (enemy)
                {
                    return enemy;
                }
            }
            return null;
        }

        public static float GetAspectRatio()
        {
            return (float)Screen.width / Screen.height;
        }

        public static void ShowBasicMessage(string message, float seconds)
        {
            if (MainHUD.Singleton)
            {
                MainHUD.Singleton.ShowBasicMessage(message, seconds);
            }
        }

        /// <summary>
        /// Makes the rigidbodies of t and everything below it kinematic, so the bones of a model do
        /// not push the character.
        /// </summary>
        public static void DesactivateChildsRigidBody(Transform t)
        {
            Rigidbody body = t.GetComponent<Rigidbody>();
            if (body)
            {
                body.isKinematic = true;
            }
            foreach (Transform child in t)
            {
                DesactivateChildsRigidBody(child);
            }
        }

        /// <summary>
        /// Easy 1, medium 1.5, hard 2.
        /// </summary>
        public static float GetDifficultyMultiplier()
        {
            switch (GenericSceneConfiguration.DIFFICULTY_MODE)
            {
                case GenericSceneConfiguration.Difficulty.medium:
                    return 1.5f;
                case GenericSceneConfiguration.Difficulty.hard:
                    return 2.0f;
                default:
                    return 1.0f;
            }
        }
    }
}
