/*
 * Assembles in code the object hierarchies and components that the game's scripts expect, with
 * Child as the single step that names, parents, positions and equips each object. Weapon and
 * AllWeapons make the weapon prefabs, and Projectile makes the three projectile prefabs that
 * Player wires into MainCharacter. Game puts the ground, the HUD, the scene configuration and the
 * player together in that order, and builds the default weapons only when none are passed. Menu
 * builds the weapon menu on its own, with WeaponSelect and WeaponSlot sharing the Slots object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RALNEVAN.Basics;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.OneClickWeaponCreator;

namespace Example
{
    /// <summary>
    /// Builds in code what the game's scenes would hold, for the example and the tests.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Clip names that Player registers on the MainMesh Animation, each under its own name.
        /// </summary>
        public static readonly string[] WeaponClips = { "Weapon_All", "Weapon_RifleGuard", "Weapon_RifleShoot", "Weapon_MachinegunGuard", "Weapon_MachinegunShoot", "Weapon_BazookaGuard", "Weapon_BazookaShoot" };

        /// <summary>
        /// Returns the new child so calls can nest, as the weapon bases in Player do. Components
        /// are added in the order given, and an empty list leaves an object with only its
        /// transform.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
        {
            GameObject g = new GameObject(name);
            // Parenting comes before the local position because assigning transform.parent keeps
            // the world position, which would shift a local position set earlier.
            g.transform.parent = parent.transform;
            g.transform.localPosition = localPosition;
            foreach (Type t in components) { g.AddComponent(t); }
            return g;
        }

        /// <summary>
        /// Places the child at its parent's origin.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            return Child(parent, name, Vector3.zero, components);
        }

        /// <summary>A weapon prefab with the "Model", "LaunchZone" and "WeaponFlash" children.</summary>
        public static GenericWeapon Weapon(string name, GenericWeapon.WeaponType type, float damage = 40, int maxBullets = 30)
        {
            GameObject prefab = EngineHost.Prefab(name);
            Child(prefab, "Model");
            Child(prefab, "LaunchZone", new Vector3(0, 0, 0.5f));
            Child(prefab, "WeaponFlash", typeof(Renderer));
            GenericWeapon weapon = prefab.AddComponent<GenericWeapon>();
            // The display name is the upper-cased prefab name, e.g. "ShotGun" becomes "SHOTGUN".
            weapon.weaponName = name.ToUpper();
            weapon.weaponType = type;
            weapon.Damage = damage;
            weapon.MaxBullets = maxBullets;
            // Each weapon starts with a full magazine, because ActualBullets equals MaxBullets,
            // e.g. 30 for the default rifle.
            weapon.ActualBullets = maxBullets;
            // Every weapon gets the same 0.1 minimum shoot time; only damage and bullet counts
            // differ between them.
            weapon.ShootMinTime = 0.1f;
            // The clip is named after the weapon, e.g. "RifleShot".
            weapon.shootSound = new AudioClip(name + "Shot");
            return weapon;
        }

        public static List<GenericWeapon> AllWeapons()
        {
            // Builds six fresh prefabs per call. The rifle keeps the defaults of 40 damage and 30
            // bullets, and the others pass damage and then magazine size, e.g. the bazooka 100 and
            // 5.
            return new List<GenericWeapon>
            {
                Weapon("Rifle", GenericWeapon.WeaponType.rifle),
                Weapon("MachineGun", GenericWeapon.WeaponType.machinegun, 20, 100),
                Weapon("ShotGun", GenericWeapon.WeaponType.shotgun, 60, 8),
                Weapon("Bazooka", GenericWeapon.WeaponType.bazooka, 100, 5),
                Weapon("GrenadeLauncher", GenericWeapon.WeaponType.grenadeLauncher, 100, 6),
                Weapon("BasicGun", GenericWeapon.WeaponType.basicGun, 25, 12),
            };
        }

        /// <summary>
        /// Every projectile gets a Rigidbody and a cube BoxCollider; kind only decides the extra
        /// parts and the script that drives it.
        /// </summary>
        static GameObject Projectile(string name, MonoBehaviourKind kind, float size)
        {
            GameObject prefab = EngineHost.Prefab(name);
            prefab.AddComponent<Rigidbody>();
            BoxCollider collider = prefab.AddComponent<BoxCollider>();
            // The size is the cube's side, e.g. 0.1 gives a collider 0.1 long on each axis.
            collider.size = size * Vector3.one;
            if (kind == MonoBehaviourKind.Bullet)
            {
                // Bullets pass through what they meet; their ray sweep and the targets' trigger
                // messages report the hit. Rays pass through bullets.
                collider.isTrigger = true;
                prefab.layer = 2;
                prefab.AddComponent<TrailRenderer>();
                // The visible bullet is a rendered child, separate from the trigger collider on
                // the root.
                Child(prefab, "Weapon_Bullet", typeof(Renderer));
                prefab.AddComponent<GenericPhyBullet>();
            }
            else if (kind == MonoBehaviourKind.Grenade) { prefab.AddComponent<GenericPhyGrenade>().explosionSound = new AudioClip("Explosion"); }
            else { prefab.AddComponent<GenericMisil>().explosionSound = new AudioClip("Explosion"); }
            return prefab;
        }

        /// <summary>
        /// Used only inside this class, to pick the branch in Projectile.
        /// </summary>
        enum MonoBehaviourKind { Bullet, Grenade, Misil }

        /// <summary>The player with every child MainCharacter looks up by name, standing at position.</summary>
        public static MainCharacter Player(Vector3 position, List<GenericWeapon> weaponsAll)
        {
            GameObject player = new GameObject("MainCharacter");
            player.transform.position = position;
            Child(player, "CharacterRigidBody", typeof(BoxCollider), typeof(Rigidbody));
            // The box is 0.6 by 1.8 by 0.6 and centred on the player's position, so with the
            // player at y 1 it spans y 0.1 to 1.9.
            player.transform.Find("CharacterRigidBody").GetComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
            // Kinematic, so physics forces and gravity do not move the body; the first-person
            // controller moves the player's transform instead.
            player.transform.Find("CharacterRigidBody").GetComponent<Rigidbody>().isKinematic = true;
            GameObject container = Child(player, "PlayerContainer");
            // The camera sits 0.6 above the container and carries WeAreTheMainCamera, which makes
            // it RealCamera when enabled.
            GameObject camera = Child(container, "FirstPersonCamera", new Vector3(0, 0.6f, 0), typeof(Camera), typeof(AudioSource), typeof(WeAreTheMainCamera));
            GameObject aim = Child(camera, "PlayerAim");
            GameObject mainMesh = Child(aim, "MainMesh", new Vector3(0.2f, -0.3f, 0.3f), typeof(Animation));
            // Weapon_BazookaShoot is built with 1.0 and every other clip with 0.1.
            foreach (string clip in WeaponClips) { mainMesh.GetComponent<Animation>().AddClip(new AnimationClip(clip == "Weapon_BazookaShoot" ? 1.0f : 0.1f), clip); }
            Child(mainMesh, "HandsOK", typeof(Renderer));
            // Only the rifle base gets three extra children besides its type container. The
            // machine gun and bazooka bases get just their containers, and the basic gun and
            // shotgun bases have no children and use a MeshFilter instead of a
            // SkinnedMeshRenderer.
            GameObject rifle = Child(mainMesh, "WeaponBase_Rifle", typeof(SkinnedMeshRenderer));
            Child(rifle, "RifleType_Container");
            Child(rifle, "Bullet");
            Child(rifle, "Box001");
            Child(Child(mainMesh, "WeaponBase_MachineGun", typeof(SkinnedMeshRenderer)), "MachineGunType_Container");
            Child(Child(mainMesh, "WeaponBase_Bazooka", typeof(SkinnedMeshRenderer)), "BazookaType_Container");
            Child(mainMesh, "WeaponBase_BasicGun", typeof(MeshFilter));
            Child(mainMesh, "WeaponBase_ShotGun", typeof(MeshFilter));
            Child(camera, "WeapongLight", typeof(Light));
            Child(camera, "Spotlight", typeof(Light));

            // The controller finds FirstPersonCamera by name in its Start, and the hierarchy built
            // above already holds it.
            player.AddComponent<RALNEVANFirstPersonController>();
            MainCharacter mainCharacter = player.AddComponent<MainCharacter>();
            mainCharacter.weaponsAllList = weaponsAll;
            // Projectile sizes grow from 0.1 for the bullet to 0.2 for the grenade and 0.3 for the
            // missile.
            mainCharacter.genericBullet = Projectile("GenericBullet", MonoBehaviourKind.Bullet, 0.1f);
            mainCharacter.genericGrenade = Projectile("GenericGrenade", MonoBehaviourKind.Grenade, 0.2f);
            mainCharacter.genericMisil = Projectile("GenericMisil", MonoBehaviourKind.Misil, 0.3f);
            mainCharacter.sound_weDead = new AudioClip("WeDead");
            return mainCharacter;
        }

        public static GameObject Ground()
        {
            GameObject ground = new GameObject("Ground");
            ground.transform.position = new Vector3(0, -0.5f, 0);
            // A 400 by 1 by 400 box centred at y -0.5 has its top at y 0. A player built at y 1
            // with the controller's default standing height of 1 therefore stands right on it.
            ground.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
            return ground;
        }

        /// <summary>An enemy two units tall standing on the ground at position.</summary>
        public static GenericEnemy Enemy(Vector3 position)
        {
            GameObject enemy = new GameObject("Enemy");
            enemy.transform.position = position;
            enemy.transform.localScale = new Vector3(1, 2, 1);
            enemy.AddComponent<CharacterController>();
            enemy.AddComponent<NavMeshAgent>();
            return enemy.AddComponent<GenericEnemy>();
        }

        public static T Box<T>(Vector3 position) where T : GenericReinforcementBox
        {
            // The object is built from typeof(T), so the returned component is of type T.
            return (T)Box(typeof(T), position);
        }

        public static GenericReinforcementBox Box(Type type, Vector3 position)
        {
            // The object is named after the type, e.g. "AmmunitionBox".
            GameObject box = new GameObject(type.Name);
            box.transform.position = position;
            box.AddComponent<BoxCollider>();
            box.AddComponent<Rigidbody>();
            // type must derive from GenericReinforcementBox. For any other component type this
            // cast throws InvalidCastException after the object has already been created.
            GenericReinforcementBox reinforcement = (GenericReinforcementBox)box.AddComponent(type);
            reinforcement.objectTakenSound = new AudioClip("Taken");
            return reinforcement;
        }

        public static MainHUD Hud()
        {
            // The HUD root gets a RectTransform, and each of MainHUD's text and image fields is
            // wired to a child created just for it.
            GameObject hud = new GameObject("HUD", typeof(RectTransform));
            MainHUD mainHud = hud.AddComponent<MainHUD>();
            mainHud.messageText = Child(hud, "Message", typeof(Text)).GetComponent<Text>();
            mainHud.scoreText = Child(hud, "Score", typeof(Text)).GetComponent<Text>();
            mainHud.strikeImage = Child(hud, "Strike", typeof(Image)).GetComponent<Image>();
            return mainHud;
        }

        /// <summary>Ground, HUD, the player at the origin with the weapons, and the scene's
        /// configuration.</summary>
        public static MainCharacter Game(List<GenericWeapon> weaponsAll = null)
        {
            Ground();
            Hud();
            new GameObject("SceneConfiguration").AddComponent<GenericSceneConfiguration>();
            // A null list falls back to a new AllWeapons set; the player starts at y 1, on the
            // ground's top at y 0.
            return Player(new Vector3(0, 1, 0), weaponsAll ?? AllWeapons());
        }

        /// <summary>The weapon menu: six slots, each an Image under a Button, and a weapon list.</summary>
        public static WeaponSlot Menu(int weapons)
        {
            GameObject menu = new GameObject("Menu", typeof(RectTransform));
            MainMenuController controller = menu.AddComponent<MainMenuController>();
            controller.dlgUnlockSlot = Child(menu, "DlgUnlockSlot");
            controller.dlgNoCoins = Child(menu, "DlgNoCoins");
            // Both dialogs start hidden.
            controller.dlgUnlockSlot.SetActive(false);
            controller.dlgNoCoins.SetActive(false);
            controller.priceSlotTxt = Child(menu, "PriceSlot", typeof(Text)).GetComponent<Text>();
            controller.moneyTxt = Child(menu, "Money", typeof(Text)).GetComponent<Text>();

            GameObject slots = Child(menu, "Slots");
            WeaponSelect select = slots.AddComponent<WeaponSelect>();
            // weapons sets only the length of the weapon list, not the number of slots, which
            // stays six.
            select.weaponSelectClass = new WeaponSelect.WeaponSelectClass[weapons];
            for (int i = 0; i < weapons; i++)
            {
                // Only the first weapon starts as used and the rest as empty; icons are named by
                // index, e.g. "Icon2".
                select.weaponSelectClass[i] = new WeaponSelect.WeaponSelectClass { icon = new Sprite { name = "Icon" + i }, weaponState = i == 0 ? State.used : State.empty };
            }
            WeaponSlot slot = slots.AddComponent<WeaponSlot>();
            slot.addIcon = new Sprite { name = "Add" };
            slot.lockIcon = new Sprite { name = "Lock" };
            // One price per slot by index: slots 0 and 1 cost 0, then the price rises from 50 to
            // 200 in steps of 50.
            slot.pricesSlot = new[] { 0, 0, 50, 100, 150, 200 };
            slot.weaponSlot = new Image[6];
            for (int i = 0; i < 6; i++)
            {
                GameObject button = Child(slots, "SlotButton" + i, typeof(Button));
                // The slot image is its own RectTransform object, built here and parented to the
                // button, so the Image sits on the button's child rather than on the button
                // itself.
                GameObject image = new GameObject("Slot" + i, typeof(RectTransform));
                image.transform.parent = button.transform;
                slot.weaponSlot[i] = image.AddComponent<Image>();
            }
            return slot;
        }
    }
}
