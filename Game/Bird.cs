/*
 * Moves the bird back and forth by moveDistance along X in an endless ping-pong. At the end of
 * every leg it rotates to the negated current Y angle.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    public float moveDistance = 10;
	public float moveTime = 5;
    public float rotateTime = 0.2f;
	
	void Start ()
	{
		LeanTween.moveX(gameObject, transform.position.x + moveDistance, moveTime)
				 .setLoopPingPong()
				 .setOnCompleteOnRepeat(true)
				 .setOnComplete(() => {
						Rotate();
				});
    }

    private void Rotate()
    {
		LeanTween.rotateY(gameObject, -transform.rotation.eulerAngles.y, rotateTime);
    }
}
