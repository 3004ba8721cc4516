using UnityEngine;

public class Gift : PickUpItem {
	/// <summary>
	/// Added to the score by PlayerController on pickup.
	/// </summary>
	public int reward = 5;
	public float rotateTime = 1;
	// Use this for initialization
	void Start () {
		// Loops a full turn each rotateTime seconds. It is cancelled on destroy.
		LeanTween.rotateAround(gameObject, Vector3.up, 360, rotateTime).setLoopClamp();
	}
	
	void OnDestroy(){
		LeanTween.cancel(gameObject);
	}

	// Update is called once per frame
	void Update () {
		Magnetize();
	}
}
