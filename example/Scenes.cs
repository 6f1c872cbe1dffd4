/*
 * Scene builders that Engine.Load runs by index after it has removed every old object and before
 * it sends Awake, so every field a script reads must be filled in here. Each builder makes
 * GameObjects with colliders and the game's scripts, and wires the scripts to each other and to
 * shared prototype objects. In Level_002 the sound and effect prototypes go into static fields
 * first, because Weapon, which Enemy also calls, copies those fields into each weapon it builds.
 * MainMenu fills buttons, which Game.Click searches by label name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes that the scripts load, in code, as the engine would load them from its
/// files: MainMenu and Level_002. Boxes have their pivot at the bottom.
/// </summary>
public static class Scenes {

	// The menu's buttons and the controller method that each one calls.
	public static Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

	/// <summary>
	/// Set near the start of Level_002 and read by Weapon; a Weapon call placed before them would
	/// hand out null on the first load, or objects the last load removed after that.
	/// </summary>
	static GameObject shot, explosion, emptyMagazine, reloadSound, hitGround, pumpSound, openPump, closePump;
	static GameObject bulletHole, smokePuff, muzzleFlash, explosionEffect, gunShot;

	public static void MainMenu() {
		// Drops the entries for label objects that the previous load removed, so the map does not
		// grow each time the menu is loaded.
		buttons.Clear();
		mainMenuGUIController menu = new GameObject("MainMenu").AddComponent<mainMenuGUIController>();
		// Each button takes its method's name, so this panel's buttons are Play, Options and Quit,
		// and "click Play" runs menu.Play.
		menu.mainMenuParent = Panel("MainPanel", "Main menu", menu.Play, menu.Options, menu.Quit);
		menu.optionsMenuParent = Panel("OptionsPanel", "Options", menu.Info, menu.Back);
		menu.infoParent = Panel("InfoPanel", "Info: walk, aim, shoot and clear the level", menu.Back);
		// Hiding a panel hides its buttons too, since each button is a child label and Game.Click
		// only takes buttons that are active in the hierarchy.
		menu.optionsMenuParent.SetActive(false);
		menu.infoParent.SetActive(false);
	}

	public static void Level_002() {
		// The floor has edges to fall off, the wall is to hide behind, the death area lies below.
		Box("Floor", "Level", new Vector3(0, -1, 10), new Vector3(20, 1, 40));
		Box("Wall", "Level", new Vector3(-5, 0, 6), new Vector3(4, 3, 0.5f));
		Box("DeathArea", "Untagged", new Vector3(0, -21, 10), new Vector3(200, 1, 200)).AddComponent<DeathAreaScript>();

		// Sounds and effects, copied where they play.
		shot = Sound("shot", 0.4f);
		explosion = Sound("explosion", 1.5f);
		emptyMagazine = Sound("empty_magazine", 0.2f);
		reloadSound = Sound("reload", 1.5f);
		hitGround = Sound("weapon_hit_ground", 0.3f);
		pumpSound = Sound("full_pump", 0.6f);
		openPump = Sound("open_pump", 0.3f);
		closePump = Sound("close_pump", 0.3f);
		GameObject gethit = Sound("gethit", 0.3f);
		bulletHole = new GameObject("BulletHole");
		smokePuff = new GameObject("SmokePuff");
		muzzleFlash = new GameObject("MuzzleFlash");
		explosionEffect = new GameObject("ExplosionEffect");
		gunShot = new GameObject("GunShot");
		gunShot.AddComponent<LineRenderer>();

		// The player alone gets a CharacterController, so it moves through Move, which treats
		// boxes without a Rigidbody as walls, and not through the physics step.
		GameObject player = Box("Player", "Player", Vector3.zero, new Vector3(1, 2, 1), true);
		playerMovement pm = player.AddComponent<playerMovement>();
		pm.stepSound = Sound("step", 0.3f);
		pm.stepAfterJumpSound = Sound("land", 0.3f);
		pm.gethit = gethit;
		pm.mouseSensitivity = 1;
		pm.mouseAimSensitivity = 0.5f;
		pm.jumpSpeed = 5;
		playerShoot ps = player.AddComponent<playerShoot>();
		healthManager hm = player.AddComponent<healthManager>();
		hm.gethit = gethit;
		player.AddComponent<Crosshair>().crosshair = new Texture2D(32, 32) { name = "crosshair" };
		GameObject camera = Child("Main Camera", player.transform, new Vector3(0, 1.75f, 0));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		// Weapons lie within reach, 1.6 from the player: ahead, and 30 and 60 degrees to each side.
		WeaponBehaviour pistol = Weapon("Pistol", "Gun", Around(0), new Vector3(0.3f, 0.2f, 0.6f), 25, 0.2f, 100, 12);
		pistol.knockbackForce = 3;
		WeaponBehaviour rifle = Weapon("Rifle", "Gun", Around(30), new Vector3(0.3f, 0.2f, 0.6f), 15, 0.1f, 100, 30);
		rifle.isAutomatic = true;
		WeaponBehaviour shotgun = Weapon("Shotgun", "Shotgun", Around(-30), new Vector3(0.3f, 0.2f, 0.6f), 0, 0.8f, 30, 6);
		shotgun.pelletsPerBullet = 8;
		shotgun.pelletSpreadAmount = 0.05f;
		shotgun.pelletDamage = 10;
		shotgun.knockbackForce = 0.5f;
		shotgun.full_pump_sound = pumpSound;
		shotgun.open_pump_sound = openPump;
		shotgun.close_pump_sound = closePump;
		// Set after Weapon, which gives every weapon the shared shot, so the knife's own stab
		// sound replaces it.
		Weapon("Knife", "Knife", Around(60), new Vector3(0.2f, 0.2f, 0.5f), 50, 0.5f, 2, 0).shot = Sound("stab", 0.3f);
		WeaponBehaviour grenade = Weapon("Grenade", "Grenade", Around(-60), new Vector3(0.2f, 0.2f, 0.2f), 100, 0, 0, 0);
		grenade.timetolive = 3;
		grenade.radius = 10;
		grenade.shot = explosion;
		grenade.ExplosionEffect = explosionEffect;

		// The enemies stand ahead, facing away from the player.
		Enemy(new Vector3(-3, 0, 12));
		Enemy(new Vector3(3, 0, 12));

		GameObject gm = new GameObject("GameMaster") { tag = "GameMaster" };
		GeneralScript gs = gm.AddComponent<GeneralScript>();
		gs.levelgui = Label(gm.transform, "LevelIntro", "Level 2: clear the level of enemies").gameObject;
		gs.playerGUI = Child("PlayerGUI", gm.transform, Vector3.zero);
		Label(gs.playerGUI.transform, "HUD", "").gameObject.AddComponent<GUITextController>().ps = ps;
		hm.healthBar = Child("HealthBar", gs.playerGUI.transform, new Vector3(320, 20, 0));
		hm.healthBar.AddComponent<Image>();
		gs.diedGUI = Label(gm.transform, "Died", "You died").gameObject;
		gs.diedGUI.SetActive(false);
		gs.levelCompletedGUI = Label(gm.transform, "LevelCompleted", "Level completed").gameObject;
		gs.levelCompletedGUI.SetActive(false);

		ps.wsGUIcGO = new GameObject("WeaponLabel");
		ps.wsGUIcGO.AddComponent<worldSpaceGUIController>().weapontext = ps.wsGUIcGO.AddComponent<Text>();
		ps.wsGUIcGO.SetActive(false);
	}

	static void Enemy(Vector3 position) {
		// The Rigidbody makes the physics step drop the enemy under gravity, and it also keeps
		// CharacterController.Move from treating the enemy as a wall.
		GameObject enemy = Box("Enemy", "Enemy", position, new Vector3(0.8f, 2, 0.6f));
		enemy.AddComponent<Rigidbody>();
		enemy.AddComponent<enemyMovement>();
		enemy.AddComponent<healthManager>();
		// The gun sticks out of the enemy's box, so that it can be seen once dropped.
		WeaponBehaviour gun = Weapon("EnemyRifle", "Gun", position + new Vector3(0, 0.5f, 0), new Vector3(0.2f, 0.2f, 1.2f), 5, 0.4f, 100, 10);
		gun.isAutomatic = true;
		gun.transform.parent = enemy.transform;
		enemy.AddComponent<enemyShooting>().currentWeapon = gun.gameObject;
		Child("BlobShadow", enemy.transform, position).AddComponent<blopShadowController>();
	}

	// A weapon that can be picked up, with its three parts and the point it fires from.
	static WeaponBehaviour Weapon(string name, string tag, Vector3 position, Vector3 size, float damage, float cooldown, float gunRange, float clipSize) {
		GameObject go = Box(name, tag, position, size);
		go.layer = 8;
		go.AddComponent<Rigidbody>();
		WeaponBehaviour wb = go.AddComponent<WeaponBehaviour>();
		wb.name = name;
		wb.damage = damage;
		wb.cooldown = cooldown;
		wb.gunRange = gunRange;
		wb.clipSize = wb.currentClipSize = clipSize;
		wb.reloadSpeed = 1.5f;
		wb.recoilAmount = 0.1f;
		wb.knockbackForce = 2;
		// Child takes world positions, so all three parts sit at the weapon's pivot.
		wb.parts = new GameObject[] { Child("Body", go.transform, position), Child("Grip", go.transform, position), Child("Sight", go.transform, position) };
		// Halfway up the box and on its front face, for an unturned weapon: the pistol at (0, 0,
		// 1.6), 0.6 deep, fires from (0, 0.1, 1.9).
		wb.WeaponPoint = Child("WeaponPoint", go.transform, position + new Vector3(0, size.y / 2, size.z / 2));
		wb.shot = shot;
		wb.Empty_magazine = emptyMagazine;
		wb.weapon_reload_sound = reloadSound;
		wb.weapon_hit_ground = hitGround;
		wb.BulletHole = bulletHole;
		wb.SmokePuff = smokePuff;
		wb.MuzzleFlash = muzzleFlash;
		wb.GunShot = gunShot;
		return wb;
	}

	/// <summary>
	/// Turns the point 1.6 ahead about y; Around(30) gives about (0.80, 0, 1.39), so positive
	/// angles lie toward +x.
	/// </summary>
	static Vector3 Around(float angle) {
		return Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, 1.6f);
	}

	static GameObject Box(string name, string tag, Vector3 position, Vector3 size, bool character = false) {
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		Collider box = character ? go.AddComponent<CharacterController>() : go.AddComponent<BoxCollider>();
		// Raising the centre by half the height puts the pivot on the bottom face: the wall at y
		// 0, 3 high, spans y 0 to 3.
		box.center = new Vector3(0, size.y / 2, 0);
		box.size = size;
		return go;
	}

	static GameObject Child(string name, Transform parent, Vector3 position) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// The parent is already set, so the setter reads this as a world position and stores the
		// offset from the parent.
		go.transform.position = position;
		return go;
	}

	static GameObject Sound(string name, float length) {
		GameObject go = new GameObject(name);
		// The AudioSource marks these as sounds: Instantiate reports a copy of one as a sound, and
		// Game.Show leaves such copies out.
		go.AddComponent<AudioSource>().clip = new AudioClip { name = name, length = length };
		return go;
	}

	static Text Label(Transform parent, string name, string text) {
		Text label = Child(name, parent, Vector3.zero).AddComponent<Text>();
		label.text = text;
		return label;
	}

	// A panel with its title and a button for each method, labelled with the method's name.
	static GameObject Panel(string name, string title, params Action[] presses) {
		GameObject panel = new GameObject(name);
		Label(panel.transform, "Title", title);
		foreach (Action press in presses) {
			// The label object itself is the key; Back is made once per panel, and Click takes the
			// first one named Back that is active.
			buttons[Label(panel.transform, press.Method.Name, press.Method.Name).gameObject] = press;
		}
		return panel;
	}
}
