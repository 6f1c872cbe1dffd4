/*
 * Gives an enemy a gun that it holds, reloads and fires at the player. Start turns off the
 * weapon's collider, WeaponBehaviour and gravity, and each living frame keeps the last two off and
 * pins the weapon half a unit above the enemy. When enemyMovement reports death, the weapon is
 * unparented, those three are switched back on, and this script disables itself. Firing runs only
 * while enemyMovement sees the player and the player's healthManager is not dead. It uses a
 * cooldown, a clip count and a reload deadline kept here, and raycasts that damage the player and
 * push rigidbodies.
 */
using UnityEngine;

public class enemyShooting : MonoBehaviour {

	public GameObject currentWeapon;
	
	private enemyMovement em;

	private WeaponBehaviour wb;

	private healthManager playerhm;


	[HideInInspector]
	public bool reloading = false;
	/// <summary>
	/// Time.time at which the running reload ends; reload() refills the clip once it passes.
	/// </summary>
	private float timer = 0;

	/// <summary>
	/// Seconds before the next shot can fire. It is counted down only inside shoot(), so it pauses
	/// while the player is unseen.
	/// </summary>
	private float cdRemaining = 0;

	/// <summary>
	/// Recoil build-up: rises by ten times the frame time per shot and falls by 1.5 times the frame
	/// time when no shot fires; calculateSpread widens the spread as it grows.
	/// </summary>
	private float timeshot = 0;

	private Vector3 hitPoint;

	void Start () {
		em = GetComponent<enemyMovement> ();
		playerhm = GameObject.FindGameObjectWithTag ("Player").GetComponent<healthManager> ();
		if (currentWeapon != null){
			currentWeapon.GetComponent<BoxCollider>().enabled = false;
			currentWeapon.GetComponent<WeaponBehaviour>().enabled = false;
			currentWeapon.GetComponent<Rigidbody>().useGravity = false;
			wb = currentWeapon.GetComponent<WeaponBehaviour>();
		}
	}

	// Update is called once per frame
	void Update () {
		if (currentWeapon != null) {
			if(wb!=null){
				wb = currentWeapon.GetComponent<WeaponBehaviour>();
			}
			if (!em.isDead) {
				// Each frame the weapon's own behaviour and gravity are forced off while the enemy
				// holds it.
				if(currentWeapon.GetComponent<BoxCollider>().enabled){
					wb.enabled = false;
				}
				if (wb.enabled){
					wb.enabled = false;
				}
				if (currentWeapon.GetComponent<Rigidbody>().useGravity){
					currentWeapon.GetComponent<Rigidbody>().useGravity = false;
				}
				PositiontheWeapon ();
	
				reload ();
				if (em.canSeePlayer == true && playerhm.isPlayerDead==false) {
					shoot ();
				}
			} 
			else {
				enabled=false;
				// Detached and under gravity with its collider on, the weapon falls free of the
				// dead enemy.
				currentWeapon.transform.parent=null;
				wb.enabled = true;
				currentWeapon.GetComponent<BoxCollider>().enabled = true;
				currentWeapon.GetComponent<Rigidbody>().useGravity = true;
			}
		}
	}


