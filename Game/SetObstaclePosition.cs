/*
 * Recycles an ice obstacle pair: when this part leaves view behind the player, the pair moves to
 * the next x from ObstacleGenerator.
 */
using UnityEngine;

public class SetObstaclePosition : MonoBehaviour {
	public IceObstacle root;
	// Use this for initialization
	void Start () {
	}

	private void OnBecameInvisible(){
		// Skips the move when the player, the generator or the parent pair is missing.
		if(Gameplay.Instance.player == null || ObstacleGenerator.Instance == null || GetComponentInParent<IceObstacle>() == null)
			return;
		
		if(transform.position.x < Gameplay.Instance.player.position.x){
			root.SetPositions(ObstacleGenerator.Instance.getNextX());
		}
	}
}
