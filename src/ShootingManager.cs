using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one shared weapon state; most fields are static, so a second instance would overwrite the
/// first one's active gun, timing and spawn points.
/// </summary>
public class ShootingManager : MonoBehaviour {

	private static float _shootingRate = 0.05f;

	//Sets damage for bullet prefab to use
	public static int bulletDamage = 1;

	//Guns that are in scene
	public List<WeaponObject> Guns;
	//Active guns
	List<GameObject> EquippedGuns;
	//The gun that are selected/equipped
	static WeaponObject ActiveGun;

	/// <summary>
	/// Used directly as an index into Guns, so it must stay within 0 to Guns.Count - 1.
	/// </summary>
	public static int activeGunIndx;

	public GameObject BulletPrefab;

	public GameObject BulletGroundParticle;
	public GameObject BulletEnemyParticle;
	public GameObject EnemyExplosionParticle;
	public GameObject RocketExplosionParticle;

	//Lifetime of bullets
	public static float bulletLifeLength;

	//Bullet pool size and burst timing
	private int poolSize = 40;
	/// <summary>
	/// A burst length of zero or less turns bursts off, and the gun fires whenever the fire rate
	/// allows.
	/// </summary>
	private static float burstLength;
	private static float reloadTime;
	/// <summary>
	/// Time at which the current burst ends; reloading lasts from then until activeBurst +
	/// reloadTime.
	/// </summary>
	private static float activeBurst;

	private static float nextFire;

	public GameObject RightHand;
	public GameObject LeftHand;

	//Force put on hands when shooting
	float handForce = 10.0f;

	//Bullet pattern of current weapon
	string bulletConf = "single";

	//Points the bullets are spawned from
	private static GameObject BulletSpawnPosR;
	private static GameObject BulletSpawnPosL;

	//true = one gun in each hand
	//false = one two handed gun
	bool twoGuns;

	//Muzzle flash that is on the current weapon
	private static GameObject RightMuzzleFlash;
	private static GameObject LeftMuzzleFlash;

	//Bullet pool folder
	private GameObject BulletPoolFolder;
	List<GameObject> BulletPool;

	//Hands connector
	DistanceJoint2D HandsConnector;

	#region Kick Back
	/// <summary>
	/// PID gains for the kickback force; SetGun overwrites maxForce and pGain with the weapon's
	/// kickBack value.
	/// </summary>
	float maxForce = 600;
	float pGain = 800;
	float iGain = 1.5f;
	float dGain = 1.5f;

	/// <summary>
	/// Integrator and last error are shared by every body in Player.BodiesWForce and carry over
	/// between calls, so each body's result depends on the ones before it.
	/// </summary>
	Vector2 integrator = Vector2.zero;
	Vector2 lastError = Vector2.zero;
	Vector2 curPos = Vector2.zero;

	Vector2 force = Vector2.zero;
	#endregion

	// Use this for initialization
	void Start () {

		// The folder must exist before CreateBulletPool, which parents every pooled bullet to it.
		BulletPoolFolder = new GameObject();
		BulletPoolFolder.name = "Bullet Pool Folder";
		CreateBulletPool();

		PoolManager.instance.CreatePool(BulletGroundParticle, 30);
		PoolManager.instance.CreatePool(BulletEnemyParticle, 30);
		PoolManager.instance.CreatePool(EnemyExplosionParticle, 30);
		PoolManager.instance.CreatePool(RocketExplosionParticle, 10);

		//Create a new list of game objects
		EquippedGuns = new List<GameObject>();

		//Sets initial gun
		SetGun(0);
	}

	void Update() {
        if (Input.GetKeyDown("8"))
            SetGun(0);
        if (Input.GetKeyDown("9"))
            SetGun(2);
        if (Input.GetKeyDown("0"))
            SetGun(1);
	}

