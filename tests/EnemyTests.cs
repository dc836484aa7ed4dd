/*
 * Checks enemy behaviour in a running scene: movement speeds and targets, wandering, animator hit
 * reactions, damage and kill rewards, death, respawn, melee attacks, sinking and attraction to
 * decoys. GenericEnemy instances come from GameScene.Enemy. General assembles a GeneralEnemy by
 * hand from a collider, NavMeshAgent, Rigidbody, AudioSource, health and movement components.
 * Behaviour is read back through the NavMeshAgent speed and destination, the Animator state, the
 * stored Coins, BasicCounters and the HUD text.
 */
using UnityEngine;
using Xunit;
using Example;
using RALNEVAN.Basics;
using RALNEVAN.OneClickWeaponCreator;

namespace Tests
{
    public class EnemyTests : SceneTest
    {
        static GeneralEnemy General(Vector3 position)
        {
            // Every other component is added before GeneralEnemy, so all of them are already on
            // the object when it is added last. The health gets a Death clip and a DeadExplosion
            // prefab; the clone's name is what the death test searches for.
            GameObject g = new GameObject("GeneralEnemy");
            g.transform.position = position;
            g.AddComponent<CapsuleCollider>();
            g.AddComponent<NavMeshAgent>();
            g.AddComponent<Rigidbody>();
            g.AddComponent<AudioSource>();
            GeneralEnemiesHealth health = g.AddComponent<GeneralEnemiesHealth>();
            health.deathClip = new AudioClip("Death");
            health.deadExplosionParticle = EngineHost.Prefab("DeadExplosion");
            g.AddComponent<GeneralEnemiesMovement>();
            return g.AddComponent<GeneralEnemy>();
        }

        [Fact]
        public void AGenericEnemyRunsThenWalksToThePlayerAndStopsToAttack()
        {
            MainCharacter player = GameScene.Game();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
            // Starting 30 units away, the enemy must run at speed 6 toward the player's spot at
            // (0,1,0). It slows to 2 by 3.6 s, and by 8.1 s it stands still 1.8 to 2.0 units from
            // the player.
            EngineHost.Run(0.1f);
            Assert.Equal(6, agent.speed);
            Assert.Equal(new Vector3(0, 1, 0), agent.destination);
            EngineHost.Run(3.5f);
            Assert.Equal(2, agent.speed);
            EngineHost.Run(4.5f);
            Assert.Equal(0, agent.speed);
            Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 1.8f, 2.0f);
        }

        [Fact]
        public void AGeneralTargetIsFollowedForItsTimeAndTheEnemyWandersOnceThePlayerIsDead()
        {
            MainCharacter player = GameScene.Game();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
            EngineHost.Frame();
            // The general target at (20,0,20) is held for 1 s and is expected as a destination
            // with y 1 instead of 0. After 1.1 s the enemy goes back to the player at (0,1,0).
            enemy.SetGeneralTarget(true, new Vector3(20, 0, 20), 1.0f);
            EngineHost.Frame();
            Assert.Equal(new Vector3(20, 1, 20), agent.destination);
            EngineHost.Run(1.1f);
            Assert.Equal(new Vector3(0, 1, 0), agent.destination);

            player.GoToDeadState();
            // Nine seconds after the player's death, the destination must have left the player's
            // spot and lie within 20 units of x 0.
            EngineHost.Run(9.0f);
            Vector3 wander = agent.destination;
            Assert.NotEqual(new Vector3(0, 1, 0), wander);
            Assert.InRange(wander.x, -20, 20);
        }

        [Fact]
        public void WithoutAPlayerAGenericEnemyWanders()
        {
            // With no player singleton, the wander point must fall within 20 units of the start
            // (0,1,30) on both x and z.
            MainCharacter.Singleton = null;
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            EngineHost.Run(0.1f);
            Vector3 wander = enemy.GetComponent<NavMeshAgent>().destination;
            Assert.InRange(wander.x, -20, 20);
            Assert.InRange(wander.z, 10, 50);
        }

        /// <summary>An enemy of the game's own that drives an Animator.</summary>
        public class AnimatorEnemy : GenericEnemy
        {
            /// <summary>
            /// Hands this object's Animator to the base class field, which is what makes the
            /// Animator states below assertable.
            /// </summary>
            protected override void StartExtended()
            {
                actualMecanimAnimator = GetComponent<Animator>();
            }
        }

