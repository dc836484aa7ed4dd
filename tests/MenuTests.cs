/*
 * Checks the menu scripts in a frame-stepped scene: clicks and presses that load levels, the 3D
 * button's bobbing and spin, the logo fader's timing, and the weapon-slot screen's saved states,
 * purchases and weapon placement. Most tests build their objects, step one EngineHost frame so the
 * scripts set themselves up, then drive input or call handlers directly. They then read the loaded
 * level, sprite names, dialogs and PlayerPrefs. The slot tests share one layout from
 * GameScene.Menu(3).
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;
using RALNEVAN.RFPSMP2;

namespace Tests
{
    public class MenuTests : SceneTest
    {
        [Fact]
        public void AClickOnA2DButtonGoesToTheSecondMenuHandlerWhenItIsTheOnlyOne()
        {
            // Only MenuHandler2 exists here, so the older MenuHandler singleton is expected to
            // stay null while the click still loads a level.
            new GameObject("Menu").AddComponent<MenuHandler2>();
            // The requested level is the button object's own name, Level1, as the final assertion
            // expects.
            GameObject button = new GameObject("Level1", typeof(RectTransform), typeof(Button), typeof(MenuButton2D));
            EngineHost.Frame();
            Assert.True(MenuHandler.Singleton == null);
            // Invoking onClick directly skips pointer handling, so the button must already be
            // wired to the handler during the earlier frame.
            button.GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Level1", EngineHost.LoadedLevel);
        }

        [Fact]
        public void APressed3DButtonLoadsItsSceneAndSpinsUntilResetWhileBobbing()
        {
            new GameObject("Menu").AddComponent<MenuHandler>();
            new GameObject("Camera").AddComponent<Camera>();
            // The collider is scaled to 3 by 3 and placed 5 units along z, giving the mouse ray at
            // (640, 360) something to hit.
            GameObject button = new GameObject("Level2", typeof(BoxCollider));
            button.transform.position = new Vector3(0, 0, 5);
            button.transform.localScale = new Vector3(3, 3, 1);
            MenuButton3D menuButton = button.AddComponent<MenuButton3D>();
            EngineHost.Frame();
            // The y after setup is the baseline; after 0.5 s it must have moved yet stay within
            // -1..1, which is how bobbing is observed.
            float y = button.transform.position.y;
            EngineHost.Run(0.5f);
            Assert.NotEqual(y, button.transform.position.y);
            Assert.InRange(button.transform.position.y, -1, 1);

            Input.mousePosition = new Vector3(640, 360, 0);
            // Holding button 0 for 0.1 s is the press; it must load Level2, the object's name, and
            // leave the button rotated.
            Input.SetMouseButton(0, true);
            EngineHost.Run(0.1f);
            Assert.Equal("Level2", EngineHost.LoadedLevel);
            Assert.NotEqual(Quaternion.identity, button.transform.rotation);
            // ResetMissingScriptsFinderVariables is expected to stop the spin, so the rotation is
            // back to identity after one more frame.
            menuButton.ResetMissingScriptsFinderVariables();
            EngineHost.Frame();
            Assert.Equal(Quaternion.identity, button.transform.rotation);
        }

        [Fact]
        public void TheVersionIsTheScriptsRelease()
        {
            // Pins the version constant exactly, so any change to it must update this test.
            Assert.Equal("2.1.8.7", BasicDefines.VERSION);
        }

        [Fact]
        public void TheFaderShowsTheLogoThenFadesOutAndLoadsTheNextScene()
        {
            GameObject logo = new GameObject("Logo", typeof(RectTransform), typeof(Image));
            // The object starts inactive so that nextLevelName and showLogoDelay are set before
            // the fader is enabled; on activation the image alpha must already be 0.
            logo.SetActive(false);
            ScreenFader fader = logo.AddComponent<ScreenFader>();
            fader.nextLevelName = "Game";
            fader.showLogoDelay = 1;
            logo.SetActive(true);
            Assert.Equal(0, logo.GetComponent<Image>().color.a);
            // With showLogoDelay 1: at 0.9 s the logo is fully shown, at 1.1 s the alpha is
            // part-way down (0.5 to 0.95), and by 4.6 s the Game scene has loaded, with nothing
            // loaded before that.
            EngineHost.Run(0.9f);
            Assert.Equal(1, logo.GetComponent<Image>().color.a);
            Assert.Null(EngineHost.LoadedLevel);
            EngineHost.Run(0.2f);
            Assert.InRange(logo.GetComponent<Image>().color.a, 0.5f, 0.95f);
            Assert.Null(EngineHost.LoadedLevel);
            EngineHost.Run(3.5f);
            Assert.Equal("Game", EngineHost.LoadedLevel);
        }

        [Fact]
        public void SlotsStartUsedEmptyOrLockedAndASavedUsedSlotDrawsItsOwnImage()
        {
            // Slot 1 is saved as used before the menu is built, while its weapon key is expected
            // to read -1, so the used slot draws Icon0 just like slot 0.
            PlayerPrefs.SetInt("Slot1", (int)State.used);
            WeaponSlot slot = GameScene.Menu(3);
            EngineHost.Frame();
            Assert.Equal("Icon0", slot.weaponSlot[0].sprite.name);
            Assert.Equal("Icon0", slot.weaponSlot[1].sprite.name);
            Assert.Equal(Vector3.one, slot.weaponSlot[1].rectTransform.localScale);
            // Slot 2 shows the lock yet stays clickable, while slot 3 does not, so only the first
            // locked slot can be bought.
            Assert.Equal("Lock", slot.weaponSlot[2].sprite.name);
            Assert.True(slot.weaponSlot[2].transform.parent.GetComponent<Button>().interactable);
            Assert.False(slot.weaponSlot[3].transform.parent.GetComponent<Button>().interactable);
            Assert.Equal(-1, PlayerPrefs.GetInt("SelectedWeapon1", 5));
        }

        [Fact]
        public void AClickPlacesTheCurrentWeaponInAnEmptySlotAndClearsAUsedOne()
        {
            WeaponSlot slot = GameScene.Menu(3);
            WeaponSelect select = slot.GetComponent<WeaponSelect>();
            EngineHost.Frame();
            // A fresh empty slot shows Add; clicking it stores currentWeapon under SelectedWeapon1
            // and marks that weapon used, and a second click clears both back to -1 and empty.
            Assert.Equal("Add", slot.weaponSlot[1].sprite.name);
            select.currentWeapon = 2;
            slot.OnBtnWeaponSlot(1);
            Assert.Equal("Icon2", slot.weaponSlot[1].sprite.name);
            Assert.Equal(2, PlayerPrefs.GetInt("SelectedWeapon1", -1));
            Assert.Equal(State.used, select.GetCurrentWeaponState());

            slot.OnBtnWeaponSlot(1);
            Assert.Equal("Add", slot.weaponSlot[1].sprite.name);
            Assert.Equal(-1, PlayerPrefs.GetInt("SelectedWeapon1", 5));
            Assert.Equal(State.empty, select.GetCurrentWeaponState());

            // The third click lands on the cleared slot with weapon 0 chosen, and the sprite is
            // expected to stay Add rather than show an icon.
            select.currentWeapon = 0;
            slot.OnBtnWeaponSlot(1);
            Assert.Equal("Add", slot.weaponSlot[1].sprite.name);
        }

        [Fact]
        public void ALockedSlotIsBoughtWithCoinsOrTheNoCoinsDialogOpens()
        {
            WeaponSlot slot = GameScene.Menu(3);
            MainMenuController menu = Object.FindObjectOfType<MainMenuController>();
            EngineHost.Frame();
            // Clicking a locked slot only opens the unlock dialog with its price. Accepting then
            // leaves 50 coins, shows them, turns the slot empty and makes slot 3 clickable.
            slot.OnBtnWeaponSlot(2);
            Assert.True(menu.dlgUnlockSlot.activeSelf);
            Assert.Equal("50 COINS", menu.priceSlotTxt.text);
            slot.OnBtnAcceptUnlockSlot();
            Assert.Equal(50, PlayerPrefs.GetInt("Coins", 0));
            Assert.Equal("50", menu.moneyTxt.text);
            Assert.Equal("Add", slot.weaponSlot[2].sprite.name);
            Assert.Equal((int)State.empty, PlayerPrefs.GetInt("Slot2", -1));
            Assert.True(slot.weaponSlot[3].transform.parent.GetComponent<Button>().interactable);

            // The next slot is not affordable with the 50 left, so accepting opens the no-coins
            // dialog and leaves the coins and the lock unchanged.
            slot.OnBtnWeaponSlot(3);
            slot.OnBtnAcceptUnlockSlot();
            Assert.True(menu.dlgNoCoins.activeSelf);
            Assert.Equal(50, PlayerPrefs.GetInt("Coins", 0));
            Assert.Equal("Lock", slot.weaponSlot[3].sprite.name);
        }
    }
}
