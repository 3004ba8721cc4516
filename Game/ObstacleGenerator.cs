/*
 * Lays out the track of ice obstacle pairs. At start it spawns maxIceObstacles pairs, each a
 * random offset to the right of the previous one, and scatters small obstacles in every gap
 * between them. currentX holds the rightmost pair's x; getNextX moves it further right for pairs
 * that are being recycled ahead and fills the new gap the same way.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour {
	public static ObstacleGenerator Instance;

	public GameObject iceObstaclePrefab;
	public GameObject[] smallObstaclePrefabs;
	public float startX;
	public float minXOffset, maxXOffset;
	public float stepXMin, stepXMax;
	public float heightMin, heightMax;

	[HideInInspector]
	public float currentX;

	public int maxIceObstacles = 10;

	void Start(){
		Instance = this;

		currentX = startX;
		for(int i = 0; i < maxIceObstacles; i++){
			GameObject ice = Instantiate(iceObstaclePrefab);
			ice.GetComponent<IceObstacle>().SetPositions(currentX);
			// The last pair gets no gap after it, so the next getNextX call fills that gap.
			if(i == maxIceObstacles - 1)
				break;
			float rightX = currentX + Random.Range(minXOffset, maxXOffset);
			AddSmallObstacles(currentX, rightX);
			currentX = rightX;
		}
	}

	private void AddSmallObstacles(float leftX, float rightX){
		// Both ends are trimmed by a random step so small obstacles stay clear of the pairs; if no
		// room is left, none are placed.
		leftX += Random.Range(stepXMin, stepXMax);
		rightX -= Random.Range(stepXMin, stepXMax);
		while(leftX < rightX){
			// The upper bound is exclusive, and -1 leaves this step empty, so with 3 prefabs a
			// step is empty one time in 4.
			int randomIndex = Random.Range(-1, smallObstaclePrefabs.Length);
			if(randomIndex >= 0){
				Vector3 pos = smallObstaclePrefabs[randomIndex].transform.position;
				pos.x = leftX;
				pos.y = Random.Range(heightMin, heightMax);
				Instantiate(smallObstaclePrefabs[randomIndex], pos, smallObstaclePrefabs[randomIndex].transform.rotation);
			}
			leftX += Random.Range(stepXMin, stepXMax);
		}
	}
	
	public float getNextX(){
		float nextX = currentX + Random.Range(minXOffset, maxXOffset);
		AddSmallObstacles(currentX, nextX);
		currentX = nextX;
		return currentX;
	}
}