	/// <summary>
	/// Throws if gunIndx is outside Guns. The old gun objects are destroyed and the list keeps its
	/// references, so the next switch calls Destroy on them again.
	/// </summary>
	public void SetGun( int gunIndx = 0 ){

		//Dfestroy Equipped guns
		foreach (var gun in EquippedGuns){
			Destroy(gun);
		}

		activeGunIndx = gunIndx;

		//Set gun from the int passed in
		ActiveGun = Guns[activeGunIndx];

		//Set the shootingRate to the gunobject shooting rate
		_shootingRate = ActiveGun.fireRate;

		//Check if it is a two handed gun or no based on active gun bool
		twoGuns = !ActiveGun.twoHanded;

		//Set the bullet confinguration
		bulletConf = ActiveGun.bulletPattern;

		//Set the kickback force
		maxForce = pGain = ActiveGun.kickBack;

		//Set bullet damage
		bulletDamage = ActiveGun.damage;

		//Set burst var and the reload time
		bulletLifeLength = ActiveGun.bulletLifeLenght;
		burstLength = ActiveGun.burstLength;
		reloadTime = ActiveGun.reloadTime;

		//Check if there is a gun in each hand
		if (twoGuns) {
			GameObject TempLeftGun;
			TempLeftGun = Instantiate (ActiveGun.gunPrefab, LeftHand.transform.position, Quaternion.Euler (0, 0, 270));
			TempLeftGun.transform.parent = LeftHand.transform;

			LeftMuzzleFlash = TempLeftGun.GetComponent<GunParts>().FlashObject;
			LeftMuzzleFlash.SetActive(false);

			//Set left bullet spawn point to BarrelTip;
			BulletSpawnPosL = TempLeftGun.GetComponent<GunParts>().BarrelTip;

			GameObject tempRightGun;
			tempRightGun = Instantiate (ActiveGun.gunPrefab, RightHand.transform.position, Quaternion.Euler (0, 0, 270));
			// Flipping Y mirrors the right gun so it faces the same way as the left one.
			tempRightGun.transform.localScale = new Vector3 (tempRightGun.transform.localScale.x, tempRightGun.transform.localScale.y * -1, tempRightGun.transform.localScale.z);
			tempRightGun.transform.parent = RightHand.transform;

			RightMuzzleFlash = tempRightGun.GetComponent<GunParts>().FlashObject;
			RightMuzzleFlash.SetActive(false);

			//Set right bullet spawn point to Barrel Tip;
			BulletSpawnPosR = tempRightGun.GetComponent<GunParts>().BarrelTip;

			//Roatatye barrel so bullets wont shot out in the wrong direction
			tempRightGun.GetComponent<GunParts>().BarrelTip.transform.localRotation = Quaternion.Euler (new Vector3(0,0,90));

			//Add the temp gun to the list so we can destory them whenever we need too
			EquippedGuns.Add(TempLeftGun);
			EquippedGuns.Add(tempRightGun);
		}

		//If it is a two handed gun
		if( !twoGuns ){
			GameObject newGun;
			//Instantiate gun at the body
			newGun  = Instantiate( ActiveGun.gunPrefab, Player.Body.transform.position, Quaternion.identity);

			//Add HingeJoints to the new spawned gun
			HingeJoint2D jointLeft = newGun.AddComponent<HingeJoint2D>();
			// Anchors are set by hand so each handle sits on the hand's pivot at zero offset, not
			// where the hand happens to be at spawn.
			jointLeft.autoConfigureConnectedAnchor = false;
			jointLeft.anchor = newGun.GetComponent<GunParts>().LeftHandle.transform.localPosition;
			jointLeft.connectedAnchor = Vector2.zero;
			jointLeft.connectedBody = LeftHand.GetComponent<Rigidbody2D>();

			HingeJoint2D jointRight = newGun.AddComponent<HingeJoint2D>();
			jointRight.autoConfigureConnectedAnchor = false;
			jointRight.connectedAnchor = Vector2.zero;
			jointRight.anchor = newGun.GetComponent<GunParts>().RightHandle.transform.localPosition;
			jointRight.connectedBody = RightHand.GetComponent<Rigidbody2D>();

			// A two-handed gun uses only the left flash and spawn point; the right ones keep their
			// old values but are only read when twoGuns is true.
			LeftMuzzleFlash = newGun.GetComponent<GunParts>().FlashObject;
			LeftMuzzleFlash.SetActive(false);

			//Set left bullet spawn point to BarrelTip;
			BulletSpawnPosL = newGun.GetComponent<GunParts>().BarrelTip;

			EquippedGuns.Add(newGun);

		}

		if (ActiveGun.shootsRockets){
			BulletParticles.rockets = true;
		} else if (!ActiveGun.shootsRockets){
			BulletParticles.rockets = false;
		}

	}
	//Creates pool for bullet objects
	void CreateBulletPool(){
		BulletPool = new List<GameObject>();
		for (int i = 0; i < poolSize; i++){
			GameObject obj;
			obj = Instantiate (BulletPrefab);
			obj.SetActive (false);
			obj.transform.parent = BulletPoolFolder.transform;
			BulletPool.Add (obj);
		}
	}
	//Pools bullet objects
	GameObject PooledBullet(Vector3 spawnPos, Quaternion spawnRot) {

		// Takes the first inactive bullet. If all are in use the pool grows by one and never
		// shrinks, so heavy fire keeps the extra bullets.
		for (int i = 0; i < BulletPool.Count; i++) {
			if (!BulletPool [i].activeInHierarchy) {
				//Sets the bullet at the spawn position
				BulletPool[i].transform.rotation = spawnRot;
				BulletPool[i].transform.position = spawnPos;
				BulletPool [i].SetActive (true);
				return BulletPool [i];
			}
		}

		GameObject obj;
		obj = Instantiate (BulletPrefab);
		obj.transform.position = spawnPos;
		obj.SetActive (true);
		BulletPool.Add (obj);

        //Set Rotation

        obj.transform.rotation = spawnRot;

		//Set parent
		obj.transform.parent = BulletPoolFolder.transform;

		return obj;
	}

