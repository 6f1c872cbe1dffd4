/*
 * Plays the menu and Level_002 through the Playing harness and checks panels, scene loads, cursor
 * state, walking speeds and limits, pickup, HUD text, the crosshair, player damage and the death
 * area. Walked restarts the game for each measurement, so every speed ratio compares runs from the
 * same start.
 */
using UnityEngine;
using Xunit;

public class GameTests : Playing {

	[Fact]
	public void Menu_buttons_switch_panels_play_and_quit() {
		Play("click Options");
		Assert.True(Shown("OptionsPanel"));
		Assert.False(Shown("MainPanel"));
		Play("click Info");
		Assert.True(Shown("InfoPanel"));
		Assert.False(Shown("OptionsPanel"));
		Play("click Back");
		Assert.True(Shown("OptionsPanel"));
		Assert.False(Shown("InfoPanel"));
		Play("click Back", "click Info");
		Assert.True(Shown("MainPanel"));
		// Info sits only on the options panel, so clicking it from the main panel is reported and
		// changes nothing.
		Assert.Contains("no button Info on screen", heard);
		Play("click Quit");
		Assert.True(Engine.quit);
		// Quitting ends the game, so it is begun again before Play can be clicked.
		Game.Begin();
		Play("click Play");
		Assert.Contains("scene Level_002", heard);
	}

