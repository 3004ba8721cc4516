/*
 * Base class for collectable items that a magnet pulls toward the player. EnableMagnetize starts a
 * move tween, and subclasses call Magnetize every frame to point it at the player's current
 * position.
 */
using UnityEngine;

public class PickUpItem : MonoBehaviour {
	public GameObject effectPrefab;

	protected bool magnetized = false;
	protected Transform target;
	private int moveID;
	private float moveTime = .5f;
	// Use this for initialization
	void Start () {
	}

	public void EnableMagnetize(Transform player){
		target = player;
		magnetized = true;
		// Moving the item off the Bonus layer stops the player's magnet sphere from finding it
		// again and restarting the tween.
		gameObject.layer = LayerMask.NameToLayer("Default");
		moveID = LeanTween.move(gameObject, target.position, moveTime).id;
	}

	protected void Magnetize(){
		if(magnetized && target != null){
			// Updates the running tween's end point to where the player is now.
			LTDescr desc = LeanTween.descr(moveID);
			if(desc != null)
				desc.setTo(target.position);
		}
	}
}
