/*
 * Drives enemies through the Playing harness: each test enters the level, places an enemy with Put
 * and advances frames with Play. It then checks the enemy's turn, the player's health, the gun's
 * clip, the canSeePlayer flag, the kill count or the blob shadow.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : Playing {

	[Fact]
	public void Enemy_facing_the_player_turns_to_him_shoots_and_reloads() {
		Level();
		GameObject enemy = Put(Enemies()[1], 3, 12, 180);
		WeaponBehaviour gun = enemy.GetComponent<enemyShooting>().currentWeapon.GetComponent<WeaponBehaviour>();
		Play("*30");
		// 194 is the yaw from (3, 12) toward the origin: 180 plus atan(3/12), about 14 degrees.
		Assert.Equal(194, enemy.transform.rotation.eulerAngles.y, 0);
		Assert.True(Health(Player) < 100);
		Play("*270");
		Assert.Equal(0, gun.currentClipSize);
		Assert.Contains("sound empty_magazine", heard);
		Play("*130");
		Assert.True(gun.currentClipSize > 0);
	}

	[Fact]
	public void Enemy_sees_only_inside_its_view_with_a_clear_line_or_when_shot() {
		Level();
		GameObject enemy = Enemies()[1];
		Play("*30");
		Assert.False(enemy.GetComponent<enemyMovement>().canSeePlayer);
		Put(Player, -5, 3);
		Put(enemy, 3, 12, 180);
		Play("*5");
		Assert.True(enemy.GetComponent<enemyMovement>().canSeePlayer);
		// Behind it, out of its view, the player is lost again.
		Put(Player, 3, 20);
		Play("*5");
		Assert.False(enemy.GetComponent<enemyMovement>().canSeePlayer);
		Put(Player, -5, 3);
		// Straight ahead at the same range but not seen, so something on that line blocks the
		// view.
		Put(enemy, -5, 12, 180);
		Play("*5");
		Assert.False(enemy.GetComponent<enemyMovement>().canSeePlayer);
		Put(Player, 0, 0);
		Put(enemy, 3, 4);
		Take(0);
		// Mouse X=36.87 faces the player toward (3, 4), since atan(3/4) is 36.87 degrees; the hit
		// enemy then turns back, 180 + 36.87 = 216.87.
		Play("Mouse X=36.87", "Fire2*30", "Fire1,Fire2", "*5");
		Assert.True(enemy.GetComponent<enemyMovement>().canSeePlayer);
		Assert.Equal(216.87, enemy.transform.rotation.eulerAngles.y, 0);
	}

	[Fact]
	public void Dead_enemy_is_counted_once_stops_and_drops_its_gun_to_be_picked_up() {
		Level();
		Take(0);
		GameObject enemy = Put(Enemies()[0], 0, 5);
		GameObject gun = enemy.GetComponent<enemyShooting>().currentWeapon;
		Play("Fire2*30");
		for (int i = 0; i < 5; i++) {
			// Aimed pistol shots of 25 each kill in four; the fifth lands on the dead enemy and
			// must not count it again.
			Play("Fire1,Fire2", "Fire2*12");
		}
		Assert.Equal(0, Health(enemy));
		Assert.Equal(1, Find("GameMaster").GetComponent<GeneralScript>().enemyCount);
		Assert.False(enemy.GetComponent<enemyMovement>().enabled);
		Play("Drop", "*60");
		Assert.Null(gun.transform.parent);
		Assert.Equal(0, gun.transform.position.y);
		Put(Player, gun.transform.position.x, gun.transform.position.z);
		Play("Mouse Y=-90", "Use");
		Assert.StartsWith("Weapon: EnemyRifle", Hud);
	}

	[Fact]
	public void Blob_shadow_follows_its_enemy_and_faces_down() {
		Level();
		GameObject enemy = Put(Enemies()[0], 2, 8, 90);
		Play("");
		Transform shadow = Find("BlobShadow").transform;
		Assert.Equal(enemy.transform.position, shadow.position);
		Assert.Equal(Vector3.down, shadow.forward);
		Assert.Equal(enemy.transform.forward, shadow.rotation * Vector3.up);
	}
}