	[Fact]
	public void Level_intro_hides_after_two_seconds_and_escape_goes_back_to_the_menu() {
		Level();
		// Still shown at 110 frames and hidden by 120, which is two seconds if sixty frames make a
		// second, as Walked assumes.
		Play("*110");
		Assert.True(Shown("LevelIntro"));
		Play("*10");
		Assert.False(Shown("LevelIntro"));
		Play("Escape");
		Assert.Contains("scene MainMenu", heard);
		Assert.True(Cursor.visible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
	}

	[Fact]
	public void Level_completes_when_every_enemy_is_dead() {
		Level();
		Take(0);
		GameObject[] enemies = Enemies();
		// The second enemy is parked out of the firing line while the first is shot at (0, 5).
		Put(enemies[1], 8, 25);
		foreach (GameObject enemy in enemies) {
			Put(enemy, 0, 5);
			Play("Fire2*30");
			for (int i = 0; i < 4; i++) {
				Play("Fire1,Fire2", "Fire2*12");
			}
			Assert.Equal(0, Health(enemy));
			Put(enemy, -8, 25);
		}
		Assert.True(Shown("LevelCompleted"));
		Assert.False(Shown("PlayerGUI"));
		Play("*100");
		Assert.DoesNotContain("scene MainMenu", heard);
		Play("*15");
		Assert.Contains("scene MainMenu", heard);
	}

	[Fact]
	public void Moving_walks_where_the_player_faces_with_steps_and_head_bob() {
		Level();
		Play("Mouse X=90", "Vertical=1*60");
		Vector3 at = Player.transform.position;
		Assert.True(at.x > 3);
		Assert.Equal(0, at.z, 3);
		// One step per 1.7 units walked: at x = 5.1 this allows 2 or 3 steps.
		Assert.InRange(Heard("sound step"), (int)(at.x / 1.7f) - 1, (int)(at.x / 1.7f));
		Assert.NotEqual(0, Camera.main.transform.localPosition.x, 3);
	}

	[Fact]
	public void Moving_is_slower_backwards_walking_aiming_and_holding_a_gun() {
		float forward = Walked("Vertical=1");
		Assert.InRange(Walked("Vertical=-1") / forward, 0.4f, 0.45f);
		Assert.InRange(Walked("Vertical=1,Horizontal=1") / forward, 0.8f, 0.9f);
		Assert.InRange(Walked("Vertical=1,Walk") / forward, 0.49f, 0.51f);
		Assert.InRange(Walked("Vertical=1,Fire2") / forward, 0.29f, 0.31f);
		float pistol = Walked("Vertical=1", 0);
		// Empty hands walk about 1.15 times as far as with the pistol; the weapon lying at 60, the
		// one taken in the knife test, walks at the empty-hand speed.
		Assert.InRange(forward / pistol, 1.14f, 1.16f);
		Assert.InRange(Walked("Vertical=1", 60) / pistol, 1.14f, 1.16f);
	}

	// Distance walked in a second from the start of a new level, with a weapon in hand if one is
	// named by where it lies.
	float Walked(string input, float? weapon = null) {
		Game.Begin();
		Level();
		if (weapon != null) {
			Take(weapon.Value);
		}
		Vector3 from = Player.transform.position;
		Play(input + "*60");
		return Vector3.Distance(from, Player.transform.position);
	}

	[Fact]
	public void Moving_looks_jumps_zooms_and_stops_at_walls() {
		Level();
		Play("Mouse Y=-200");
		// Pitch is clamped: far more than 90 degrees down stops at 90, and up stops at 270, that
		// is -90.
		Assert.Equal(90, Camera.main.transform.localEulerAngles.x, 1);
		Play("Mouse Y=200");
		Assert.Equal(270, Camera.main.transform.localEulerAngles.x, 1);
		Play("Mouse Y=90", "Fire2*60");
		Assert.True(Camera.main.fieldOfView < 45);
		// A jump while aiming is ignored, so the player stays on the floor.
		Play("Fire2,Jump", "Fire2*10");
		Assert.Equal(0, Player.transform.position.y);
		Play("*60");
		Assert.True(Camera.main.fieldOfView > 55);
		Play("Jump", "*10");
		Assert.True(Player.transform.position.y > 0.3f);
		heard.Clear();
		Play("*60");
		Assert.Equal(0, Player.transform.position.y);
		Assert.Contains("sound land", heard);
		Put(Player, -5, 3);
		Play("Vertical=1*120");
		// Starting at z = 3, two seconds of walking end against a wall between z = 5 and 5.25.
		Assert.InRange(Player.transform.position.z, 5f, 5.25f);
		// Off a ledge after the landing, the fall starts from rest.
		Put(Player, 10, 0, 90);
		Play("Vertical=1*10");
		Assert.InRange(Player.transform.position.y, -0.1f, -0.001f);
	}

	[Fact]
	public void Picking_up_shows_the_label_and_takes_the_weapon_in_reach() {
		Level();
		Play("Use");
		Assert.StartsWith("Weapon: none", Hud);
		Play("Mouse Y=-45");
		Assert.True(Shown("WeaponLabel"));
		Assert.Equal("Pistol\nAmmo: 12", TextOf("WeaponLabel"));
		Play("Mouse Y=45");
		Assert.False(Shown("WeaponLabel"));
		Play("Mouse Y=-45", "Use");
		Assert.StartsWith("Weapon: Pistol", Hud);
		// Turned 30 degrees to where the rifle lies, Use with full hands keeps the pistol.
		Play("Mouse X=30", "Use");
		Assert.StartsWith("Weapon: Pistol", Hud);
	}

	[Fact]
	public void Hud_shows_weapon_ammo_or_fuse_and_health() {
		Level();
		Assert.Equal("Weapon: none\nAmmo: 0\nHealth: 100", Hud);
		Take(0);
		Assert.Equal("Weapon: Pistol\nAmmo: 12\nHealth: 100", Hud);
		Game.Begin();
		Level();
		// -60 is where the grenade lies; holding fire shows its fuse instead of ammo.
		Take(-60);
		Play("Fire1*60");
		Assert.Equal("Weapon: Grenade\nFuseTimer: 2\nHealth: 100", Hud);
	}

	[Fact]
	public void Crosshair_is_drawn_at_the_centre_only_with_empty_hands() {
		Level();
		var label = Assert.Single(GUI.labels);
		Assert.Equal("crosshair", label.image.name);
		Assert.Equal(new Rect(318, 238, 50, 50), label.position);
		Take(0);
		Assert.Empty(GUI.labels);
	}

	[Fact]
	public void Player_hit_loses_health_moves_the_bar_and_dies_at_zero() {
		Level();
		healthManager hm = Player.GetComponent<healthManager>();
		Put(Enemies()[0], -1, 4, 180);
		Put(Enemies()[1], 1, 4, 180);
		for (int i = 0; i < 60 && hm.Health == 100; i++) {
			Play("");
		}
		float health = hm.Health;
		Play("");
		Assert.Contains("sound gethit", heard);
		// The bar shifts 3 units left of 320 per health point lost; at 75 health it sits at 245.
		Assert.Equal(320 - 3 * (100 - health), Find("HealthBar").transform.position.x, 2);
		for (int i = 0; i < 900 && !hm.isPlayerDead; i++) {
			Play("");
		}
		Assert.True(Shown("Died"));
		Assert.False(Shown("PlayerGUI"));
		Assert.True(Cursor.visible);
		Play("*125");
		Assert.Contains("scene Level_002", heard);
		Assert.Equal(100, Health(Player));
		hm = Player.GetComponent<healthManager>();
		// heal works after the reload and goes past 100: 100 becomes 110.
		hm.heal();
		Play("");
		Assert.EndsWith("Health: 110", Hud);
	}

	[Fact]
	public void Falling_onto_the_death_area_sends_only_the_player_to_the_menu() {
		Level();
		Find("Pistol").transform.position = new Vector3(15, 0, 0);
		Play("*150");
		// The pistol dropped at x = 15 lands on the death area; it is logged but does not end the
		// level.
		Assert.Contains("log TAALLA", heard);
		Assert.Contains("log Gun", heard);
		Assert.DoesNotContain("scene MainMenu", heard);
		Play("Mouse X=90", "Vertical=1*300");
		Assert.Contains("scene MainMenu", heard);
		Assert.True(Cursor.visible);
	}
}
