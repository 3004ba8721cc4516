/*
 * At start, aligns the camera's left view edge with startLeftBound. Then, while playing and while
 * the target moves right, it eases toward the target plus the gap measured at start.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform target;
	public Transform startLeftBound;

	private float xOffset;

	private Rigidbody targetBody;
					
	void Start ()
	{
		SetStartPosition();
		targetBody = target.GetComponent<Rigidbody>();
		xOffset = Mathf.Abs(target.position.x - transform.position.x);
	}

    private void SetStartPosition()
    {
		//Get start point offset X
		float lengthZ = startLeftBound.position.z - transform.position.z;
		float viewX = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0, lengthZ)).x;

		// Example: a left view edge at x -12 and a bound at -10 give an offset of -2, so the
		// camera moves 2 to the right and its left edge lands on -10.
		float valueOffsetX = viewX - startLeftBound.position.x;
		Vector3 pos = transform.position;
		pos.x -= valueOffsetX;
		transform.position = pos;
	}

    void Update ()
	{
		if (!Gameplay.Instance.isPlaying())
		{
			return;
		}

		if(targetBody.velocity.x <= 0)
		{
			return;
		}

		Vector3 pos = transform.position;
		pos.x = Mathf.Lerp(pos.x, target.position.x + xOffset, 0.5f);
		transform.position = pos;
	}
}
