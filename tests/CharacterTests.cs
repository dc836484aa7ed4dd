/*
 * Drives MainCharacter through scene frames to check its hit cooldown, death sequence, fall death,
 * life cap, reposition guard, third-person animation layers, pause and HUD feedback. Each test
 * builds the scene with GameScene and advances time with EngineHost.Frame or EngineHost.Run. Input
 * is fed by setting axes and buttons on Input. The tests then assert on player state, on child
 * transforms found with Part, or on the HUD text read through Message.
 */
using UnityEngine;
using Xunit;
using Example;
using RALNEVAN.OneClickWeaponCreator;

namespace Tests
{
    public class CharacterTests : SceneTest
    {
        [Fact]
        public void HitsWithinHalfASecondOfTheLastAreIgnored()
        {
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // Two 30-point hits in the same instant cost only 30 in total, because the second
            // lands inside the half-second guard: 100 becomes 70. After 0.5 s a third hit brings
            // life to 40.
            player.ReceiveAttack(30);
            player.ReceiveAttack(30);
            Assert.Equal(70, player.GetLife());
            EngineHost.Run(0.5f);
            player.ReceiveAttack(30);
            Assert.Equal(40, player.GetLife());
        }

        [Fact]
        public void DeathDropsAndRollsTheCameraLowersTheWeaponAndAsksForTheMissionEndAd()
        {
            MainCharacter player = GameScene.Game();
            // The ads component exists before the first frame; its requested list records each
            // location asked for.
            AdsManager ads = new GameObject("Ads").AddComponent<AdsManager>();
            EngineHost.Frame();
            // 150 is more than the full 100 life, and the assert expects life to stop at 0 rather
            // than go negative.
            player.ReceiveAttack(150);
            Assert.Equal(0, player.GetLife());
            Assert.True(player.GetDeadState());
            Assert.Equal(new[] { Location.MissionEnd }, ads.requested);
            EngineHost.Run(0.6f);

            Transform camera = Part(player, "FirstPersonCamera");
            // The camera must end at 0.6 minus 1.61, about -1.01, checked to three decimals after
            // 0.6 s.
            Assert.Equal(0.6f - 1.61f, camera.localPosition.y, 3);
            float roll = camera.localRotation.eulerAngles.z;
            // A roll of -80 degrees reads back from eulerAngles as 280, so both readings are
            // accepted.
            Assert.True(System.Math.Abs(roll - 80) < 0.1f || System.Math.Abs(roll - 280) < 0.1f);
            Assert.True(Part(player, "MainMesh").localPosition.y <= -4.0f);
            // A hit on a player who is already dead must not request a second mission-end ad.
            player.ReceiveAttack(10);
            Assert.Single(ads.requested);
        }

        [Fact]
        public void LandingAfterMoreThanTwoSecondsInTheAirKills()
        {
            GameScene.Ground();
            GameScene.Hud();
            // Spawned 30 units up: still alive after 2.0 s of falling, dead by 2.6 s, and resting
            // at y 1 on the ground.
            MainCharacter player = GameScene.Player(new Vector3(0, 30, 0), GameScene.AllWeapons());
            EngineHost.Run(2.0f);
            Assert.False(player.GetDeadState());
            EngineHost.Run(0.6f);
            Assert.True(player.GetDeadState());
            Assert.Equal(1.0f, player.transform.position.y, 3);
        }

        [Fact]
        public void AddLifeCapsAtAHundred()
        {
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            player.SetLife(50);
            // 50 plus 80 is 130, which must be cut to 100 and announced on the HUD.
            player.AddLife(80);
            Assert.Equal(100, player.GetLife());
            Assert.Equal("LIFE RESTORED!", Message());
        }

        [Fact]
        public void RepositioningToBaseWaitsOutItsOneSecondGuard()
        {
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // Turning the mouse first gives the player some yaw, so the forward.x check later
            // shows that repositioning also resets the facing.
            Input.SetAxis("Mouse X", 30);
            EngineHost.Frame();
            Input.SetAxis("Mouse X", 0);
            player.transform.position = new Vector3(5, 1, 5);
            // The first call, within a second of the start, is refused and leaves the player at
            // (5,1,5). After one more second the same call moves it to (0,1,0).
            player.ReposionatePlayerToBase("test");
            Assert.Equal(new Vector3(5, 1, 5), player.transform.position);
            EngineHost.Run(1.0f);
            player.ReposionatePlayerToBase("test");
            Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
            Assert.Equal("REPOSIONATED!", Message());
            // Facing is checked only after a further frame, when the reset rotation has been
            // applied by an update.
            EngineHost.Frame();
            Assert.Equal(0, player.transform.forward.x, 3);
        }

