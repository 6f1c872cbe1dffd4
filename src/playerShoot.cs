/*
 * Handles the player's weapons each frame while the healthManager on the same object reports the
 * player alive. With no weapon, it casts a ray from the main camera out to
 * playerMovement.pickupreach, shows a world-space prompt for layer-8 objects and equips one when
 * Use is held. With an equipped weapon, it counts down a shared cooldown, runs reload logic, then
 * acts on the WeaponBehaviour tag: "Gun" and "Shotgun" fire hitscan rays, "Knife" stabs, and every
 * other tag throws like a grenade. Each hit or miss goes through weaponFX for recoil, sounds,
 * decals, smoke and a tracer. Rifle spread grows with a heat value that rises per shot and decays
 * while idle.
 */
using System;
using UnityEngine;



public class playerShoot : MonoBehaviour{
    /// <summary>
    /// Enabled while no weapon is held and disabled on pickup.
    /// </summary>
    private Crosshair xh;
    public GameObject currentWeapon;
    /// <summary>
    /// WeaponBehaviour of currentWeapon; it must be refreshed whenever currentWeapon changes, which
    /// pickUpWeapon does and Update does lazily when it is null.
    /// </summary>
    private WeaponBehaviour wb;
    /// <summary>
    /// Blocks picking up a second weapon; cleared again when a grenade is thrown.
    /// </summary>
    [HideInInspector] public bool weaponInHand;
    public GameObject wsGUIcGO;
    /// <summary>
    /// True from a Reload press until the reload completes or is cancelled; while set, Shoot will
    /// not fire.
    /// </summary>
    [HideInInspector] public bool reloading;
    public bool canReload = true;
    /// <summary>
    /// Absolute Time.time at which a magazine reload completes.
    /// </summary>
    private float timer;
    private float shotgunReloadCD = 1;
    /// <summary>
    /// Counts down whenever canReload is true, reloading or not, so after a pause the first shell
    /// loads on the same frame Reload is pressed.
    /// </summary>
    private float currentShotgunReloadCD;
    /// <summary>
    /// Grenade charge that grows while Fire1 is held.
    /// </summary>
    private float throwForce = 0f;
    /// <summary>
    /// Seconds left before the next attack, shared by Shoot and Stab.
    /// </summary>
    private float cdRemaining;
    /// <summary>
    /// Heat that picks the spread tier in calculateSpread: it rises by deltaTime*10 per shot and
    /// falls by 1.5 per idle second.
    /// </summary>
    private float timeshot;
    /// <summary>
    /// Last impact point, or the end of the ray at full range on a miss.
    /// </summary>
    private Vector3 hitPoint;

    void Start(){
        if (currentWeapon != null) {
            wb = currentWeapon.GetComponent<WeaponBehaviour>();
            // weaponInHand is set only for a weapon that was already equipped in the scene.
            if (wb.isequipped == true) {
                weaponInHand = true;
            }//End if
        }//End if
        xh = GetComponent<Crosshair>();
    }//End Start method

    void Update(){
        if (!(GetComponent<healthManager>().isPlayerDead)) {
            if (currentWeapon != null) {
                if(wb == null){
                    // The lazy fetch covers a weapon assigned after Start.
                    wb = currentWeapon.GetComponent<WeaponBehaviour>();
                }//End if
                if (wb.isequipped == true) {
                    // The cooldown only ticks while an equipped weapon is held, and it stops just
                    // below zero.
                    if(cdRemaining >= 0){
                        cdRemaining -= Time.deltaTime;
                    }//End if

                    // Reload runs before the attack, so a reload or shell cancel that ends this
                    // frame lets the weapon fire on the same frame.
                    miscActions();
                    if (wb.tag == "Gun" || wb.tag == "Shotgun") {
                        Shoot();
                    }else if (wb.tag == "Knife") {
                        Stab();
                    }else {
                        ThrowGrenade();
                    }//End if
                }//End if
            }else {
                // Turns the crosshair back on when the hands are empty, for example right after a
                // grenade throw.
                if (xh.enabled == false) {
                    xh.enabled = true;
                }//End if
                pickUpWeapon();
            }//End if
        }//End if
    }//End of Update method

