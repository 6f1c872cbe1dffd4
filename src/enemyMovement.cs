/*
 * Runs an enemy's sight and aim each frame. When healthManager reports zero or less health, the
 * enemy is marked dead and this script disables itself. Otherwise it looks for the player with
 * raycasts and turns smoothly toward the last sighted position. enemyShooting reads isDead and
 * canSeePlayer to decide whether to fire or drop its weapon.
 */
using UnityEngine;

public class enemyMovement : MonoBehaviour {

	public float EnemySightRange = 200f;
	public bool canSeePlayer = false;
	public float LookAtSpeed = 50f;
	/// <summary>
	/// Full cone in degrees; checkLos tests against half, so the player must be within 80 degrees
	/// of forward.
	/// </summary>
	private float EnemyFoV = 160f;
	private Vector3 playerPosition = Vector3.zero;

	private healthManager hm;
	public bool isDead;


	void Start () {
		hm = GetComponent<healthManager> ();
	}

	void Update () {
		determineState ();
		if (!isDead) {
			checkLos();
			lookAtPlayer();
			move ();
		}
		else{
			// With Update stopped, isDead stays true from here on.
			enabled=false;
		}
	}

	void determineState() {
		if (hm.getCurrentHealth () <= 0) {
			isDead=true;
		}
		else{
			isDead = false;
		}
	}

	void lookAtPlayer() {
		
		if (canSeePlayer==true){
			// Aims one unit above the position stored at the last sighting.
			Vector3 aimPoint = new Vector3(playerPosition.x, playerPosition.y + 1, playerPosition.z);
			
			Quaternion rotation = Quaternion.LookRotation(aimPoint - transform.position);
			// The factor is frame time times LookAtSpeed, e.g. 0.02 * 50 = 1, which turns fully to
			// the target in one frame; Slerp clamps larger values to 1.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * LookAtSpeed);
		}
	}
		
	void move() {
	}
		
	void checkLos () {
		// The player counts as unseen until a raycast within EnemySightRange finds him; every
		// collider in range is checked, and the last one that lets the raycast run decides.
		canSeePlayer = false;
		Collider[] inRangeObjects = Physics.OverlapSphere(transform.position, EnemySightRange);

		foreach (Collider col in inRangeObjects) {
			RaycastHit hitinfo;
			float cameraYOffset;
			Vector3 sourceRayPoint;
			Vector3 targetRayPoint;
			Vector3 direction;
			float viewAngle;
			cameraYOffset = 1.5f;
			
	        sourceRayPoint = new Vector3(transform.position.x, transform.position.y + cameraYOffset, transform.position.z );
			targetRayPoint = new Vector3(col.transform.position.x, col.transform.position.y + cameraYOffset, col.transform.position.z);
			direction = Vector3.zero;
			viewAngle = 0;

			if (col.tag == "Player") {
				// Only a Player-tagged collider gets a direction; for any other, direction and
				// viewAngle stay zero, so it passes the angle test with a zero ray direction.
				direction = col.transform.position - transform.position;
				viewAngle = Vector3.Angle(direction, transform.forward);
			}

			// While healthManager's one-frame tookDamage flag is set, a hit enemy can see past its
			// view cone.
			if(viewAngle < EnemyFoV * 0.5f || hm.tookDamage){
				
				// The ray starts 1.5 above the enemy, but its direction comes from the unraised
				// positions.
				if (Physics.Raycast(sourceRayPoint, direction.normalized, out hitinfo, EnemySightRange)) {
					if (hitinfo.transform.tag == "Player") {
						canSeePlayer = true;
						playerPosition = hitinfo.transform.position;
					}
					else{
						canSeePlayer=false;
						}
				}
			}			
		}
	}
}
