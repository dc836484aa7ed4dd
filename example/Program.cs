/*
 * Runs a scripted session. It places weapon 1 into slot 1 through the menu and prints the saved
 * choices, then clears the scene and builds a game with an enemy and an ammunition box. It holds
 * Action until the enemy dies, then walks forward until the ammo count changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Example;
using RALNEVAN.Basics;
using RALNEVAN.OneClickWeaponCreator;

// Plays the host's part: the weapon menu, then the game scene it sets up, fed with input.
EngineHost.Reset();

WeaponSlot slot = GameScene.Menu(3);
WeaponSelect select = slot.GetComponent<WeaponSelect>();
EngineHost.Frame();
select.currentWeapon = 1;
slot.OnBtnWeaponSlot(1);
Console.WriteLine("Menu: weapon 1 placed in slot 1, SelectedWeapon0=" + PlayerPrefs.GetInt("SelectedWeapon0", -1) + " SelectedWeapon1=" + PlayerPrefs.GetInt("SelectedWeapon1", -1));

EngineHost.ClearScene();
List<GenericWeapon> allWeapons = GameScene.AllWeapons();
MainCharacter player = GameScene.Game(allWeapons);
GenericEnemy enemy = GameScene.Enemy(new Vector3(0, 1, 14));
AmmunitionBox box = GameScene.Box<AmmunitionBox>(new Vector3(0, 0.5f, 4));
MainHUD hud = MainHUD.Singleton;

// Prints a HUD message only when it changes and is not empty, so a message shown over many frames
// prints once.
string lastMessage = "";
Action runFrame = () =>
{
    EngineHost.Frame();
    if (hud.messageText.text != lastMessage && hud.messageText.text != "") { Console.WriteLine("HUD: " + hud.messageText.text); }
    lastMessage = hud.messageText.text;
};

runFrame();
Console.WriteLine("Loadout: " + string.Join(", ", allWeapons.Select(w => w.name).Where(n => BasicFunctions.GetTransformInChildsByName(player.transform, n))));
Input.SetButton("Action", true);
for (int i = 0; i < 500 && !enemy.GetDead(); i++) { runFrame(); }
Input.SetButton("Action", false);
// Coins reads as 100 when the key was never written.
Console.WriteLine("Enemy dead: " + enemy.GetDead() + " at " + Time.time.ToString("0.00") + " s; coins: " + PlayerPrefs.GetInt("Coins", 100) + " (HUD score " + hud.scoreText.text + ")");

runFrame();
int before = player.GetActualWeaponActualBullets();
Console.WriteLine("Ammo before the box: " + before);
Input.SetAxis("Vertical", 1);
// The box lies 4 units ahead of the player at z 0, and the walk stops after 300 frames or as soon
// as the bullet count moves off its earlier value.
for (int i = 0; i < 300 && player.GetActualWeaponActualBullets() == before; i++) { runFrame(); }
Input.SetAxis("Vertical", 0);
Console.WriteLine("Ammo after the box: " + player.GetActualWeaponActualBullets() + " (player at z " + player.transform.position.z.ToString("0.00") + ")");
