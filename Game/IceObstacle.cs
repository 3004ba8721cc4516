/*
 * Places a top and a bottom obstacle part at a given x, with the top at a random height and the
 * bottom a random distance below it, and turns both colliders back on.
 */
using UnityEngine;

public class IceObstacle : MonoBehaviour {
	public Transform iceTop;
	public Transform iceBottom;
	public float iceTopMaxY;
	public float iceTopMinY;

	public float minOffsetY, maxOffsetY;

	// Use this for initialization
	void Start () {
		
	}
	
	public void SetPositions(float x){
		Vector3 topPos = iceTop.position;
		topPos.x = x;
		topPos.y = Random.Range(iceTopMinY, iceTopMaxY);
		iceTop.position = topPos;

		Vector3 bottomPos = iceBottom.position;
		// The bottom part sits 0.2 units left of the top part.
		bottomPos.x = x - .2f;
		float rangeY = Random.Range(minOffsetY, maxOffsetY);
		// For example, a top y of 4 and a drawn offset of 1.5 put the bottom at y 2.5.
		bottomPos.y = topPos.y - rangeY;
		iceBottom.position = bottomPos;

		// SetObstaclePosition calls this again to move an existing pair ahead, so colliders
		// switched off by an earlier hit are turned back on.
		iceTop.GetComponentInChildren<Collider>().enabled = true;
		iceBottom.GetComponentInChildren<Collider>().enabled = true;
	}
}
