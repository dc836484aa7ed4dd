/*
 * Covers the smaller helpers: crosshair feedback over enemies and at night, camera-facing sprites,
 * a rotator tied to the Action button, terrain settings, timed destruction and texture blinking.
 * It also covers reset to the origin, decal and particle tags inherited by child colliders, and
 * which BasicCounters tallies a destroy resets. Most tests add one component to a bare GameObject,
 * step the engine once or for a set time, and read back the transform, colour or static value it
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;
using RALNEVAN.OneClickWeaponCreator;

namespace Tests
{
    public class HelperTests : SceneTest
    {
        [Fact]
        public void TheCrosshairGrowsAndColoursOverAnEnemyAndAutomaticShootFiresAtIt()
        {
            MainCharacter player = GameScene.Game();
            // Automatic fire is switched on before the enemy appears at (0,1,20).
            player.automaticShootOnEnemies = true;
            GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 20));
            // staticEnemy keeps the target at its spot, and resistance 1000 keeps it alive under
            // 12 s of automatic fire. The crosshair must end in the detected colour at scale
            // (3,3,1), and some bullets must have been spent.
            enemy.staticEnemy = true;
            enemy.resistance = 1000;
            GameObject crosshair = new GameObject("Crosshair", typeof(RectTransform));
            Image image = crosshair.AddComponent<Image>();
            GenericCrosshair generic = crosshair.AddComponent<GenericCrosshair>();
            EngineHost.Run(12.0f);

            Assert.Equal(generic.enemyDetectedColor, image.color);
            Assert.Equal(0, Vector3.Distance(new Vector3(3, 3, 1), crosshair.transform.localScale), 4);
            Assert.True(player.GetActualWeaponActualBullets() < player.GetActualWeaponMaxBullets());
        }

        [Fact]
        public void AtNightTheCrosshairTakesTheNightColourAndKeepsItsAspect()
        {
            GameScene.Game();
            // Night mode is set on the configuration singleton before the crosshair exists, and
            // this time the crosshair uses a GUITexture instead of an Image.
            GenericSceneConfiguration.Singleton.NightScene = true;
            GameObject crosshair = new GameObject("Crosshair");
            GUITexture texture = crosshair.AddComponent<GUITexture>();
            GenericCrosshair generic = crosshair.AddComponent<GenericCrosshair>();
            EngineHost.Run(12.0f);

            Assert.Equal(generic.nightSceneColor, texture.color);
            // The x scale of 1.5 is paired with a y of 1.5 times 1280/720, about 2.667.
            Assert.Equal(1.5f, crosshair.transform.localScale.x, 4);
            Assert.Equal(1.5f * 1280 / 720, crosshair.transform.localScale.y, 4);
        }

        [Fact]
        public void SimpleFaceCameraTakesOnlyTheCameraYaw()
        {
            GameObject camera = new GameObject("Camera");
            camera.AddComponent<Camera>();
            // From the camera's Euler (30,45,10) only the 45 degrees of yaw is kept. Added to the
            // fixed 90, it gives a plain (0,135,0).
            camera.transform.rotation = Quaternion.Euler(30, 45, 10);
            SimpleFaceCamera face = new GameObject("Sprite").AddComponent<SimpleFaceCamera>();
            face.fixedRotation = new Vector3(0, 90, 0);
            EngineHost.Frame();
            Assert.Equal(Quaternion.Euler(0, 135, 0), face.transform.rotation);
        }

        [Fact]
        public void OnShootingRotatorSpinsOnlyWhileActionIsHeld()
        {
            GameScene.Game();
            OnShootingRotator rotator = new GameObject("Rotator").AddComponent<OnShootingRotator>();
            rotator.rotationVector = new Vector3(0, 0, 10);
            // A frame without Action leaves the rotator at identity.
            EngineHost.Frame();
            Assert.Equal(Quaternion.identity, rotator.transform.rotation);
            Input.SetButton("Action", true);
            // With a rotationVector z of 10, holding Action for 0.04 s must turn it 20 degrees
            // about z.
            EngineHost.Run(0.04f);
            Assert.Equal(20, rotator.transform.rotation.eulerAngles.z, 3);
        }

        [Fact]
        public void TerrainConfiguratorKeepsLowDetailAndTreesAtFourHundred()
        {
            Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
            terrain.gameObject.AddComponent<TerrainConfigurator>();
            EngineHost.Run(0.1f);
            Assert.Equal(400, terrain.treeDistance);
            Assert.Equal(200, terrain.heightmapPixelError);
            Assert.Equal(0, terrain.detailObjectDensity);
        }

        [Fact]
        public void TimedObjectDestructorDestroysItsObjectAfterTheTimeOut()
        {
            GameObject timed = new GameObject("Timed");
            timed.AddComponent<TimedObjectDestructor>();
            // No time-out is set, so the default must fall between 0.9 and 1.1 seconds.
            EngineHost.Run(0.9f);
            Assert.NotNull(GameObject.Find("Timed"));
            EngineHost.Run(0.2f);
            // Unity's overloaded == reports a destroyed object as null, which is why this compares
            // with null instead of calling Assert.Null.
            Assert.True(timed == null);
        }

        [Fact]
        public void TextureBlinkingSwapsTexturesEveryQuarterSecond()
        {
            TextureBlinking blinking = new GameObject("Blink").AddComponent<TextureBlinking>();
            Renderer renderer = blinking.gameObject.AddComponent<Renderer>();
            // Two separate Texture instances let Assert.Same tell base and blink apart. After 0.3
            // s the quarter-second swap has happened once.
            blinking.baseTexture = new Texture();
            blinking.blinkTexture = new Texture();
            EngineHost.Frame();
            Assert.Same(blinking.baseTexture, renderer.material.mainTexture);
            EngineHost.Run(0.3f);
            Assert.Same(blinking.blinkTexture, renderer.material.mainTexture);
        }

        [Fact]
        public void ZeroRepositionerMovesItsObjectToTheOrigin()
        {
            ZeroRepositioner zero = new GameObject("Zero").AddComponent<ZeroRepositioner>();
            zero.transform.position = new Vector3(3, 4, 5);
            EngineHost.Frame();
            Assert.Equal(Vector3.zero, zero.transform.position);
        }

        [Fact]
        public void DecalAndParticleTypeIsCopiedToChildCollidersAndDefaultsToWeaponAndMetal()
        {
            GameObject house = new GameObject("House");
            GameObject wall = GameScene.Child(house, "Wall", typeof(BoxCollider));
            // Wall has only a collider and takes the house's noDecal and wood. Own carries its own
            // tag, which reads noParticle by default. Plain has no tag anywhere and falls back to
            // weapon decals and metal particles.
            GameObject own = GameScene.Child(house, "Own", typeof(BoxCollider), typeof(DecalAndParticleType));
            DecalAndParticleType tag = house.AddComponent<DecalAndParticleType>();
            tag.decalType = DecalAndParticleType.DecalType.noDecal;
            tag.particleType = DecalAndParticleType.ParticleType.wood;
            Collider plain = new GameObject("Plain").AddComponent<BoxCollider>();
            EngineHost.Frame();

            Assert.Equal(DecalAndParticleType.DecalType.noDecal, DecalAndParticleType.GetDecalType(wall.GetComponent<Collider>()));
            Assert.Equal(DecalAndParticleType.ParticleType.wood, DecalAndParticleType.GetParticleType(wall.GetComponent<Collider>()));
            Assert.Equal(DecalAndParticleType.ParticleType.noParticle, DecalAndParticleType.GetParticleType(own.GetComponent<Collider>()));
            Assert.Equal(DecalAndParticleType.DecalType.weapon, DecalAndParticleType.GetDecalType(plain));
            Assert.Equal(DecalAndParticleType.ParticleType.metal, DecalAndParticleType.GetParticleType(plain));
        }

        [Fact]
        public void DestroyingBasicCountersResetsTheSceneAndWaveTalliesOnly()
        {
            BasicCounters counters = new GameObject("Counters").AddComponent<BasicCounters>();
            BasicCounters.NUM_KILLED_ENEMIES_SINCE_START = 7;
            BasicCounters.NUM_KILLED_ENEMIES_PER_SCENE = 5;
            BasicCounters.NUM_KILLED_ENEMIES_PER_WAVE = 3;
            // Destroy runs at the end of a frame, so a frame is stepped before the static tallies
            // are read. The since-start count survives, while the per-scene and per-wave counts
            // drop to 0.
            Object.Destroy(counters.gameObject);
            EngineHost.Frame();
            Assert.Equal(7, BasicCounters.NUM_KILLED_ENEMIES_SINCE_START);
            Assert.Equal(0, BasicCounters.NUM_KILLED_ENEMIES_PER_SCENE);
            Assert.Equal(0, BasicCounters.NUM_KILLED_ENEMIES_PER_WAVE);
        }
    }
}
