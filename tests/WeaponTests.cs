/*
 * Checks weapon behaviour in a scene from GameScene.Game: the loadout and pools built from saved
 * slots, firing with its flash, light, sound and ammo count, and bullet impacts on walls and
 * enemies. It also covers grenades, bazooka missiles, switching, aiming, bullet time and the
 * spotlight. Only, Wall, Handlers and FireOnce set up a single weapon, a target wall, the impact
 * handlers and one shot. Tests then drive Input buttons and keys and step EngineHost by frames or
 * seconds before reading player state, scene containers and the HUD message.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Example;
using RALNEVAN.Basics;
using RALNEVAN.OneClickWeaponCreator;

namespace Tests
{
    public class WeaponTests : SceneTest
    {
        /// <summary>
        /// Wraps one weapon from GameScene.Weapon in a list so that GameScene.Game loads just that
        /// weapon; damage defaults to 40 and the magazine to 30.
        /// </summary>
        static List<GenericWeapon> Only(string name, GenericWeapon.WeaponType type, float damage = 40, int maxBullets = 30)
        {
            return new List<GenericWeapon> { GameScene.Weapon(name, type, damage, maxBullets) };
        }

        [Fact]
        public void LoadBuildsTheSavedLoadoutPlusTheLastWeaponAndThePools()
        {
            // Two saved slots, 0 and 4, are expected to give the Bazooka and MachineGun containers
            // one weapon each, plus BasicGun under its own base, and no Rifle.
            PlayerPrefs.SetInt("SelectedWeapon0", 3);
            PlayerPrefs.SetInt("SelectedWeapon4", 1);
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();

            Assert.Equal(new[] { "Bazooka" }, Part(player, "BazookaType_Container").Cast<Transform>().Select(t => t.name));
            Assert.Equal(new[] { "MachineGun" }, Part(player, "MachineGunType_Container").Cast<Transform>().Select(t => t.name));
            Assert.NotNull(Part(Part(player, "WeaponBase_BasicGun"), "BasicGun"));
            Assert.Null(Part(player, "Rifle"));
            // The pools exist right after loading: 40 bullets, 9 grenades and
            // GenericMisil.MAX_MISIL_NUMBER missiles, each a child of its named container.
            Assert.Equal(40, Children("_PHY_BULLETS").Length);
            Assert.Equal(9, Children("_PHY_GRENADES").Length);
            Assert.Equal(GenericMisil.MAX_MISIL_NUMBER, Children("_MISILS").Length);
            Assert.Equal(5, player.GetActualWeaponMaxBullets());
        }

        [Fact]
        public void HoldingActionFiresPooledBulletsWithFlashLightAndSound()
        {
            MainCharacter player = GameScene.Game(Only("Rifle", GenericWeapon.WeaponType.rifle));
            EngineHost.Frame();
            // Action stays held for 10 frames, and the shot count, taken from the 30-round
            // magazine, may be anywhere from 2 to 10. Light and flash are ORed across frames, so a
            // flash on any one frame counts.
            Input.SetButton("Action", true);
            bool lit = false, flashed = false;
            for (int i = 0; i < 10; i++)
            {
                EngineHost.Frame();
                lit |= Part(player, "WeapongLight").GetComponent<Light>().enabled;
                flashed |= Part(player, "WeaponFlash").GetComponent<Renderer>().enabled;
            }

            int fired = 30 - player.GetActualWeaponActualBullets();
            Assert.InRange(fired, 2, 10);
            // Exactly one clip entry named RifleShot is expected on the weapon's sound pool, and a
            // bullet found ahead of LaunchZone in z shows it left forward.
            Assert.Equal("RifleShot", Part(player, "Rifle(Clone)_SoundPool").GetComponent<AudioSource>().played.Single().name);
            Assert.True(lit && flashed);
            GameObject bullet = GameObject.Find("GenericBullet");
            Assert.NotNull(bullet);
            Assert.True(bullet.transform.position.z > Part(player, "LaunchZone").position.z);
        }

        [Fact]
        public void AnEmptyGunSaysSoAndSwitchesToAGunWithAmmo()
        {
            PlayerPrefs.SetInt("SelectedWeapon0", 0);
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // Emptying weapon 0 and firing must show the ammo message and move the selection to
            // weapon 1, which still has ammo.
            player.SetSelectedWeapon(0, 0);
            Input.SetButton("Action", true);
            EngineHost.Frame();

            Assert.Equal("YOU NEED AMMO!", Message());
            Assert.Equal(1, player.GetSelectedWeapon());
        }

        [Fact]
        public void WithNoAmmoAnywhereTheSelectionStays()
        {
            PlayerPrefs.SetInt("SelectedWeapon0", 0);
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // With both weapons emptied, firing only shows the message, and weapon 0 stays
            // selected.
            player.SetSelectedWeapon(1, 0);
            player.SetSelectedWeapon(0, 0);
            Input.SetButton("Action", true);
            EngineHost.Frame();

            Assert.Equal(0, player.GetSelectedWeapon());
            Assert.Equal("YOU NEED AMMO!", Message());
        }

        /// <summary>
        /// A wall 10 wide and 3 high, centred at height 1.5 and depth z, with its thickness along
        /// z, so bullets travelling forward in z meet it.
        /// </summary>
        static GameObject Wall(float z, float thickness)
        {
            GameObject wall = new GameObject("Wall");
            wall.transform.position = new Vector3(0, 1.5f, z);
            wall.AddComponent<BoxCollider>().size = new Vector3(10, 3, thickness);
            return wall;
        }

        /// <summary>
        /// Particle and decal handlers with named prefabs, so each impact can be identified by its
        /// clone name under _PARTICLES and _DECALS.
        /// </summary>
        static void Handlers()
        {
            ParticleHandler particles = new GameObject("Particles").AddComponent<ParticleHandler>();
            particles.sparkParticle = EngineHost.Prefab("Spark");
            particles.bloodParticle = EngineHost.Prefab("Blood");
            particles.woodParticle = EngineHost.Prefab("Wood");
            new GameObject("Decals").AddComponent<DecalHandler>().decal = EngineHost.Prefab("Decal");
        }

        /// <summary>
        /// One frame of Action, then 0.5 s released, which gives a single shot time to travel and
        /// land before the checks.
        /// </summary>
        static void FireOnce()
        {
            Input.SetButton("Action", true);
            EngineHost.Frame();
            Input.SetButton("Action", false);
            EngineHost.Run(0.5f);
        }

        [Fact]
        public void ABulletSweepMeetsAThinWallAndLeavesASparkAndADecal()
        {
            GameScene.Game(Only("Rifle", GenericWeapon.WeaponType.rifle));
            Handlers();
            // A 0.1-thick wall at z 6 is expected to get a spark and exactly one decal, placed on
            // the near side below z 6.
            Wall(6, 0.1f);
            EngineHost.Frame();
            FireOnce();

            Assert.Contains("Spark(Clone)", Children("_PARTICLES"));
            Assert.Single(Children("_DECALS"));
            Assert.True(GameObject.Find("_DECALS").transform.Cast<Transform>().Single().position.z < 6);
        }

        [Fact]
        public void ASurfaceWithADecalAndParticleTypeGetsItsOwnParticleOnly()
        {
            GameScene.Game(Only("Rifle", GenericWeapon.WeaponType.rifle));
            Handlers();
            // Marking the wall as wood swaps the spark for the wood particle and leaves no decal
            // at all.
            Wall(6, 0.1f).AddComponent<DecalAndParticleType>().particleType = DecalAndParticleType.ParticleType.wood;
            EngineHost.Frame();
            FireOnce();

            Assert.Equal(new[] { "Wood(Clone)" }, Children("_PARTICLES"));
            Assert.Empty(Children("_DECALS"));
        }

        [Fact]
        public void ABulletTakesLifeFromTheEnemyItMeets()
        {
            // With damage 60, one hit draws blood and records the weapon on the enemy but leaves
            // it alive; a second hit kills it.
            GameScene.Game(Only("Rifle", GenericWeapon.WeaponType.rifle, 60));
            Handlers();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 30));
            enemy.staticEnemy = true;
            EngineHost.Frame();
            FireOnce();

            Assert.NotNull(enemy.lastGenericWeaponBase);
            Assert.Contains("Blood(Clone)", Children("_PARTICLES"));
            Assert.False(enemy.GetDead());
            FireOnce();
            Assert.True(enemy.GetDead());
        }

        [Fact]
        public void AGrenadeExplodesOnContactHurtingEnemiesWithinSixAndSettingOffExplosionables()
        {
            MainCharacter player = GameScene.Game(Only("GrenadeLauncher", GenericWeapon.WeaponType.grenadeLauncher, 100, 6));
            // The target takes the grenade. Near is 4 units from it and far 7, so only near falls
            // within six; the mine 8 units off is still expected to stop working, and the player
            // ends with 100 life.
            GenericEnemy target = GameScene.Enemy(new Vector3(0, 1, 12));
            GenericEnemy near = GameScene.Enemy(new Vector3(4, 1, 12));
            GenericEnemy far = GameScene.Enemy(new Vector3(7, 1, 12));
            foreach (GenericEnemy e in new[] { target, near, far }) { e.staticEnemy = true; }
            Mine mine = new GameObject("Mine").AddComponent<Mine>();
            mine.transform.position = new Vector3(-8, 0, 12);
            // After 2.1 s, Action is held until the magazine drops below 6 or 50 frames pass, so
            // exactly one grenade leaves.
            EngineHost.Run(2.1f);
            Input.SetButton("Action", true);
            for (int i = 0; i < 50 && player.GetActualWeaponActualBullets() == 6; i++) { EngineHost.Frame(); }
            Input.SetButton("Action", false);
            EngineHost.Run(0.5f);

            Assert.Equal(5, player.GetActualWeaponActualBullets());
            Assert.True(target.GetDead() && near.GetDead());
            Assert.False(far.GetDead());
            Assert.False(mine.GetIsWorking());
            Assert.Equal(100, player.GetLife());
        }

        [Fact]
        public void TheBazookaLaunchesItsMissileAfterThirtyFiveHundredthsOfTheShootClip()
        {
            MainCharacter player = GameScene.Game(Only("Bazooka", GenericWeapon.WeaponType.bazooka, 100, 5));
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 15));
            enemy.staticEnemy = true;
            EngineHost.Frame();
            Input.SetButton("Action", true);
            // The count is still 5 at 0.3 s and 4 by 0.4 s, so the missile launches between the
            // two rather than on the press.
            EngineHost.Run(0.3f);
            Assert.Equal(5, player.GetActualWeaponActualBullets());
            EngineHost.Run(0.1f);
            Input.SetButton("Action", false);
            Assert.Equal(4, player.GetActualWeaponActualBullets());
            // Another 0.6 s lets the missile reach the enemy 15 units ahead.
            EngineHost.Run(0.6f);

            Assert.True(enemy.GetDead());
        }

        [Fact]
        public void ChangeWeaponSelectsTheNextAndWrapsRound()
        {
            PlayerPrefs.SetInt("SelectedWeapon0", 0);
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // From weapon 0, one press selects 1 with its HUD message, and a second press wraps
            // back to 0.
            Press("ChangeWeapon");
            Assert.Equal(1, player.GetSelectedWeapon());
            Assert.Equal("BASICGUN SELECTED!", Message());
            Press("ChangeWeapon");
            Assert.Equal(0, player.GetSelectedWeapon());
        }

        [Fact]
        public void AimMovesTheFieldOfViewToTheWeaponsAndBackAtMostOncePerHalfSecond()
        {
            MainCharacter player = GameScene.Game(Only("Rifle", GenericWeapon.WeaponType.rifle));
            Camera camera = Part(player, "FirstPersonCamera").GetComponent<Camera>();
            EngineHost.Frame();
            Assert.Equal(player.defaultFov, camera.fieldOfView);

            // The first press zooms to 31 within 0.2 s. A press right after is ignored, and only
            // after 0.5 s more does a press restore defaultFov.
            Press("Aim");
            EngineHost.Run(0.2f);
            Assert.True(player.AimEnabled);
            Assert.Equal(31.0f, camera.fieldOfView);
            Press("Aim");
            Assert.True(player.AimEnabled);
            EngineHost.Run(0.5f);
            Press("Aim");
            EngineHost.Run(0.2f);
            Assert.False(player.AimEnabled);
            Assert.Equal(player.defaultFov, camera.fieldOfView);
        }

        [Fact]
        public void BulletTimeHalvesTimeWhilePowerLastsAndPowerRefillsAfterNineSeconds()
        {
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // Q held for one frame turns bullet time on at half speed; it is still on after 3.5 s
            // and off after 4.5 s, with timeScale back to 1.
            Input.SetKey(KeyCode.Q, true);
            EngineHost.Frame();
            Input.SetKey(KeyCode.Q, false);
            Assert.Equal(0.5f, Time.timeScale);
            EngineHost.Run(3.5f);
            Assert.True(player.GetBulletTimeEnabled());
            EngineHost.Run(1.0f);
            Assert.False(player.GetBulletTimeEnabled());
            Assert.Equal(1.0f, Time.timeScale);

            // Power is read once drained; it stays flat for 8 s and has risen by 9.5 s, so the
            // refill starts between those two times.
            float empty = player.GetBulletTimePower();
            EngineHost.Run(8.0f);
            Assert.Equal(empty, player.GetBulletTimePower());
            EngineHost.Run(1.5f);
            Assert.True(player.GetBulletTimePower() > empty);
        }

        [Fact]
        public void TheSpotlightStartsOnAtNightAndEToggles()
        {
            MainCharacter player = GameScene.Game();
            // Night is set and the light switched off before the first frame, which is expected to
            // turn it on; the E key and the SpotLight button then each toggle it.
            GenericSceneConfiguration.Singleton.NightScene = true;
            Light spotlight = Part(player, "Spotlight").GetComponent<Light>();
            spotlight.enabled = false;
            EngineHost.Frame();
            Assert.True(spotlight.enabled);

            Input.SetKey(KeyCode.E, true);
            EngineHost.Frame();
            Assert.False(spotlight.enabled);
            Press("SpotLight");
            Assert.True(spotlight.enabled);
        }
    }
}
