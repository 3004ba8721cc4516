using UnityEngine;

public class Bonus : PickUpItem {
	public enum BonusType{
		Life,
		Magnet,
		Shield
	}
	public BonusType type;
	public float value = 1;
	public float animationTime = 1;
	// Use this for initialization
	void Start () {
		// One full turn every animationTime seconds, looping. It is cancelled in OnDestroy.
		LeanTween.rotateAround(gameObject, Vector3.up, 360, animationTime).setLoopClamp();
	}
	
	void OnDestroy(){
		LeanTween.cancel(gameObject);
	}

	// Update is called once per frame
	void Update () {
		Magnetize();
	}
}
