/*
 * Checks exploding props: mines that arm after a delay, hurt the player and nearby enemies, and
 * set off other mines; a mine set off by a fired bullet; and an oil barrel that burns and then
 * blows up. Explosive builds each prop by hand with a BoxCollider, a Renderer and a Boom clip. The
 * tests step EngineHost time around the Explode and GetShooted calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Example;
using RALNEVAN.OneClickWeaponCreator;

namespace Tests
{
    public class ExplosiveTests : SceneTest
    {
        /// <summary>
        /// Generic over ExplosionableObject, so mines, decoys and barrels share one builder; the
        /// explosion clip is set after the component is added.
        /// </summary>
        static T Explosive<T>(string name, Vector3 position) where T : ExplosionableObject
        {
            GameObject g = new GameObject(name);
            g.transform.position = position;
            g.AddComponent<BoxCollider>();
            g.AddComponent<Renderer>();
            T explosive = g.AddComponent<T>();
            explosive.explosionSound = new AudioClip("Boom");
            return explosive;
        }

        [Fact]
        public void AnArmedMineHurtsEnemiesWithinSixThePlayerByDistanceAndChainsToTheOthers()
        {
            MainCharacter player = GameScene.Game();
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 8));
            enemy.staticEnemy = true;
            Mine mine = Explosive<Mine>("Mine", new Vector3(0, 1, 4));
            Mine chained = Explosive<Mine>("Chained", new Vector3(0, 1, 12));
            Mine destroyed = Explosive<Mine>("Destroyed", new Vector3(5, 1, 4));
            GenericDecoy destroyedDecoy = Explosive<GenericDecoy>("DestroyedDecoy", new Vector3(-5, 1, 4));
            EngineHost.Frame();
            // An Explode on the first frame has no effect and the mine keeps working; the real
            // blast comes only after 2 s.
            mine.Explode();
            Assert.True(mine.GetIsWorking());

            // This mine and decoy are destroyed before the blast, so the chain reaction must pass
            // over objects that no longer exist.
            Object.Destroy(destroyed.gameObject);
            Object.Destroy(destroyedDecoy.gameObject);
            EngineHost.Run(2.0f);
            mine.Explode();

            Assert.True(enemy.GetDead());
            // The player is 4 from the mine, so with range 6 the loss is 5 times (6/4) cubed, 5
            // times 3.375, which is 16.875. That leaves 83.125 life.
            Assert.Equal(100 - 5 * Mathf.Pow(6.0f / 4.0f, 3), player.GetLife(), 3);
            Assert.False(chained.GetIsWorking());
            Assert.Equal("Boom", GameObject.Find("MineAudioGameObject").GetComponent<AudioSource>().played[0].name);
            EngineHost.Frame();
            // One frame after exploding, the mine is parked at y -99999.
            Assert.Equal(-99999, mine.transform.position.y);
        }

        [Fact]
        public void ABulletSetsOffAMine()
        {
            // The player carries only a rifle, and the mine sits 10 ahead.
            MainCharacter player = GameScene.Game(new List<GenericWeapon> { GameScene.Weapon("Rifle", GenericWeapon.WeaponType.rifle) });
            Mine mine = Explosive<Mine>("Mine", new Vector3(0, 1.5f, 10));
            // Two seconds let the mine arm before one frame of Action fires the rifle; 0.3 s later
            // the mine must have gone off.
            EngineHost.Run(2.0f);
            Input.SetButton("Action", true);
            EngineHost.Frame();
            Input.SetButton("Action", false);
            EngineHost.Run(0.3f);
            Assert.False(mine.GetIsWorking());
        }

        [Fact]
        public void AShotBarrelCatchesFireAfterItsGuardThenExplodesIsThrownUpAndTurnsBlack()
        {
            MainCharacter player = GameScene.Game();
            OilBarrel barrel = Explosive<OilBarrel>("Barrel", new Vector3(0, 0.5f, 4));
            barrel.gameObject.AddComponent<Rigidbody>();
            barrel.fireParticle = EngineHost.Prefab("Fire");
            EngineHost.Frame();
            // A shot on the first frame lights nothing. After 2 s the next shot starts the Fire
            // clone, and eight more make the barrel explode.
            barrel.GetShooted();
            Assert.Null(GameObject.Find("Fire"));

            EngineHost.Run(2.0f);
            barrel.GetShooted();
            Assert.NotNull(GameObject.Find("Fire"));
            for (int i = 0; i < 8; i++) { barrel.GetShooted(); }
            EngineHost.Frame();

            Assert.False(barrel.GetIsWorking());
            // The explosion removes the fire and hurts the player 4 units away. Within 0.2 s it
            // has thrown the barrel above 2.5 and turned it black.
            Assert.Null(GameObject.Find("Fire"));
            Assert.True(player.GetLife() < 100);
            EngineHost.Run(0.2f);
            Assert.True(barrel.transform.position.y > 2.5f);
            Assert.Equal(Color.black, barrel.GetComponent<Renderer>().material.color);
        }
    }
}
