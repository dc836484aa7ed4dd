/*
 * Exercises the reinforcement boxes in a running scene. Ammunition, medicament and per-weapon
 * recharger boxes are placed with GameScene.Box. The engine is then stepped through EngineHost,
 * and each test checks bullet counts, life, where the box is parked and how it scales back in.
 * FullLoadout writes five weapon selections to PlayerPrefs before the scene is built. Weapon looks
 * a weapon up by child name on the player through the SceneTest Part helper.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Example;
using RALNEVAN.OneClickWeaponCreator;

namespace Tests
{
    public class BoxTests : SceneTest
    {
        /// <summary>
        /// Fills slots 0 to 4 with weapon indices 0 to 4 and only then builds the scene, so the
        /// selections are already stored when GameScene.Game runs.
        /// </summary>
        static MainCharacter FullLoadout()
        {
            for (int i = 0; i < 5; i++) { PlayerPrefs.SetInt("SelectedWeapon" + i, i); }
            return GameScene.Game();
        }

        /// <summary>
        /// Looks the weapon up again on every call, so the tests always read the current bullet
        /// count from the component on the named child.
        /// </summary>
        static GenericWeapon Weapon(MainCharacter player, string name)
        {
            return Part(player, name).GetComponent<GenericWeapon>();
        }

        [Fact]
        public void WalkingIntoAnAmmunitionBoxRefillsAndTheBoxComesBackAfterFourToSixSecondsPoppingIn()
        {
            MainCharacter player = FullLoadout();
            AmmunitionBox box = GameScene.Box<AmmunitionBox>(new Vector3(0, 0.5f, 4));
            // One frame lets the freshly placed box start up before the player moves toward it.
            EngineHost.Frame();
            // A partly empty rifle and an empty bazooka make a single pickup visible for two
            // weapon types at once.
            Weapon(player, "Rifle").ActualBullets = 3;
            Weapon(player, "Bazooka").ActualBullets = 0;
            Input.SetAxis("Vertical", 1);
            // Walks forward until the rifle count changes, capped at 100 frames so a missed pickup
            // fails on the assert below instead of looping forever.
            for (int i = 0; i < 100 && Weapon(player, "Rifle").ActualBullets == 3; i++) { EngineHost.Frame(); }
            Input.SetAxis("Vertical", 0);
            // Puts the player back at the origin, away from z 4 where the box reappears.
            player.transform.position = new Vector3(0, 1, 0);

            Assert.Equal(30, Weapon(player, "Rifle").ActualBullets);
            Assert.Equal(5, Weapon(player, "Bazooka").ActualBullets);
            // A taken box is parked at 9999 on every axis rather than destroyed, so the same
            // reference is checked again further down.
            Assert.Equal(9999 * Vector3.one, box.transform.position);
            Assert.Equal("Taken", GameObject.Find("GenericReinforcementBoxAudioGameObject").GetComponent<AudioSource>().played.Single().name);
            // Still parked after 3.9 seconds, which bounds the return delay from below at about
            // four seconds.
            EngineHost.Run(3.9f);
            Assert.Equal(9999 * Vector3.one, box.transform.position);
            // Up to 110 more frames cover the rest of the four-to-six-second window, and the loop
            // stops as soon as the box is back.
            for (int i = 0; i < 110 && box.transform.position != new Vector3(0, 0.5f, 4); i++) { EngineHost.Frame(); }
            Assert.Equal(new Vector3(0, 0.5f, 4), box.transform.position);
            // A scale under half right after it reappears shows the pop-in starting small; one
            // more second must bring it to full size.
            Assert.True(box.transform.localScale.x < 0.5f);
            EngineHost.Run(1.0f);
            Assert.Equal(Vector3.one, box.transform.localScale);
        }

        [Theory]
        [InlineData(GenericSceneConfiguration.Difficulty.easy, 100)]
        [InlineData(GenericSceneConfiguration.Difficulty.medium, 70)]
        [InlineData(GenericSceneConfiguration.Difficulty.hard, 45)]
        public void AMedicamentBoxRestoresLifeByDifficulty(GenericSceneConfiguration.Difficulty difficulty, float life)
        {
            GenericSceneConfiguration.DIFFICULTY_MODE = difficulty;
            MainCharacter player = GameScene.Game();
            player.SetLife(20);
            // The box is placed on the player's own spot, so a single frame is enough for the
            // pickup to happen.
            GameScene.Box<MedicamentBox>(new Vector3(0, 1, 0));
            EngineHost.Frame();
            Assert.Equal(life, player.GetLife());
        }

        /// <summary>
        /// MisilRecharger is the odd row: it also refills the Bazooka, but with 1 missile instead
        /// of 5.
        /// </summary>
        [Theory]
        [InlineData(typeof(WeaponRecharger_Rifle), "Rifle", 30)]
        [InlineData(typeof(WeaponRecharger_MachineGun), "MachineGun", 100)]
        [InlineData(typeof(WeaponRecharger_ShotGun), "ShotGun", 8)]
        [InlineData(typeof(WeaponRecharger_Bazooka), "Bazooka", 5)]
        [InlineData(typeof(WeaponRecharger_GrenadeLauncher), "GrenadeLauncher", 6)]
        [InlineData(typeof(WeaponRecharger_BasicGun), "BasicGun", 12)]
        [InlineData(typeof(MisilRecharger), "Bazooka", 1)]
        public void EachRechargerRefillsItsOwnWeaponType(Type boxType, string refilled, int bullets)
        {
            MainCharacter player = FullLoadout();
            EngineHost.Frame();
            string[] names = { "Rifle", "MachineGun", "ShotGun", "Bazooka", "GrenadeLauncher", "BasicGun" };
            // All six weapons are emptied, so a refill that spilled onto any other weapon would
            // show as a non-zero count.
            foreach (string name in names) { Weapon(player, name).ActualBullets = 0; }
            // The box starts ten units away and is moved onto the player only after a frame, so it
            // has started up before contact.
            GenericReinforcementBox box = GameScene.Box(boxType, new Vector3(0, 1, 10));
            EngineHost.Frame();
            box.transform.position = new Vector3(0, 1, 0);
            EngineHost.Frame();

            foreach (string name in names) { Assert.Equal(name == refilled ? bullets : 0, Weapon(player, name).ActualBullets); }
        }
    }
}
