/*
 * Destroys its GameObject once its renderer is no longer visible to any camera.
 */
using UnityEngine;

public class LineDestroyer : MonoBehaviour
{
	void Start ()
	{
	}

    void OnBecameInvisible()
    {
        Destroy(gameObject);    
    }
}
