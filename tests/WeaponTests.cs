/*
 * Checks each weapon in the player's hands through the Playing harness: shots, damage and push,
 * automatic fire, pellets, reloads, the knife's range and cooldown, the grenade fuse and blast,
 * dropping and the gun's pose. Weapons are taken by the angle where they lie, frames are played,
 * and results are read from health, ammo, positions, the HUD, the heard list and which clones
 * exist.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : Playing {

	/// <summary>
	/// True if any object of the scene has the name, used to see which effect clones a shot made.
	/// </summary>
	bool Made(string name) {
		return Engine.objects.Any(o => o.name == name);
	}

	[Fact]
	public void Shooting_hits_and_pushes_an_enemy_once_a_press_with_effects() {
		Level();
		Take(0);
		GameObject enemy = Put(Enemies()[0], 0, 5);
		Play("Fire2*30");
		heard.Clear();
		Play("Fire1,Fire2");
		Assert.Equal(75, Health(enemy));
		Assert.Contains("sound shot", heard);
		Assert.True(Made("MuzzleFlash(Clone)") && Made("BulletHole(Clone)") && Made("SmokePuff(Clone)") && Made("GunShot(Clone)"));
		// Fire1 stays held from the line before, so no new press fires and the clip keeps 11.
		Play("Fire1,Fire2*30");
		Assert.Contains("Ammo: 11", Hud);
		float z = enemy.transform.position.z;
		Assert.True(z > 5);
		// Turned to face the player now, it is still pushed away from him.
		Play("Fire2", "Fire1,Fire2", "Fire2");
		Assert.True(enemy.transform.position.z > z);
	}

	[Fact]
	public void Automatic_gun_fires_while_held_and_clicks_once_when_empty() {
		Level();
		Take(30);
		Play("Fire1*60");
		Assert.InRange(Ammo("Rifle"), 19, 21);
		Play("Fire1*200");
		Assert.Equal(0, Ammo("Rifle"));
		Assert.Equal(1, Heard("sound empty_magazine"));
		// Releasing and pressing again clicks once more.
		Play("", "Fire1");
		Assert.Equal(2, Heard("sound empty_magazine"));
		Play("", "Reload", "*100", "Fire1*60");
		Assert.InRange(Ammo("Rifle"), 19, 21);
	}

	[Fact]
	public void Shotgun_fires_its_pellets_with_one_shot_and_pump_sound_a_press() {
		Level();
		Take(-30);
		Play("Fire2*30");
		heard.Clear();
		Play("Fire1,Fire2");
		Assert.Equal(1, Heard("sound shot"));
		Assert.Equal(1, Heard("sound full_pump"));
		// One press spends one shell of six, with one shot and one pump sound.
		Assert.Equal(5, Ammo("Shotgun"));
		GameObject enemy = Put(Enemies()[0], 0, 3);
		Play("Fire2*50", "Fire1,Fire2");
		// At three units, 8 pellets of 10 damage each hit: 100 - 80 = 20.
		Assert.Equal(100 - 8 * 10, Health(enemy));
	}

	[Fact]
	public void Reload_refills_the_clip_once_reload_speed_has_passed() {
		Level();
		Take(0);
		Play("Fire1", "*12", "Fire1", "*12");
		Play("Reload", "*80");
		Assert.Contains("sound reload", heard);
		Assert.Equal(10, Ammo("Pistol"));
		Play("*20");
		// The clip fills between 80 and 100 frames after Reload.
		Assert.Equal(12, Ammo("Pistol"));
	}

	[Fact]
	public void Shotgun_loads_a_shell_a_second_until_fire_or_aim_stops_it() {
		Level();
		Take(-30);
		Play("Fire1", "*50", "Fire1", "*50", "Fire1", "*50");
		Play("Reload");
		// Reload adds a shell at once, then one each second: none has come after 50 frames.
		Assert.Equal(4, Ammo("Shotgun"));
		Play("*50");
		Assert.Equal(4, Ammo("Shotgun"));
		Play("*15", "Fire2", "*120");
		Assert.Equal(5, Ammo("Shotgun"));
		Assert.Contains("sound close_pump", heard);
		Play("Fire1", "*50", "Reload");
		Assert.Equal(5, Ammo("Shotgun"));
		Play("Fire1", "*120");
		Assert.Equal(4, Ammo("Shotgun"));
		Play("Reload", "*180");
		// From 4, one shell at once and one a second later fill the six.
		Assert.Equal(6, Ammo("Shotgun"));
	}

	[Fact]
	public void Knife_stabs_within_its_range_once_a_cooldown() {
		Level();
		Take(60);
		GameObject enemy = Put(Enemies()[0], 0.5f, 3.5f);
		Play("Fire1");
		Assert.Equal(100, Health(enemy));
		Put(enemy, 0.5f, 1.5f);
		Play("Fire1*20");
		Assert.Equal(100, Health(enemy));
		// The miss at the first press starts a cooldown that ends between 21 and 36 frames, then
		// one stab takes 50.
		Play("Fire1*15");
		Assert.Equal(50, Health(enemy));
	}

	[Fact]
	public void Grenade_fuse_runs_from_the_press_and_it_explodes_where_thrown() {
		Level();
		Take(-60);
		Play("Fire1*60", "");
		Assert.StartsWith("Weapon: none", Hud);
		Play("*60");
		Assert.True(Find("Grenade").transform.position.z > 3);
		Play("*55");
		Assert.True(Made("Grenade"));
		Play("*10");
		// Gone between 176 and 186 frames after the press, about three seconds.
		Assert.False(Made("Grenade"));
		Assert.Contains("sound explosion", heard);
		// Held past its fuse, it goes off in hand and leaves the hands free.
		Game.Begin();
		Level();
		Take(-60);
		Play("Fire1*200", "");
		Put(Find("Pistol"), 0, 1.6f);
		Take(0);
		Assert.StartsWith("Weapon: Pistol", Hud);
	}

	[Fact]
	public void Grenade_damage_falls_off_with_distance_a_wall_blocks_it_and_weapons_are_pushed() {
		Level();
		Take(-60);
		Play("Fire1", "", "*60");
		Find("Grenade").transform.position = new Vector3(-5, 0, 3.5f);
		GameObject[] enemies = Enemies();
		Put(enemies[0], -1, 3.5f);
		Put(enemies[1], -5, 7.5f);
		GameObject rifle = Put(Find("Rifle"), -5, 2);
		Play("*150");
		// Both enemies are 4 units from the grenade: the first loses 60, the second, as far off,
		// none.
		Assert.Equal(40, Health(enemies[0]), 2);
		Assert.Equal(100, Health(enemies[1]));
		Assert.True(rifle.transform.position.z < 1.9f);
	}

	[Fact]
	public void Dropping_tosses_the_weapon_forward_to_be_picked_up_again() {
		Level();
		Take(0);
		Play("Reload", "Drop");
		Assert.StartsWith("Weapon: Pistol", Hud);
		Play("*100");
		heard.Clear();
		Play("Drop", "*60");
		Assert.StartsWith("Weapon: none", Hud);
		Vector3 lying = Find("Pistol").transform.position;
		Assert.True(lying.z > 2 && lying.y == 0);
		Assert.Contains("sound weapon_hit_ground", heard);
		Put(Player, lying.x, lying.z - 1.6f);
		Play("Mouse Y=-45", "Use");
		Assert.StartsWith("Weapon: Pistol", Hud);
	}

	[Fact]
	public void Weapon_in_hand_sits_at_the_hip_moves_onto_the_sight_and_kicks_back() {
		Level();
		Take(0);
		Transform gun = Find("Pistol").transform, eye = Camera.main.transform;
		// At the hip the gun sits 0.5 right, 0.7 down and 0.5 ahead of the eye.
		Assert.True(Vector3.Distance(new Vector3(0.5f, -0.7f, 0.5f), gun.position - eye.position) < 0.01f);
		Play("Fire2*60");
		Vector3 aim = gun.position - eye.position;
		Assert.True(Vector3.Distance(new Vector3(0, 0, 0.5f), aim) < 0.01f);
		Play("Fire1,Fire2");
		Assert.True((gun.position - eye.position).z < aim.z - 0.02f);
		Play("Fire2*60");
		Assert.True(Vector3.Distance(aim, gun.position - eye.position) < 0.01f);
		Play("Vertical=1*20");
		Assert.NotEqual(0.5f, (gun.position - eye.position).x, 2);
	}
}
