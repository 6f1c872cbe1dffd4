/*
 * Keeps health for the player and for enemies, told apart by whether the object has a Rigidbody.
 * At zero health an enemy's rigidbody is unfrozen, GeneralScript's enemyCount drops by one and the
 * script disables itself. The player is instead marked dead, the died screen shows and the scene
 * reloads two seconds later. takeDamage raises a one-frame flag, which moves the health bar and
 * lets enemyMovement see past its view cone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class healthManager : MonoBehaviour {

	private GameObject gm;
	public float Health = 100;
	private GeneralScript gs;
	public GameObject gethit;
	public GameObject healthBar;
	private Image healthbarimg;
	private float timer;
	private float waitingTime = 2;

	public bool tookDamage = false;
	private float damageAmount;
	public bool isPlayerDead=false;
	// Use this for initialization
	void Start () {
		if (healthBar != null) {
			healthbarimg = healthBar.GetComponent<Image> ();
		}
		gm = GameObject.FindGameObjectWithTag ("GameMaster");
		gs = gm.GetComponent<GeneralScript> ();
	}
	
	// Update is called once per frame
	void Update () {
		checkIfDead ();
		playerGUI ();
		if (tookDamage) {
			// tookDamage lasts one frame: the bar moves first, then the flag and the damage summed
			// since clear here.
			tookDamage = false;
			damageAmount = 0;
		}
		if (isPlayerDead==true) {
			if(!gs.diedGUI.activeInHierarchy){
				gs.diedGUI.SetActive(true);
				gs.playerGUI.SetActive(false);
				timer = Time.time + waitingTime;
			}
			
			if(Time.time > timer){
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}

	void playerGUI() {
		if (tookDamage) {
			if(healthBar != null && healthbarimg != null){
				// Three units left per damage point, e.g. 20 damage moves the bar 60.
				healthbarimg.transform.position = new Vector3(healthbarimg.transform.position.x - damageAmount*3, healthbarimg.transform.position.y, healthbarimg.transform.position.z);
			}
		}
	}
	void checkIfDead() {
		if (Health <= 0) {
			if (GetComponent<Rigidbody>() != null){
				transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				gs.enemyCount -=1;
				// With Update stopped, this enemy lowers the count only once.
				enabled=false;
			}
			else{
				isPlayerDead=true;
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}
		
	public void takeDamage(float damage) {
		// Hits on a body already at zero or below are ignored, though one hit may drive health
		// negative.
		if (Health > 0) {
			Health -= damage;
			tookDamage = true;
			damageAmount +=damage;
			if (transform.tag == "Player" && gethit != null) {
				Destroy(Instantiate (gethit, transform.position, Quaternion.identity),gethit.GetComponent<AudioSource>().clip.length);	
			}
		}
	}

	public void heal() {
		Health += 10;
	}

	public float getCurrentHealth() {
		return Health;
	}
}
