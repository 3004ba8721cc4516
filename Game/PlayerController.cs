/*
 * Drives the player's rolling ride. Each frame while the game is playing, it casts a ray down to
 * find the road, pushes along the slope, clamps speed and spin, and pulls in bonuses while a
 * magnet is active. Trigger and collision handlers apply damage, score, health and timed magnet or
 * shield bonuses, and report to Gameplay, LifeBar and GameSoundManager. Health at zero or below
 * calls Gameplay.OnGameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public GameObject trailEffect;
	public GameObject magnetEffect;
	public GameObject shieldEffect;
	public GameObject[] skins;
	public float moveSpeed = 10;
	public float maxAngularSpeed = 1;

	public float health = 100;
	public float magnetRadius = 50;
	/// <summary>
	/// Direction of the pushing force: along the road surface when grounded, otherwise straight
	/// right.
	/// </summary>
	private Vector3 hillDirection = Vector3.right;
	private Rigidbody mRigidbody;
	private bool isGrounded;
	private bool hasMagnet;
	private bool hasShield;
	// Use this for initialization
	void Start () {
		// Index saved by the shop's select button; it is 0 if no skin was chosen.
		int skin = PlayerPrefs.GetInt("skin", 0);
		skins[skin].SetActive(true);

		// The starting health becomes the cap that AddLife enforces.
		LifeBar.Instance.SetMaxHealth(health);
		mRigidbody = GetComponent<Rigidbody>();
		mRigidbody.maxAngularVelocity = maxAngularSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		if(!Gameplay.Instance.isPlaying()) {
			return;
		}

		RaycastHit hit;
		// Casts 3 units along the player's own down axis, so a tilted player probes in a tilted
		// direction.
		if(Physics.Raycast(transform.position, transform.up * -1, out hit, 3)){
			if(hit.collider && hit.collider.tag == "Road"){
				// The cross product of the surface normal and forward points along the slope; a
				// flat normal (0,1,0) gives (1,0,0).
				hillDirection = Vector3.Cross(hit.normal, Vector3.forward);
				if(!isGrounded){
					isGrounded = true;
					// The spin limit is doubled on landing.
					mRigidbody.maxAngularVelocity = maxAngularSpeed * 2;
				}
			}else{
				// Leaving the road resets the direction, restores the spin limit and stops all
				// rotation.
				if(isGrounded){
					isGrounded = false;
					hillDirection = getFreeDirection();
					mRigidbody.maxAngularVelocity = maxAngularSpeed;
					mRigidbody.angularVelocity = Vector3.zero;
				}
			}
		}else{
			// The same reset happens when the ray hits nothing.
			if(isGrounded){
				isGrounded = false;
				hillDirection = getFreeDirection();
				mRigidbody.maxAngularVelocity = maxAngularSpeed;
				mRigidbody.angularVelocity = Vector3.zero;
			}		
		}

		mRigidbody.AddForce(moveSpeed * hillDirection);

		// Holds the speed at moveSpeed and makes x positive so the player never heads left. For
		// example, velocity (-3,4,0) with speed 10 becomes (6,8,0). A zero velocity stays zero.
		Vector3 vel = moveSpeed * mRigidbody.velocity.normalized;
		vel.x = Mathf.Abs(vel.x);
		mRigidbody.velocity = vel;

		if(!isGrounded){
			// In the air, spin is limited to a third when the forward axis is within 50 degrees of
			// straight down.
			if(isFalling()){
				mRigidbody.maxAngularVelocity = maxAngularSpeed / 3.0f;
			}else
				mRigidbody.maxAngularVelocity = maxAngularSpeed;
		}

		if(hasMagnet){
			// On every frame of an active magnet, items on the Bonus layer within magnetRadius
			// start moving toward the player.
			Collider[] colliders = Physics.OverlapSphere(transform.position, magnetRadius, LayerMask.GetMask("Bonus"));
			foreach (Collider collider in colliders) {
				PickUpItem item = collider.GetComponent<PickUpItem>();
				if(item){
					item.EnableMagnetize(transform);
				}
			}
		}
	}

	private bool isOverturn(){
		return Vector3.Angle(Vector3.up, transform.forward) < 30 && Vector3.Angle(Vector3.right, transform.forward) >= 85;
	}

	private bool isFalling(){
		return Vector3.Angle(Vector3.down, transform.forward) < 50;
	}

	private Vector3 getFreeDirection(){
		return Vector3.right.normalized;
	}

	void OnCollisionEnter(Collision collisionInfo){
		if(!Gameplay.Instance.isPlaying()) {
			return;
		}

		if(collisionInfo.gameObject.tag == "Road"){
			// Only a road contact on the Head collider counts; its 1000 damage is more than the
			// default 100 health.
			if(collisionInfo.contacts[0].thisCollider.tag == "Head"){
				AddDamage(1000);
			}
		}		
	}

	void OnTriggerEnter(Collider other){
		if(!Gameplay.Instance.isPlaying()) {
			return;
		}

		if(other.tag == "Obstacle"){
			// A shield ignores obstacles entirely and leaves their colliders active.
			if(hasShield)
				return;

			AddDamage(35);
			// Disabling the collider means each obstacle can hurt only once.
			other.GetComponent<Collider>().enabled = false;
		}else if(other.tag == "Gift"){
			Gameplay.Instance.AddScore(other.GetComponent<Gift>().reward);
			ShowPickUpEffect(other.GetComponent<PickUpItem>().effectPrefab, other.transform.position);
			Destroy(other.gameObject);
			GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.pickGiftSound);
		}else if(other.tag == "Bonus"){
			// The bonus value means HP for Life and seconds for Magnet and Shield.
			if(other.GetComponent<Bonus>().type == Bonus.BonusType.Life){
				AddLife(other.GetComponent<Bonus>().value);
				Gameplay.Instance.ShowBonusText("+" + other.GetComponent<Bonus>().value + "HP");
				GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.pickLifeSound);
			}else if(other.GetComponent<Bonus>().type == Bonus.BonusType.Magnet){
				EnableMagnetBonus(other.GetComponent<Bonus>().value);
				Gameplay.Instance.ShowBonusText("Magnet Bonus +" + other.GetComponent<Bonus>().value + "sec");
				GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.pickMagnetSound);
				Gameplay.Instance.AddScore(1);
			}else if(other.GetComponent<Bonus>().type == Bonus.BonusType.Shield){
				EnableShieldtBonus(other.GetComponent<Bonus>().value);
				Gameplay.Instance.ShowBonusText("Shield Bonus +" + other.GetComponent<Bonus>().value + "sec");
				GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.pickShieldSound);
				Gameplay.Instance.AddScore(1);
			}

			ShowPickUpEffect(other.GetComponent<PickUpItem>().effectPrefab, other.transform.position);
			Destroy(other.gameObject);

		}else if(other.tag == "Out"){
			// Leaving the play area deals 1000 damage, which ends the game at default health.
			AddDamage(1000);
		}
	}

	/// <summary>
	/// Ignored once play has stopped. The player flashes red for 0.25 s, then turns back to white.
	/// For example, three obstacle hits take 100 health to -5 and end the game.
	/// </summary>
	public void AddDamage(float value){
		if(!Gameplay.Instance.isPlaying()) {
			return;
		}

		health -= value;
		LifeBar.Instance.SetValue(health);
		LeanTween.color(gameObject, Color.red, .25f);
		LeanTween.color(gameObject, Color.white, .25f).setDelay(.25f);
		if(health <= 0){
			Gameplay.Instance.OnGameOver();
			GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.looseSound);
		}else{
			GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.hitSound);
		}
	}

	public void AddLife(float value){
		if(!Gameplay.Instance.isPlaying()) {
			return;
		}

		health += value;
		// Health is capped at LifeBar's maxHealth.
		if(health > LifeBar.Instance.maxHealth)
			health = LifeBar.Instance.maxHealth;
		LifeBar.Instance.SetValue(health);
	}

	public void EnableTrail(){
		trailEffect.SetActive(true);
	}

	/// <summary>
	/// Picking up a second magnet while one runs restarts the timer instead of adding to it; 3 s
	/// left plus a 10 s bonus leaves 10 s.
	/// </summary>
	public void EnableMagnetBonus(float time){
		if(hasMagnet)
			StopCoroutine("MagnetDelay");
		
		StartCoroutine("MagnetDelay", time);
	}

	/// <summary>
	/// Turns the magnet flag and its particles on for the given seconds, then off again.
	/// </summary>
	IEnumerator MagnetDelay(float seconds){
		hasMagnet = true;
		foreach (ParticleSystem system in magnetEffect.GetComponentsInChildren<ParticleSystem>()) {
			system.Play();
		}
		yield return new WaitForSeconds(seconds);
		hasMagnet = false;
		foreach (ParticleSystem system in magnetEffect.GetComponentsInChildren<ParticleSystem>()) {
			system.Stop();
		}

	}

	public void EnableShieldtBonus(float time){
		if(hasShield)
			StopCoroutine("ShieldDelay");
		
		StartCoroutine("ShieldDelay", time);
	}

	/// <summary>
	/// Shield version of MagnetDelay, with the same timing and restart behaviour.
	/// </summary>
	IEnumerator ShieldDelay(float seconds){
		hasShield = true;
		foreach (ParticleSystem system in shieldEffect.GetComponentsInChildren<ParticleSystem>()) {
			system.Play();
		}
		yield return new WaitForSeconds(seconds);
		hasShield = false;
		foreach (ParticleSystem system in shieldEffect.GetComponentsInChildren<ParticleSystem>()) {
			system.Stop();
		}
	}

	private void ShowPickUpEffect(GameObject prefab, Vector3 position){
		GameObject effect = Instantiate(prefab, position, Quaternion.identity);
		// The effect is removed after 2 seconds.
		Destroy(effect, 2);
	}

	/// <summary>
	/// Turns toward direction by slerping at rotationSpeed per second, and does nothing for a zero
	/// vector.
	/// </summary>
	void RotateToDirection(Vector3 direction, float rotationSpeed)
    {
		if (direction != Vector3.zero) {
            Quaternion toRotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, rotationSpeed * Time.deltaTime);
        }
    }
}
