/*
 * Fills an island with content once at start: one random texture for all its renderers, and at
 * each obstacle point either nothing, an obstacle or a bonus. The point states are drawn first,
 * with each bonus clearing its neighbours, and every spawned object is kept in items. Once the
 * island has been seen and then leaves view, it destroys those items, its material copies and
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandGenerator : MonoBehaviour {
	public Transform[] obstaclePoints;
	public GameObject[] obstaclePrefabs;
	public GameObject[] bonusPrefabs;
	public float bonusHeight = 2f;
	public float minObstacleScale = .6f;
	public float maxObstacleScale = .8f;

	private bool isVisible = false;
	/// <summary>
	/// Holds one value per point: 0 means empty, 1 an obstacle, 2 a bonus.
	/// </summary>
	private int[] pointStates;
	private List<GameObject> items = new List<GameObject> ();

	public Texture[] islandTextures = new Texture[10];

	// Use this for initialization
	void Start () {
		Generate ();	
	}

	/// <summary>
	/// Tilts the first point's obstacle by 5 degrees and the last point's by -5, reversing both
	/// when the prefab's y angle is above zero. For example, y 180 at index 0 gives -5, and middle
	/// points get 0.
	/// </summary>
	private float getItemZRotation(int index, int obstacleID){
		int sign = 1;
		if (obstaclePrefabs [obstacleID].transform.eulerAngles.y > 0)
			sign = -1;
		if (index == 0)
			return 5 * sign;
		if (index == obstaclePoints.Length - 1)
			return -5 * sign;
		return 0;
	}

	private void Generate(){
		int textureID = Random.Range (0, islandTextures.Length);
		foreach(Renderer rend in GetComponentsInChildren<Renderer>()){
			// Reading material makes a copy for each renderer, and OnBecameInvisible destroys
			// those copies.
			rend.material.mainTexture = islandTextures[textureID];
		}

		pointStates = new int[obstaclePoints.Length];
		InitPointStates ();

		for(int i = 0; i < pointStates.Length; i++){
			switch(pointStates[i]){
				case 0:
//					do nothing
					break;
				case 1:
//					instantiate obstacle
					int randomObstacle = Random.Range(0, obstaclePrefabs.Length);
					GameObject obstacle = Instantiate(obstaclePrefabs[randomObstacle], obstaclePoints[i].position, obstaclePrefabs[randomObstacle].transform.rotation);
					// Keeps the prefab's y rotation, sets x to 0 and sets z to the edge tilt.
					obstacle.transform.rotation = Quaternion.Euler(0, obstaclePrefabs[randomObstacle].transform.eulerAngles.y, getItemZRotation(i, randomObstacle));
					obstacle.transform.localScale = Vector3.one * Random.Range(minObstacleScale, maxObstacleScale);
					items.Add(obstacle);
					break;
				case 2:
//					instantiate bonus
					int randomBonus = Random.Range(0, bonusPrefabs.Length);
					// Bonuses float bonusHeight above the point and are not rotated.
					GameObject bonus = Instantiate(bonusPrefabs[randomBonus], obstaclePoints[i].position + Vector3.up * bonusHeight, Quaternion.identity);
					items.Add(bonus);
					
					break;
			}
			pointStates[i] = Random.Range(0, 3);
		}

	}

	/// <summary>
	/// Draws 0, 1 or 2 for each point, then empties both neighbours of every bonus. For example,
	/// 2,2,1 becomes 2,0,1, because the second bonus is cleared before the loop reaches it.
	/// </summary>
	private void InitPointStates(){
		for(int i = 0; i < pointStates.Length; i++){
			pointStates[i] = Random.Range(0, 3);
		}

		for(int i = 0; i < pointStates.Length; i++){
			if(pointStates[i] == 2){
				if(i > 0) 
					pointStates[i - 1] = 0;
				if(i < pointStates.Length - 1)
					pointStates[i + 1] = 0;
			}
		}
	}

	private void OnBecameVisible(){
		isVisible = true;
	}
	
	/// <summary>
	/// Acts only after the island has been visible once, so it is not removed before it ever
	/// appears on screen.
	/// </summary>
	private void OnBecameInvisible(){
		if(isVisible){
			if(items.Count > 0){
				foreach(GameObject item in items) {
					Destroy(item);
				}
				items.Clear();
			}
			foreach(Renderer rend in GetComponentsInChildren<Renderer>())
				Destroy(rend.material);
			
			Destroy(gameObject);
		}
	}
}
