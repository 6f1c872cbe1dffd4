/*
 * Moves a weapon or thrown item in a first-person scene on each frame. In LateUpdate, a thrown
 * item whose timetolive is under 100 explodes: it pushes nearby rigidbodies, deals distance-scaled
 * damage through healthManager, and then destroys itself. While equipped, the weapon is taken out
 * of physics and placed in front of the camera using the hip-to-aim ratio, bob and recoil offsets.
 * When not equipped, it gets its normal physics back. The public recoil method adds random
 * offsets, which LateUpdate pulls back toward zero.
 */
using UnityEngine;

public class WeaponBehaviour : MonoBehaviour {

	/// <summary>
	/// Camera pitch and yaw as last read in rotateweapon; they are used for placement on the next
	/// frame.
	/// </summary>
	private float targetXRotation ;
	private float targetYRotation ;

	private float targetXRotationV ;
	private float targetYRotationV ;

	public float rotateSpeed = 0.3f;
	public float holdHeight = -0.5f ;
	public float holdSide = 0.5f;
	public float holdDistance = 0.5f;
	private GameObject maincamera ;
	private GameObject player ;
	public float expForce = 50 ;
	public GameObject GunShot;
	public GameObject BulletHole;
	public GameObject SmokePuff;
	public GameObject MuzzleFlash;
	public GameObject ExplosionEffect ;
	public GameObject shot;
	public GameObject wallHit;
	public GameObject Empty_magazine;
	public GameObject weapon_hit_ground;
	public GameObject weapon_reload_sound ;
	public GameObject reload_one_bullet_sound ;
	public GameObject full_pump_sound ;
	public GameObject open_pump_sound ;
	public GameObject close_pump_sound ;

	public string name ;
	public float cooldown ;
	public float damage ;
	public float gunRange ;
	public float clipSize ;
	public float reloadSpeed ;
	public float currentClipSize ;
	public float recoilAmount ;
	public float radius ;
	public float timetolive ;
	[HideInInspector]
	public bool isthrown ;
	public float knockbackForce ;
	public bool isAutomatic ;
	public bool saveIsAutomatic ;
	public float recoil_level_1 ;
	public float recoil_level_2 ;
	public float recoil_level_3 ;
	public float recoil_level_4 ;
	public float pelletsPerBullet ;
	public float pelletSpreadAmount ;
	public float pelletDamage ;
	[HideInInspector]
	public bool isequipped;
	public GameObject[] parts;
	public LayerMask grenadeCanHit ;

	public GameObject WeaponPoint;

	private playerMovement pm;
	private playerShoot ps;

	/// <summary>
	/// SmoothDamp velocity state for ratioHipHold, kept between frames.
	/// </summary>
	private float ratioHipHoldV;
	public float hipToAimSpeed = 0.1f ;
	private float ratioHipHold = 1.0f ;

	public float recoilRecoveryTime = 0.2f ;
	/// <summary>
	/// recoilZMin is the smallest backward kick; the X and Y minimums are fractions of the recoil
	/// amount used for sideways and vertical jitter.
	/// </summary>
	private float recoilZMin = 0.05f ;
	private float recoilXMin = 0.1f ;
	private float recoilYMin = 0.1f ;
	/// <summary>
	/// Recoil offsets in camera-aligned space, each with its own SmoothDamp velocity.
	/// </summary>
	private float currentRecoilZPos ;
	private float currentRecoilZPosV ;
	private float currentRecoilXPos ;
	private float currentRecoilXPosV ;
	private float currentRecoilYPos ;
	private float currentRecoilYPosV ;

	public float gunBobAmountX = 0.2f ;
	public float gunBobAmountY = 0.2f ;
	private float currentGunBobX ;
	private float currentGunBobY ;

	void Awake(){
		// Needs objects tagged MainCamera and Player, and the player must carry playerMovement and
		// playerShoot components.
		maincamera = GameObject.FindWithTag ("MainCamera") ;
		player = GameObject.FindWithTag ("Player") ;
		pm = player.GetComponent<playerMovement> ();
		ps = player.GetComponent<playerShoot> ();
		saveIsAutomatic = isAutomatic ;
	}