    /// <summary>
    /// Allows the player to equip a weapon that they are currently looking at and in range for.
    /// </summary>
    void pickUpWeapon() {
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.rotation * Vector3.forward);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, GetComponent<playerMovement>().pickupreach)) {
            GameObject go = hitInfo.collider.gameObject;

            // Layer 8 marks pickups. Looking at one shows its prompt; anything else deactivates
            // the prompt controller's object.
            if (go.layer == 8) {
                wsGUIcGO.GetComponent<worldSpaceGUIController>().worldspaceGUI(go);
            }else {
                wsGUIcGO.GetComponent<worldSpaceGUIController>().gameObject.SetActive(false);
            }//End if

            // GetButton means holding Use while sweeping the view grabs the first layer-8 object
            // the ray meets.
            if (go.layer == 8 && Input.GetButton("Use") && !weaponInHand) {
                wsGUIcGO.GetComponent<worldSpaceGUIController>().gameObject.SetActive(false);
                currentWeapon = go;
                wb = currentWeapon.GetComponent<WeaponBehaviour>();
                // Marking it equipped makes Update start sending attacks to it on the next frame.
                wb.isequipped = true;
                weaponInHand = true;
                xh.enabled = false;
            }//End if
        }else {
            wsGUIcGO.GetComponent<worldSpaceGUIController>().gameObject.SetActive(false);
        }//End if
    }//End pickUpWeapon method

    /// <summary>
    /// Handles reloading of a weapon
    /// Also handles the reloading and shotgun reload sounds
    /// </summary>
    void miscActions() {
        if (canReload) {
            currentShotgunReloadCD -= Time.deltaTime;
            // A press is taken even with a full clip. For a shotgun, the full-clip check below
            // then clears the flag in the same call.
            if (Input.GetButtonDown("Reload") && reloading == false) {
                reloading = true;

                if(wb.tag != "Shotgun") {
                    // Magazine weapons finish at a fixed time: reloadSpeed 2 pressed at t = 10
                    // refills the whole clip on the first frame after t = 12.
                    timer = Time.time + wb.reloadSpeed;
                }//End if

                if (wb.tag != "Shotgun"){

                    if (wb.weapon_reload_sound != null) {
                        GameObject instance = Instantiate(wb.weapon_reload_sound, transform.position, Quaternion.identity);
                        // Parented so the sound follows the player; its lifetime is the reload
                        // time, not the clip length.
                        instance.transform.SetParent(this.transform);
                        Destroy(instance, wb.reloadSpeed);
                    }//End if
                }else {
                    if (wb.open_pump_sound != null) {
                        Destroy(Instantiate(wb.open_pump_sound, transform.position, Quaternion.identity), wb.open_pump_sound.GetComponent<AudioSource>().clip.length);
                    }//End if
                }//End if
            }//End if

            // Loads one shell each time the timer drops below zero, then resets it to 1 s. Going
            // from 2 to 6 shells takes four loads, about 3 to 4 seconds.
            if(wb.tag == "Shotgun" && reloading == true && currentShotgunReloadCD < 0 && wb.currentClipSize < wb.clipSize) {
                currentShotgunReloadCD = shotgunReloadCD;
                wb.currentClipSize += 1;
                if (wb.close_pump_sound != null) {
                    Destroy(Instantiate(wb.close_pump_sound, transform.position, Quaternion.identity), wb.close_pump_sound.GetComponent<AudioSource>().clip.length);
                }//End if
            }//End if

            if (wb.tag == "Shotgun" && reloading == true && wb.currentClipSize == wb.clipSize) {
                reloading = false;
            }//End if

            // Fire2 stops shell loading with the closing pump sound, and Fire1 stops it silently.
            // Since Shoot runs after this, that same Fire1 press fires if any shells are loaded.
            if (wb.tag == "Shotgun" && reloading == true && Input.GetButtonDown("Fire2")) {
                reloading = false;
                currentShotgunReloadCD = shotgunReloadCD;
                if (wb.close_pump_sound != null) {
                    Destroy(Instantiate(wb.close_pump_sound, transform.position, Quaternion.identity), wb.close_pump_sound.GetComponent<AudioSource>().clip.length);
                }//End if
            }//End if

            if (wb.tag == "Shotgun" && reloading == true && Input.GetButtonDown("Fire1")) {
                reloading = false;
                currentShotgunReloadCD = shotgunReloadCD;
            }//End if

            // Completes a magazine reload once the time has passed timer.
            if (wb.tag != "Shotgun" && reloading == true && Time.time > timer) {
                reloading = false;
                wb.currentClipSize = wb.clipSize;
            }//End if
        }//End if
    }//Edn miscActions method

    /// <summary>
    /// Handles throwing granades
    /// </summary>
    void ThrowGrenade() {
        if (Input.GetButton("Fire1")){
            wb.isthrown = true;
            // Charge grows by 15 per second until it reaches 25, about 1.67 s; the last step can
            // go slightly past 25.
            if(throwForce < 25) {
                throwForce += Time.deltaTime * 15f;
            }//End if
        }//End if

        if (Input.GetButtonUp("Fire1")) {
            // The impulse follows the grenade's own forward axis. Clearing the references sends
            // the next Update into the pickup branch.
            wb.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * throwForce, ForceMode.Impulse);
            wb.isequipped = false;
            weaponInHand = false;
            currentWeapon = null;
            throwForce = 0f;
        }//End if
    }//End ThrowGrenade method

    /// <summary>
    /// Handles attacking with a melee weapon
    /// </summary>
    void Stab() {
        // Holding Fire1 attacks once per cooldown.
        if (Input.GetButton("Fire1") && cdRemaining <= 0) {
            cdRemaining = wb.cooldown;

            Ray ray = new Ray(wb.WeaponPoint.transform.position, wb.WeaponPoint.transform.forward);
            RaycastHit hitInfo;

            if (Physics.Raycast(ray, out hitInfo, wb.gunRange)) {
                Vector3 hitPoint = hitInfo.point;
                GameObject hitGameObject = hitInfo.collider.gameObject;

                // GetComponentInParent<Transform> returns the hit object's own Transform, so the
                // tag checked is the hit object's own tag; damage goes to the nearest
                // healthManager on it or a parent.
                if (hitGameObject.GetComponentInParent<Transform>().tag == "Enemy") {
                    hitGameObject.GetComponentInParent<healthManager>().takeDamage(wb.damage);
                }//End if

                if(hitGameObject.GetComponent<Rigidbody>() != null) {
                    // Knockback follows the player's facing, not the ray.
                    hitGameObject.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                }//End if


                weaponFX(hitPoint, hitInfo);
            }else {
                // On a miss, hitInfo stays default, so weaponFX skips decals and smoke but still
                // draws the tracer to this full-range point.
                hitPoint = ray.origin + ray.direction * wb.gunRange;
                weaponFX(hitPoint, hitInfo);
            }//End if
        }//End if
    }//End Stab method

    /// <summary>
    /// Handles shooting of a weapons
    /// </summary>
    void Shoot() {
        bool fireRequested;

        if (wb.isAutomatic) {
            // For automatic weapons a held button fires each cooldown; otherwise only a new press
            // fires.
            fireRequested = Input.GetButton("Fire1");
        }else {
            fireRequested = Input.GetButtonDown("Fire1");
        }//End if

        // Dry fire plays the empty sound and turns automatic off, so a held trigger clicks once;
        // the next real shot restores it from saveIsAutomatic.
        if (fireRequested && wb.currentClipSize == 0 && reloading == false && cdRemaining <= 0) {
            cdRemaining = wb.cooldown;
            if (wb.isAutomatic) {
                wb.isAutomatic = false;
            }//End if
            Destroy(Instantiate(wb.Empty_magazine, transform.position, Quaternion.identity), wb.Empty_magazine.GetComponent<AudioSource>().clip.length);
        }//End if

        // Each real shot costs one round and adds heat; at 60 fps that is about 0.167 per shot.
        if (fireRequested && cdRemaining <= 0 && wb.currentClipSize != 0 && reloading == false) {
            cdRemaining = wb.cooldown;

            wb.currentClipSize -= 1;

            timeshot += Time.deltaTime * 10f;

            if (wb.isAutomatic != wb.saveIsAutomatic) {
                wb.isAutomatic = wb.saveIsAutomatic;
            }//End if

            RaycastHit hitInfo;

            if (wb.tag == "Shotgun") {
                for (int i = 0; i < wb.pelletsPerBullet; i++) {
                    // Each pellet adds random X and Y offsets in world axes to the camera forward.
                    // Damage stacks per pellet: 8 pellets at 10 damage each do 80 if all hit.
                    Ray ray = new Ray(wb.WeaponPoint.transform.position, Camera.main.transform.forward + new Vector3(UnityEngine.Random.Range(-wb.pelletSpreadAmount, wb.pelletSpreadAmount), UnityEngine.Random.Range(-wb.pelletSpreadAmount, wb.pelletSpreadAmount), 0));
                    RaycastHit infoHit;

                    if (Physics.Raycast(ray, out infoHit, wb.gunRange)) {
                        hitPoint = infoHit.point;
                        GameObject hitGameObject = infoHit.collider.gameObject;

                        if (hitGameObject.GetComponentInParent<Transform>().tag == "Enemy") {
                            hitGameObject.GetComponentInParent<healthManager>().takeDamage(wb.pelletDamage);
                        }//End if

                        if (hitGameObject.GetComponent<Rigidbody>() != null) {
                            hitGameObject.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                        }//End if

                        // weaponFX applies recoil on every call, so a shotgun blast recoils once
                        // per pellet.
                        weaponFX(hitPoint, infoHit);
                    }else {
                        hitPoint = ray.origin + ray.direction * wb.gunRange;
                        weaponFX(hitPoint, infoHit);
                    }//End if
                }//End for

                // Shotgun flash and sounds play once per blast here, because weaponFX skips them
                // for this tag. The wall-hit sound plays whether or not anything was hit.
                if (wb.MuzzleFlash != null) {
                    Destroy(Instantiate(wb.MuzzleFlash, wb.WeaponPoint.transform.position, Camera.main.transform.rotation), 0.2f);
                }//End if
                if (wb.shot != null) {
                    // The pitch is set on the prefab before it is instantiated.
                    wb.shot.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.98f, 1.02f);
                    Destroy(Instantiate(wb.shot, transform.position, Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);
                }//End if

                if (wb.full_pump_sound != null) {
                    Destroy(Instantiate(wb.full_pump_sound, transform.position, Quaternion.identity), wb.full_pump_sound.GetComponent<AudioSource>().clip.length);
                }//End if
                if (wb.wallHit != null) {
                    Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity), wb.wallHit.GetComponent<AudioSource>().clip.length);
                }//End if
            }//End if
            if (wb.tag != "Shotgun") {
                // Direction comes from calculateSpread using the heat just raised by this shot.
                Ray ray = new Ray(wb.WeaponPoint.transform.position, calculateSpread(timeshot));

                if (Physics.Raycast(ray, out hitInfo, wb.gunRange)) {
                    hitPoint = hitInfo.point;
                    GameObject hitGameObject = hitInfo.collider.gameObject;

                    if (hitGameObject.GetComponentInParent<Transform>().tag == "Enemy") {
                        hitGameObject.GetComponentInParent<healthManager>().takeDamage(wb.damage);
                    }//End if

                    if (hitGameObject.GetComponent<Rigidbody>() != null) {
                        hitGameObject.GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * wb.knockbackForce, ForceMode.Impulse);
                    }//End if


                    weaponFX(hitPoint, hitInfo);
                }else {
                    hitPoint = ray.origin + ray.direction * wb.gunRange;
                    weaponFX(hitPoint, hitInfo);
                }//End if
            }//End if
        }else {
            // Heat decays only when not firing and the cooldown has run out, and it is clamped at
            // zero. For example, 0.4 heat takes about 0.27 s to clear.
            if(timeshot > 0 && cdRemaining <=0) {
                timeshot -= Time.deltaTime*1.5f;
            }//End if

            if(timeshot < 0) {
                timeshot = 0;
            }//End if
        }//End if
    }//End Shoot method

    /// <summary>
    /// The hitPoint parameter hides the field of the same name.
    /// </summary>
    void weaponFX(Vector3 hitPoint, RaycastHit hitInfo) {
        wb.recoil(wb.recoilAmount);

        if (wb.tag != "Shotgun") {
            if (wb.MuzzleFlash != null) {
                Destroy(Instantiate(wb.MuzzleFlash, wb.WeaponPoint.transform.position, Camera.main.transform.rotation), 0.2f);
            }//End if
            if (wb.shot != null) {
                wb.shot.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.98f, 1.02f);
                Destroy(Instantiate(wb.shot, transform.position, Quaternion.identity), wb.shot.GetComponent<AudioSource>().clip.length);
            }//End if

            if (wb.wallHit != null) {
                Destroy(Instantiate(wb.wallHit, transform.position, Quaternion.identity), wb.wallHit.GetComponent<AudioSource>().clip.length);
            }//End if
        }//End if
        // A zero point and zero normal mark the default RaycastHit of a miss. A real hit exactly
        // at the world origin with a zero normal would also be skipped.
        if (hitInfo.point != Vector3.zero && hitInfo.normal != Vector3.zero) {
            if (hitInfo.collider != null && wb.BulletHole != null) {
                if (hitInfo.transform.tag == "Level") {
                    // The 0.0005 offset along the normal lifts the decal off the surface. "Level"
                    // surfaces get a free decal; others get one parented to the hit object so it
                    // moves with it. Either way it is removed after 10 s.
                    Destroy(Instantiate(wb.BulletHole, hitPoint + hitInfo.normal*0.0005f, Quaternion.LookRotation(hitInfo.normal)), 10f);
                }else {
                    GameObject bulletHole = Instantiate(wb.BulletHole, hitPoint + hitInfo.normal * 0.0005f, Quaternion.LookRotation(hitInfo.normal));
                    bulletHole.transform.parent = hitInfo.transform;
                    Destroy(bulletHole, 10f);
                }//End if

            }//End if
            if (wb.SmokePuff != null) {
            // Turns the puff's forward to point along the surface normal.
            Quaternion impactRotation = Quaternion.FromToRotation(Vector3.forward, hitInfo.normal);
            Destroy(Instantiate(wb.SmokePuff, hitPoint, impactRotation), 1f);
            }//End if
        }//end if

        if (wb.GunShot != null) {
            // Both ends are set on the prefab's LineRenderer before instantiating, so the tracer
            // runs from the muzzle to hitPoint for 0.1 s.
            wb.GunShot.GetComponent<LineRenderer>().SetPosition(0, wb.WeaponPoint.transform.position);
            wb.GunShot.GetComponent<LineRenderer>().SetPosition(1, hitPoint);
            Destroy(Instantiate<GameObject>(wb.GunShot), 0.1f);
        }//end if
    }//End weaponFX method

    /// <summary>
    /// Returns camera forward plus a random offset on each axis within ±recoilAmount times a tier
    /// multiplier. For example, an automatic weapon with recoilAmount 1 at heat 0.3 gets tier 3, so
    /// offsets within ±0.23.
    /// </summary>
    Vector3 calculateSpread(float time) {
        Vector3 temp;
        float spreadAmount = wb.recoilAmount;
        float currentRecoilMulti_1;
        float currentRecoilMulti_2;
        float currentRecoilMulti_3;
        float currentRecoilMulti_4;

        // If any custom level is nonzero, all four custom values are used, including any left at
        // zero.
        if (wb.recoil_level_1 != 0 || wb.recoil_level_2 != 0 || wb.recoil_level_3 != 0 || wb.recoil_level_4 != 0) {
            currentRecoilMulti_1 = wb.recoil_level_1;
            currentRecoilMulti_2 = wb.recoil_level_2;
            currentRecoilMulti_3 = wb.recoil_level_3;
            currentRecoilMulti_4 = wb.recoil_level_4;
        }else {
            currentRecoilMulti_1 = 0.1f;
            currentRecoilMulti_2 = 0.15f;
            currentRecoilMulti_3 = 0.23f;
            currentRecoilMulti_4 = 0.27f;
        }//End if

        if (wb.isAutomatic) {
            // At 60 fps, heat after the first shot is about 0.167, which is tier 2. Because heat
            // does not decay during the cooldown, the second shot is tier 3 and the third tier 4.
            // Semi-automatic weapons always use tier 1.
            if (time <= 0.15f) {
                temp = new Vector3(UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_1, spreadAmount * currentRecoilMulti_1), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_1, spreadAmount * currentRecoilMulti_1), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_1, spreadAmount * currentRecoilMulti_1));
            }else if (time <= 0.25f) {
                temp = new Vector3(UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_2, spreadAmount * currentRecoilMulti_2), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_2, spreadAmount * currentRecoilMulti_2), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_2, spreadAmount * currentRecoilMulti_2));
            }else if (time <= 0.4f) {
                temp = new Vector3(UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_3, spreadAmount * currentRecoilMulti_3), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_3, spreadAmount * currentRecoilMulti_3), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_3, spreadAmount * currentRecoilMulti_3));
            }else {
                temp = new Vector3(UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_4, spreadAmount * currentRecoilMulti_4), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_4, spreadAmount * currentRecoilMulti_4), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_4, spreadAmount * currentRecoilMulti_4));
            }
        }else {
            temp = new Vector3(UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_1, spreadAmount * currentRecoilMulti_1), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_1, spreadAmount * currentRecoilMulti_1), UnityEngine.Random.Range(spreadAmount * -currentRecoilMulti_1, spreadAmount * currentRecoilMulti_1));
        }//End if

        // The sum is not normalized here; Ray normalizes its direction when it is built.
        temp = Camera.main.transform.forward + temp;

        return temp;
    }//End calculateSpread method







}//End playerShoot class