	void PositiontheWeapon() {
		if (currentWeapon!=null){
			currentWeapon.transform.position = new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z);
			// Matches the enemy's rotation, so the weapon and its WeaponPoint face where the enemy
			// has turned.
			currentWeapon.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
		}
	}
	
	void reload() {
		if (reloading){
			if(Time.time > timer){
				reloading = false;
				wb.currentClipSize = wb.clipSize;
			}
		}
	}
	
	void shoot() {
		// The cooldown only counts down while non-negative, so it stops at or just below zero.
		if (cdRemaining >= 0) {
			cdRemaining -= Time.deltaTime;

		}
		// On an empty clip this plays the empty sound, starts a reload and clears isAutomatic
		// until the next shot restores saveIsAutomatic. The reload lasts reloadSpeed seconds, two
		// more for a Shotgun-tagged weapon, e.g. reloadSpeed 1.5 at Time.time 10 ends at 13.5 for
		// a shotgun.
		if (wb.currentClipSize == 0 && !reloading && cdRemaining <= 0) {
			cdRemaining = wb.cooldown;
			if (wb.isAutomatic){
				wb.isAutomatic = false;
			}
			Destroy (Instantiate (wb.Empty_magazine, transform.position, Quaternion.identity), wb.Empty_magazine.GetComponent<AudioSource> ().clip.length);
			if (reloading == false) {
				if(currentWeapon.tag=="Shotgun"){
					timer = Time.time + wb.reloadSpeed + 2f;
					reloading = true;
				}
				else{
					timer = Time.time + wb.reloadSpeed;
					reloading = true;
				}
			}
		}
		
		// A shot needs the cooldown spent, rounds left and no reload running; each shot uses one
		// round.
		if (cdRemaining <= 0 && wb.currentClipSize != 0 && reloading == false) {
			cdRemaining = wb.cooldown;
			wb.currentClipSize --;

			// At 60 fps each shot adds about 0.17. The first shot, at 0.17, uses the second spread
			// band, the second, at 0.33, uses the third, and the third, at 0.5, uses the widest.
			timeshot += Time.deltaTime *10;


			if(wb.isAutomatic != wb.saveIsAutomatic){
				wb.isAutomatic = wb.saveIsAutomatic;
			}

			RaycastHit hitInfo;
			// A shotgun casts pelletsPerBullet rays, each dealing pelletDamage. Each ray is tilted
			// from the barrel's forward by random world-axis x and y offsets up to
			// pelletSpreadAmount. Flash and sounds play once after the loop because weaponFX skips
			// them for shotguns.
			if (wb.tag == "Shotgun") {
				for (int i = 0; i < wb.pelletsPerBullet; i++) {
					Ray pelletRay = new Ray (wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.forward + new Vector3 (Random.Range (-wb.pelletSpreadAmount, wb.pelletSpreadAmount), Random.Range (-wb.pelletSpreadAmount, wb.pelletSpreadAmount), 0));
					RaycastHit pelletHitInfo;
					if (Physics.Raycast (pelletRay, out pelletHitInfo, wb.gunRange)) {
						hitPoint = pelletHitInfo.point;
						GameObject HitGO = pelletHitInfo.collider.gameObject;
						
						// GetComponentInParent checks the hit object first, so this tag is the hit
						// collider's own, and damage goes to the nearest healthManager up its
						// hierarchy.
						if (HitGO.GetComponentInParent<Transform> ().tag == "Player") {
							HitGO.GetComponentInParent<healthManager> ().takeDamage (wb.pelletDamage);
						}
						if (HitGO.GetComponent<Rigidbody> () != null) {
							// Knockback pushes along the enemy's facing, not along the pellet's
							// ray.
							HitGO.GetComponent<Rigidbody>().AddForce ((transform.rotation * Vector3.forward) * wb.knockbackForce, ForceMode.Impulse);
						}
						weaponFX (hitPoint, pelletHitInfo);
						
					} else {
						// On a miss the tracer still runs to the ray's full-range end, and the
						// default hit info carries a zero point and normal.
						hitPoint = pelletRay.origin + pelletRay.direction * wb.gunRange;
						weaponFX (hitPoint, pelletHitInfo);
					}
				}
				if(wb.MuzzleFlash != null){
					Destroy (Instantiate (wb.MuzzleFlash, wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.rotation), 0.2f);
				}
				if(wb.shot != null){
					wb.shot.GetComponent<AudioSource>().pitch = Random.Range(0.98f, 1.02f);
					Destroy(Instantiate (wb.shot,transform.position,Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);	
				}
				if (wb.full_pump_sound != null) {
					Destroy (Instantiate (wb.full_pump_sound, transform.position, Quaternion.identity), wb.full_pump_sound.GetComponent<AudioSource> ().clip.length);
				}
				if(wb.wallHit!=null){
					Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity),wb.wallHit.GetComponent<AudioSource>().clip.length);
				}
			} 
			
			if (wb.tag != "Shotgun") {
				// Other weapons cast one ray along the spread direction, with recoil build-up
				// already added for this shot.
				Ray bulletRay = new Ray (wb.WeaponPoint.transform.position, calculateSpread (timeshot));
				if (Physics.Raycast (bulletRay, out hitInfo, wb.gunRange)) {
					hitPoint = hitInfo.point;
					GameObject HitGO = hitInfo.collider.gameObject;
					if (HitGO.GetComponentInParent<Transform> ().tag == "Player") {
						HitGO.GetComponentInParent<healthManager> ().takeDamage (wb.damage);
					}
					
					if (HitGO.GetComponent<Rigidbody> () != null) {
						HitGO.GetComponent<Rigidbody>().AddForce ((transform.rotation * Vector3.forward) * wb.knockbackForce, ForceMode.Impulse);
					}
					weaponFX (hitPoint, hitInfo);
				} else {
					hitPoint = bulletRay.origin + bulletRay.direction * wb.gunRange;
					weaponFX (hitPoint, hitInfo);
				}
			}
		} else {
			
			// This branch only runs when the clip is empty or a reload is running, since the
			// cooldown must be spent. Recoil build-up therefore eases only then.
			if (timeshot > 0 && cdRemaining <= 0) {
				
				timeshot -= Time.deltaTime*1.5f;
			}
			
			if (timeshot < 0) {
				timeshot = 0;
			}
		}
	}
	
	
	
	/// <summary>
	/// Called once per ray, so a shotgun applies recoil once per pellet. The flash and sound clips
	/// here are skipped for shotguns, which play them once in shoot().
	/// </summary>
	void weaponFX(Vector3 hitPoint, RaycastHit hitInfo) {
		wb.recoil (wb.recoilAmount);
		if(wb.tag != "Shotgun"){
			if(wb.MuzzleFlash != null){
				Destroy (Instantiate (wb.MuzzleFlash, wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.rotation), 0.2f);
			}
			if(wb.shot != null){
				wb.shot.GetComponent<AudioSource>().pitch = Random.Range(0.98f, 1.02f);
				Destroy(Instantiate (wb.shot,transform.position,Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);	
			}
			if(wb.wallHit!=null){
				Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity),wb.wallHit.GetComponent<AudioSource>().clip.length);
			}
		}
		
		// A zero point and normal marks a miss, so no hole or smoke is made.
		if (hitInfo.point != Vector3.zero && hitInfo.normal != Vector3.zero) {
			
			if (hitInfo.collider != null && wb.BulletHole != null) {
				// Holes on Level-tagged objects stay in world space; on anything else they are
				// parented to the hit transform so they move with it. Both vanish after 10
				// seconds, 0.0005 off the surface.
				if(hitInfo.transform.tag == "Level" ){
					Destroy(Instantiate (wb.BulletHole, hitPoint + hitInfo.normal * 0.0005f, Quaternion.LookRotation(hitInfo.normal)),10);
				}
				else{
					GameObject bulletHole = Instantiate (wb.BulletHole, hitPoint + hitInfo.normal * 0.0005f, Quaternion.LookRotation(hitInfo.normal));
					bulletHole.transform.parent = hitInfo.transform;
					Destroy(bulletHole,10);
				}
			}
			if (wb.SmokePuff != null) {
				
				Quaternion HitRotation = Quaternion.FromToRotation(Vector3.forward, hitInfo.normal);
				
				Destroy (Instantiate (wb.SmokePuff, hitPoint, HitRotation), 1f);
			}
		}
		if (wb.GunShot != null) {
			// The positions are set on wb.GunShot before cloning, so the clone draws from the
			// barrel to hitPoint for 0.1 seconds.
			wb.GunShot.GetComponent<LineRenderer>().SetPosition(0, wb.WeaponPoint.transform.position);
			wb.GunShot.GetComponent<LineRenderer>().SetPosition(1, hitPoint);

			Destroy (Instantiate(wb.GunShot), 0.1f);
		}
	}
	
	/// <summary>
	/// Returns the barrel's forward plus a random offset. Each axis ranges over plus or minus
	/// recoilAmount times a recoil level. If all four levels are zero, defaults of 0.1, 0.15, 0.23
	/// and 0.27 are used. Automatic weapons pick the level by time, with limits 0.15, 0.25 and 0.4;
	/// others always use the first. E.g. recoilAmount 2 at time 0.3 gives each axis within ±0.46.
	/// </summary>
	Vector3 calculateSpread(float time) {
		
		Vector3 spread;
		float am = wb.recoilAmount;
		float rl1, rl2, rl3, rl4;
		if (wb.recoil_level_1 != 0 || wb.recoil_level_2 != 0 || wb.recoil_level_3 != 0 || wb.recoil_level_4 != 0) {
			rl1 = wb.recoil_level_1;
			rl2 = wb.recoil_level_2;
			rl3 = wb.recoil_level_3;
			rl4 = wb.recoil_level_4;
		} else {
			rl1 = 0.1f;
			rl2 = 0.15f;
			rl3 = 0.23f;
			rl4 = 0.27f;
		}
		
		
		if (wb.isAutomatic == true) {
			if (time <= 0.15f) {
				spread = new Vector3 (Random.Range (am * -rl1, am * rl1), Random.Range (am *- rl1, am * rl1), Random.Range (am * -rl1, am * rl1));
			} else if (time <= 0.25f) {
				spread = new Vector3 (Random.Range (am * -rl2, am * rl2), Random.Range (am *- rl2, am * rl2), Random.Range (am * -rl2, am * rl2));
			} else if (time <= 0.4f) {
				spread = new Vector3 (Random.Range (am * -rl3, am * rl3), Random.Range (am *- rl3, am * rl3), Random.Range (am * -rl3, am * rl3));
			} else {
				spread = new Vector3 (Random.Range (am * -rl4, am * rl4), Random.Range (am *- rl4, am * rl4), Random.Range (am * -rl4, am * rl4));
			}
		} else {
			spread = new Vector3 (Random.Range (am * -rl1, am * rl1), Random.Range (am *- rl1, am * rl1), Random.Range (am * -rl1, am * rl1));
		}
		
		spread = wb.WeaponPoint.transform.forward + spread;
		
		return spread;
	}
}