	void LateUpdate () {
		// A timetolive of 100 or more turns this path off. Only items tagged Grenade count down,
		// so any other thrown item explodes on the first frame after it is thrown.
		if (timetolive < 100 && isthrown) { //TIME TO LIVE
			if (timetolive > 0 && this.tag == "Grenade") {
				timetolive = timetolive - Time.deltaTime ;
			} else {
				// Turning off the collider keeps this object's own collider out of the overlap
				// query and the linecasts below.
				this.transform.GetComponent<Collider> ().enabled = false ;
				Collider[] col = Physics.OverlapSphere (this.transform.position, radius);
				var playerHit = false ;
				// The sound and effect are spawned once for the blast.
				if (shot != null){
					// The spawned sound object is removed after its clip length, so the shot
					// prefab must have an AudioSource with a clip.
					Destroy (Instantiate (shot, this.transform.position, Quaternion.identity), shot.GetComponent<AudioSource>().clip.length);
				
				}
				if (ExplosionEffect != null) {
					Destroy (Instantiate (ExplosionEffect, transform.position, Quaternion.identity),1.0f);
				}
				foreach (Collider c in col) {
					// These tags only get pushed and never take damage.
					if (c.tag == "Gun" || c.tag == "Knife" || c.tag == "Grenade" || c.tag == "Prop") { //physics SHIT
						if (c.GetComponent<Rigidbody> () != null) {
							c.GetComponent<Rigidbody> ().AddExplosionForce (expForce, transform.position, radius);
						}
					}

					// The player can own several colliders; playerHit lets only the first one found
					// take damage, so the player is hit at most once per blast.
					if (c.tag == "Enemy" || (c.tag == "Player" && playerHit != true)) { //DAMAGE
						if(c.tag == "Player") {
							playerHit = true ;
						}
						RaycastHit rhc ;
						// A false result means nothing lies between the blast and the target's
						// pivot, so damage applies with no occlusion check.
						if (!Physics.Linecast (this.transform.position, c.transform.position, out rhc)) {
							if (c.GetComponent<Rigidbody>() != null) {
								c.GetComponent<Rigidbody>().AddExplosionForce (expForce, transform.position, radius);
							}
							var distance = (transform.position - c.transform.position).magnitude ;
							// Falloff is measured to the target's pivot. With radius 5 and
							// distance 2, falloff is 0.6 and 100 damage becomes 60. A pivot
							// farther away than the radius gives a negative value, which is
							// clamped to 0.
							var falloff = 1 - (distance / radius) ;
							var newdamage = damage * falloff ;
							if (newdamage < 0) {
								newdamage = 0 ;
							}
							if (c.GetComponent<healthManager> () != null) {
								c.GetComponent<healthManager> ().takeDamage (newdamage);
							}
						} else {
							if (c.GetComponent<Rigidbody>() != null) {
								c.GetComponent<Rigidbody>().AddExplosionForce (expForce, transform.position, radius);
							}
							// When the linecast hits something, damage applies only if the first
							// thing hit is the target itself, so a shield, wall or other body in
							// between blocks all damage while the push still applies.
							if (rhc.transform == c.transform) {
								float dist = (transform.position - c.transform.position).magnitude ;
								float falloff = 1 - (dist / radius) ;
								float damageCalc = damage * falloff ;
								if (damageCalc < 0) {
									damageCalc = 0 ;
								}
								if (rhc.transform.GetComponent<healthManager> () != null) {
									// The player's hit sound plays only in this branch, where the
									// linecast reaches the player directly.
									if (c.tag == "Player" && pm.gethit != null) {
										Destroy (Instantiate (pm.gethit, c.transform.position, Quaternion.identity), pm.gethit.GetComponent<AudioSource>().clip.length);

									}
									c.GetComponent<healthManager> ().takeDamage (damageCalc);
								}
							}
						}
					}
				}
				// One that goes off in hand leaves the hands empty.
				if (isequipped) {
					isequipped = false ;
					ps.weaponInHand = false ;
				}
				// Destroy runs after the effects are spawned, so they outlive the object.
				Destroy (this.gameObject);
			}
		}



		if (isequipped) { //if it is a weapon
			// parts[2] is checked as a sample before relabelling every part, so parts needs at
			// least three entries. Parts sit on layer 13 while held and layer 8 when loose.
			if (parts [2].layer != 13) {
				foreach (GameObject part in parts) {
					part.layer = 13;
				}
			}
			ps.weaponInHand = true;
			this.transform.GetComponent<Rigidbody> ().useGravity = false;
			this.transform.GetComponent<Rigidbody> ().collisionDetectionMode = CollisionDetectionMode.Discrete;
			this.transform.GetComponent<Collider> ().enabled = false; // disable collider so you dont bump into stuff
			// Each recoil offset eases back to 0 over about recoilRecoveryTime seconds.
			currentRecoilZPos = Mathf.SmoothDamp (currentRecoilZPos, 0f, ref currentRecoilZPosV, recoilRecoveryTime);
			currentRecoilXPos = Mathf.SmoothDamp (currentRecoilXPos, 0f, ref currentRecoilXPosV, recoilRecoveryTime);
			currentRecoilYPos = Mathf.SmoothDamp (currentRecoilYPos, 0f, ref currentRecoilYPosV, recoilRecoveryTime);

			// The order matters. The aim ratio is updated before placement, but gunBob runs after
			// rotateweapon, so placement uses the previous frame's bob.
			calculateIronSight ();
            rotateweapon ();
			gunBob ();

			// Dropping is blocked during a reload. The impulse throws the weapon forward with a
			// spin, and on the next frame the else branch restores gravity and the collider.
			if(Input.GetButton("Drop") && !ps.reloading ) { // Drop
                isequipped = false;
				ps.weaponInHand = false ;
				ps.currentWeapon = null ;
                this.transform.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 5f, ForceMode.Impulse);
                this.transform.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.down * 1.5f, ForceMode.Impulse);
            }
		} else {
			if (parts [2].layer != 8) {
				foreach (GameObject part in parts) {
					part.layer = 8;
				}
			}
			this.transform.GetComponent<Rigidbody> ().collisionDetectionMode = CollisionDetectionMode.Continuous;
			this.transform.GetComponent<Rigidbody> ().useGravity = true;
			this.transform.GetComponent<Collider> ().enabled = true;
		}
	}

	void gunBob(){
		// Vertical bob uses twice the counter, so it cycles twice per sideways sway. Both are
		// scaled by ratioHipHold, which gives full bob at the hip and none when fully aimed.
		currentGunBobX = Mathf.Sin(pm.getHeadbobCounter()) * gunBobAmountX * ratioHipHold ;
		currentGunBobY = Mathf.Cos(pm.getHeadbobCounter()*2) * gunBobAmountY * -1.0f * ratioHipHold;
	}

	public void recoil(float recoilAmount){
		// For example, an amount of 1 becomes 0.25 while aiming, and 0.5 if the player is also
		// moving.
		if (pm.isAiming) {
			recoilAmount = recoilAmount * 0.25f ;
		}
		if (Input.GetButton ("Horizontal") || Input.GetButton ("Vertical")){
			recoilAmount = recoilAmount * 2 ;
		}
		// The backward kick is random in [recoilZMin, amount]. X and Y jitter are symmetric, at
		// most plus or minus amount times 0.1.
		currentRecoilZPos -= (Random.Range (recoilZMin, recoilAmount)) ;
		currentRecoilXPos -= (Random.Range (-recoilAmount * recoilXMin, recoilAmount * recoilXMin)) ;
		currentRecoilYPos -= (Random.Range (-recoilAmount * recoilYMin, recoilAmount * recoilYMin)) ;
	}

	void OnCollisionEnter(Collision col) { //FOR THE SOUND
		if (weapon_hit_ground != null) {
			// The impact sound plays only against these tags, and it is removed when its clip
			// ends.
			if (col.transform.tag == "Level" || col.transform.tag == "Prop" || col.transform.tag == "Gun" || col.transform.tag == "Knife" || col.transform.tag == "Grenade") {
				Destroy(Instantiate(weapon_hit_ground, transform.position, Quaternion.identity), weapon_hit_ground.GetComponent<AudioSource>().clip.length);
			}
		}
	}

	void calculateIronSight () {
		if (pm.isAiming) {
			// hipToAimSpeed is the smooth time. The ratio heads to 0 while aiming and to 1 at the
			// hip.
			ratioHipHold = Mathf.SmoothDamp (ratioHipHold, 0f, ref ratioHipHoldV, hipToAimSpeed);
		} else {
			ratioHipHold = Mathf.SmoothDamp (ratioHipHold, 1f, ref ratioHipHoldV, hipToAimSpeed);
		}
	}

    void rotateweapon() {
		// At the hip, the hold offset turns with yaw only, so it does not tilt with pitch. The
		// aiming branch applies pitch as well. Recoil always uses both. Angles are read after
		// positioning, so placement lags the camera by one frame, and the roll is fixed at 1
		// degree.
		if (!pm.isAiming) {
			this.transform.position = maincamera.transform.position
				+ (Quaternion.Euler (0, targetYRotation, 0) * 
					new Vector3 (holdSide * (ratioHipHold)  + currentGunBobX, (holdHeight * ratioHipHold) + currentGunBobY, holdDistance)
					+ Quaternion.Euler (targetXRotation, targetYRotation, 0) * new Vector3 (currentRecoilXPos, currentRecoilYPos, currentRecoilZPos));
			targetXRotation = maincamera.transform.rotation.eulerAngles.x;
			targetYRotation = maincamera.transform.rotation.eulerAngles.y;
			this.transform.rotation = Quaternion.Euler (targetXRotation, targetYRotation, 1);
		} else {
			this.transform.position = maincamera.transform.position
			+ (Quaternion.Euler (targetXRotation, targetYRotation, 0) * 
				new Vector3 (holdSide * (ratioHipHold)  + currentGunBobX, (holdHeight * ratioHipHold) + currentGunBobY, holdDistance)
				+ Quaternion.Euler (targetXRotation, targetYRotation, 0) * new Vector3 (currentRecoilXPos, currentRecoilYPos, currentRecoilZPos));
			targetXRotation = maincamera.transform.rotation.eulerAngles.x;
			targetYRotation = maincamera.transform.rotation.eulerAngles.y;
			this.transform.rotation = Quaternion.Euler (targetXRotation, targetYRotation, 1);
		}
    }
}