	//Start shooting bullets depending on burst length
	public void ShootBullets() {
		// Each call inside the burst window can fire. After reloadTime has passed since the burst
		// ended, the first call only opens a new window and fires nothing. Example: burst 1 s and
		// reload 2 s from t=0 give shots until t=1 and a new burst at the first call after t=3.
		if( burstLength > 0 ){
			if( Time.time < activeBurst ){
				CheckFireRate();
			} else if ( Time.time > (activeBurst + reloadTime) ){
				activeBurst = Time.time + burstLength;
			}
		} else if( burstLength <= 0 ){
			CheckFireRate();
		}
	}

	//Check if can shoot
	public void CheckFireRate(){
		// nextFire is static and shared by all guns, so switching weapons keeps the old cooldown.
		if (Time.time > nextFire) {
			SoundManager.instance.SoundFX[ActiveGun.SoundFXIndex].PlaySFX ();
			Bullets ();
			nextFire = Time.time + _shootingRate;
		}
	}

	//Actual shooting
	void Bullets(){

		//Apply foce to weapons when shooting
		if (LeftHand.GetComponent<Rigidbody2D> () && RightHand.GetComponent<Rigidbody2D> ()) {
			LeftHand.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, -1) * handForce, ForceMode2D.Impulse);
			RightHand.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, -1) * handForce, ForceMode2D.Impulse);
		}
			

		// Only "triple" is special; any other pattern string fires as a single shot.
		switch (bulletConf) {

		//Triple shot config
		case "triple":
			//Shoot three bullets at slightly different angles
			PooledBullet (BulletSpawnPosL.transform.position, Quaternion.Euler (new Vector3 (0, 0, -15)));
			PooledBullet (BulletSpawnPosL.transform.position, Quaternion.Euler (new Vector3 (0, 0, 0)));
			PooledBullet (BulletSpawnPosL.transform.position, Quaternion.Euler (new Vector3 (0, 0, 15)));
			break;

		//Single shot config
		default:
			//Check if there is a gun in each hand
			if(twoGuns){
				//Shoot bullet from the right gun
				PooledBullet (BulletSpawnPosR.transform.position, BulletSpawnPosR.transform.rotation);
			}

			PooledBullet (BulletSpawnPosL.transform.position, BulletSpawnPosL.transform.rotation);
			break;
		}

		// Each shot starts a new coroutine; one that started earlier can hide the flash of a newer
		// shot before its 0.1 s is up.
		StartCoroutine ("MuzzleFlash");

		KickBack ();
	}

	IEnumerator MuzzleFlash() {
		
		if(twoGuns){
			RightMuzzleFlash.SetActive (true);
		}

		LeftMuzzleFlash.SetActive (true);

		yield return new WaitForSeconds(.1f);

		if (twoGuns) {
			RightMuzzleFlash.SetActive (false);
		}

		LeftMuzzleFlash.SetActive (false);
	}
		

	//Kick backforce on hands
	public void KickBack(){

		// The target height is the top edge of the viewport at depth 20, so bodies are pulled
		// toward the top of the view and the player's x.
		var viewTopRight = Camera.main.ViewportToWorldPoint (new Vector3(1, 1, 20));

		Vector2 targetPos = new Vector2 (gameObject.transform.position.x, viewTopRight.y );

		foreach (var item in Player.BodiesWForce) {
			curPos = item.transform.position;
			var error = targetPos - curPos;
			integrator += error * Time.deltaTime;
			// When deltaTime is zero this divides by zero; the NaN check below then skips that
			// force.
			var derivator = (error - lastError ) / Time.deltaTime;
			lastError = error;
			force = (error * pGain) + (integrator * iGain) + (derivator * dGain);
			// Caps the force at maxForce, which equals the weapon's kickBack.
			force = Vector3.ClampMagnitude (force, maxForce);
			if (!(float.IsNaN (force.x) || float.IsNaN (force.y))) {
				item.GetComponent<Rigidbody2D> ().AddForce (force);
			}
		}
	}
}