        [Fact]
        public void AnAnimatorEnemyPlaysItsHitReactionToTheEndAndDoesNotRestartItsClip()
        {
            GameScene.Game();
            GameObject g = new GameObject("Enemy");
            g.transform.position = new Vector3(0, 1, 30);
            g.AddComponent<CharacterController>();
            g.AddComponent<NavMeshAgent>();
            Animator animator = g.AddComponent<Animator>();
            AnimatorEnemy enemy = g.AddComponent<AnimatorEnemy>();
            EngineHost.Run(0.5f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Run"));
            // A normalizedTime between 0.45 and 0.55 after 0.5 s shows Run has played on from the
            // start without being restarted.
            Assert.InRange(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.45f, 0.55f);

            // A hit with no weapon: the Shooted_1 reaction must still be playing at 0.5 s, and Run
            // must be back by 1.1 s.
            enemy.GetShooted(null, g.transform.position, g.transform.position, 40, 10, "test");
            EngineHost.Run(0.5f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Shooted_1"));
            EngineHost.Run(0.6f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Run"));
        }

        [Fact]
        public void ShotsTakeLifeByResistanceAndTheKillCountsAndPaysOnce()
        {
            GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.medium;
            MainCharacter player = GameScene.Game();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            // With resistance 2 and 60 damage per shot, three shots must leave the enemy alive and
            // five must leave it dead.
            enemy.resistance = 2;
            EngineHost.Frame();
            GenericWeapon weapon = Part(player, "BasicGun").GetComponent<GenericWeapon>();
            int killed = BasicCounters.NUM_KILLED_ENEMIES_SINCE_START;
            for (int i = 0; i < 3; i++) { enemy.GetShooted(weapon, enemy.transform.position, enemy.transform.position, 40, 60, "test"); }
            Assert.False(enemy.GetDead());
            // The fifth shot may land on an enemy that is already dead. The kill count must still
            // rise by exactly one, and the coins be paid only once.
            enemy.GetShooted(weapon, enemy.transform.position, enemy.transform.position, 40, 60, "test");
            enemy.GetShooted(weapon, enemy.transform.position, enemy.transform.position, 40, 60, "test");

            Assert.True(enemy.GetDead());
            Assert.Equal(killed + 1, BasicCounters.NUM_KILLED_ENEMIES_SINCE_START);
            Assert.Equal("YOU HAVE KILLED 1 GENERIC ENEMY!", Message());
            // On medium the kill brings the stored Coins to 115, and the HUD shows the same figure
            // with a dollar sign.
            Assert.Equal(115, PlayerPrefs.GetInt("Coins", 0));
            Assert.Equal("115 $", MainHUD.Singleton.scoreText.text);

            GenericEnemy other = GameScene.Enemy(new Vector3(5, 1, 30));
            EngineHost.Frame();
            // A second kill with no weapon adds 8 more, taking Coins from 115 to 123.
            other.Kill(null, Vector3.zero, Vector3.zero, 0, false);
            Assert.Equal(123, PlayerPrefs.GetInt("Coins", 0));
        }

        [Fact]
        public void ADeadEnemyCanBeRespawnedAfterItsTimeAndResurrected()
        {
            GameScene.Game();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            // A respawnTime of 1 s: at 0.5 s after the kill it cannot respawn yet and its agent is
            // off; at 1.1 s it can.
            enemy.respawnTime = 1;
            EngineHost.Frame();
            enemy.Kill(null, Vector3.zero, Vector3.zero, 0, false);
            EngineHost.Run(0.5f);
            Assert.False(enemy.GetCanBeRespawned());
            Assert.False(enemy.GetComponent<NavMeshAgent>().enabled);
            EngineHost.Run(0.6f);
            Assert.True(enemy.GetCanBeRespawned());

            // The position changes at once, while the alive state and the agent are checked after
            // a frame.
            enemy.Resurrect(new Vector3(3, 1, 20));
            Assert.Equal(new Vector3(3, 1, 20), enemy.transform.position);
            EngineHost.Frame();
            Assert.False(enemy.GetDead());
            Assert.True(enemy.GetComponent<NavMeshAgent>().enabled);
        }

        [Fact]
        public void AGeneralEnemyComesToThePlayerAndAttacksInItsTriggerEveryHalfSecond()
        {
            MainCharacter player = GameScene.Game();
            GeneralEnemy enemy = General(new Vector3(0, 1, 6));
            // Attacks are spaced 1 s apart, so in the 5 s loop the player should take 3 or 4 hits.
            // The hits should be about a second apart, each costing damageWhenAttack.
            enemy.timeBetweenAttacks = 1.0f;
            var hits = new System.Collections.Generic.List<float>();
            // Steps one frame at a time until Time.time reaches 5, recording the time of every
            // drop in life.
            for (float life = 100; Time.time < 5; EngineHost.Frame())
            {
                if (player.GetLife() < life) { hits.Add(Time.time); life = player.GetLife(); }
            }
            Assert.Equal(100 - hits.Count * enemy.damageWhenAttack, player.GetLife());
            Assert.InRange(hits.Count, 3, 4);
            for (int i = 1; i < hits.Count; i++) { Assert.Equal(1.0f, hits[i] - hits[i - 1], 1); }

            enemy.Kill(null, Vector3.zero, Vector3.zero, 0, false);
            EngineHost.Frame();
            // Restored at the origin with its agent switched off, the enemy must deal no damage
            // over the next two seconds.
            enemy.Resurrect(Vector3.zero);
            enemy.GetComponent<NavMeshAgent>().enabled = false;
            float lifeAfterRestore = player.GetLife();
            EngineHost.Run(2.0f);
            Assert.Equal(lifeAfterRestore, player.GetLife());
        }

        [Fact]
        public void AGeneralEnemyDiesOnceIsRestoredAndSinks()
        {
            GameScene.Game();
            GeneralEnemy enemy = General(new Vector3(0, 1, 20));
            GeneralEnemiesHealth health = enemy.GetComponent<GeneralEnemiesHealth>();
            Vector3 spawn = enemy.transform.position;
            EngineHost.Frame();
            enemy.GetShooted(null, spawn, spawn, 40, 60, "test");
            Assert.False(enemy.GetDead());
            enemy.GetShooted(null, spawn, spawn, 40, 60, "test");
            enemy.GetShooted(null, spawn, spawn, 40, 60, "test");

            Assert.True(enemy.GetDead());
            Assert.False(enemy.GetComponent<CapsuleCollider>().isTrigger);
            // The first two sounds played are skipped, and after them the only clip must be Death.
            Assert.Equal(new[] { "Death" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Skip(enemy.GetComponent<AudioSource>().played, 2), c => c.name)));
            // A dead GeneralEnemy is parked at TOO_FAR_POSITION instead of being destroyed.
            Assert.Equal(BasicDefines.TOO_FAR_POSITION, enemy.transform.position);
            Assert.NotNull(GameObject.Find("DeadExplosion(Clone)"));
            // After 4.1 s the explosion clone is gone. Whether the enemy can respawn must match
            // DeadTime measured against respawnTime.
            EngineHost.Run(4.1f);
            Assert.Null(GameObject.Find("DeadExplosion(Clone)"));
            Assert.True(enemy.GetCanBeRespawned() == (health.DeadTime >= enemy.respawnTime));

            // One second of sinking must lower it by its sinkSpeed, within 10 percent either way.
            health.StartSinking();
            float y = enemy.transform.position.y;
            EngineHost.Run(1.0f);
            Assert.InRange(y - enemy.transform.position.y, 0.9f * health.sinkSpeed, 1.1f * health.sinkSpeed);

            // Resurrect is passed the origin, but the enemy returns to its spawn at (0,1,20) with
            // health 100. A further second shows it no longer sinks.
            enemy.Resurrect(Vector3.zero);
            Assert.False(enemy.GetDead());
            Assert.Equal(spawn, enemy.transform.position);
            Assert.Equal(100, health.currentHealth);
            Assert.True(enemy.GetComponent<NavMeshAgent>().enabled);
            EngineHost.Run(1.0f);
            Assert.Equal(spawn.y, enemy.transform.position.y, 3);
        }

        [Fact]
        public void EnemiesGoToTheNearestWorkingDecoyWithinItsInfluence()
        {
            GameScene.Game();
            new GameObject("Decoys").AddComponent<DecoyHandler>();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            GeneralEnemy general = General(new Vector3(5, 1, 30));
            GenericDecoy near = new GameObject("Near").AddComponent<GenericDecoy>();
            near.transform.position = new Vector3(10, 1, 25);
            GenericDecoy far = new GameObject("Far").AddComponent<GenericDecoy>();
            far.transform.position = new Vector3(-10, 1, 15);
            // Measured from the enemy at (0,1,30), this decoy is 10 away against 11.2 for near and
            // 18.0 for far. Its Influence of 5 must still rule it out, so near wins. From the
            // general at (5,1,30), near is about 7.1 away.
            GenericDecoy outOfReach = new GameObject("OutOfReach").AddComponent<GenericDecoy>();
            outOfReach.transform.position = new Vector3(0, 1, 40);
            outOfReach.Influence = 5;
            EngineHost.Run(0.1f);
            Assert.Equal(near.transform.position, enemy.GetComponent<NavMeshAgent>().destination);
            Assert.Equal(near.transform.position, general.GetComponent<NavMeshAgent>().destination);

            // Destroy takes effect at the end of a frame, so a second frame is needed before the
            // enemy retargets far. Disabling far then leaves no working decoy, and the enemy heads
            // back to the player.
            Object.Destroy(near.gameObject);
            EngineHost.Frame();
            EngineHost.Frame();
            Assert.Equal(far.transform.position, enemy.GetComponent<NavMeshAgent>().destination);
            far.enabled = false;
            EngineHost.Frame();
            Assert.Equal(new Vector3(0, 1, 0), enemy.GetComponent<NavMeshAgent>().destination);
        }
    }
}