        [Fact]
        public void ThirdPersonLayersFollowMovementAndWeaponAndTheSpineFollowsThePitch()
        {
            MainCharacter player = GameScene.Game();
            // The third-person rig is built by hand: an Animator child holding a Model renderer
            // and a Spine with a Rigidbody. The Spine is assigned to MainSpine before the first
            // frame runs.
            GameObject third = GameScene.Child(player.gameObject, "ThirdPersonCharacter", typeof(Animator));
            GameScene.Child(third, "Model", typeof(Renderer));
            player.MainSpine = GameScene.Child(third, "Spine", typeof(Rigidbody)).transform;
            Animator animator = third.GetComponent<Animator>();
            Input.SetAxis("Vertical", 1);
            EngineHost.Run(0.1f);

            Assert.True(player.ThirdPersonCameraEnabled);
            Assert.NotNull(third.GetComponent<AnimatedModelEventReceiver>());
            Assert.True(player.MainSpine.GetComponent<Rigidbody>().isKinematic);
            Assert.False(Part(player, "MainMesh").gameObject.activeSelf);
            // Layer 0 carries the movement state and layer 1 the weapon pose.
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("RunForwardNormal"));
            Assert.True(animator.GetCurrentAnimatorStateInfo(1).IsName("PistolArmed"));

            Input.SetAxis("Vertical", 0);
            Input.SetAxis("Horizontal", -1);
            EngineHost.Frame();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("WalkStrafeLeft"));

            Quaternion before = player.MainSpine.localRotation;
            // A Mouse Y of 5 must give a camera pitch of -10. It must also turn the spine 10
            // degrees about its local z, measured against its rotation before the frame.
            Input.SetAxis("Mouse Y", 5);
            EngineHost.Frame();
            Assert.Equal(-10, player.GetComponent<RALNEVAN.Characters.FirstPerson.RALNEVANFirstPersonController>().GetMouseLook().CameraRotation.x);
            Assert.Equal(10, (Quaternion.Inverse(before) * player.MainSpine.localRotation).eulerAngles.z, 2);
        }

        [Fact]
        public void PauseFreezesTimeUntilCleared()
        {
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // The flag is set between frames, and the following frame is what applies the pause.
            GenericSceneConfiguration.PAUSE_MODE = true;
            EngineHost.Frame();
            float pausedAt = Time.time;
            // Holding Action through a paused second must not spend any bullets, so the magazine
            // stays at its maximum.
            Input.SetButton("Action", true);
            EngineHost.Run(1.0f);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(pausedAt, Time.time);
            Assert.Equal(player.GetActualWeaponMaxBullets(), player.GetActualWeaponActualBullets());

            GenericSceneConfiguration.PAUSE_MODE = false;
            EngineHost.Frame();
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void TheHudShowsMessagesForTheirTimeAndTheHitFlashFades()
        {
            MainCharacter player = GameScene.Game();
            EngineHost.Frame();
            // The message is shown for 1 s, and the 1-point hit sets the strike flash fully
            // opaque.
            RALNEVAN.Basics.BasicFunctions.ShowBasicMessage("HELLO", 1.0f);
            player.ReceiveAttack(1);
            Assert.Equal("HELLO", Message());
            Assert.Equal(1, MainHUD.Singleton.strikeImage.color.a);
            EngineHost.Run(0.3f);
            // At 0.3 s the flash is part faded. By 1.1 s in total the message has expired and the
            // flash is fully transparent.
            Assert.InRange(MainHUD.Singleton.strikeImage.color.a, 0.1f, 0.9f);
            EngineHost.Run(0.8f);
            Assert.Equal("", Message());
            Assert.Equal(0, MainHUD.Singleton.strikeImage.color.a);
        }
    }
}
