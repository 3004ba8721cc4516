/*
 * A right mouse press saves a screenshot to a fixed path, named with a random number from 100 to
 * 99999.
 */
using UnityEngine;

public class ScreenMaker : MonoBehaviour
{
	void Start()
	{
		
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            int num = Random.Range(100, 100000);
            ScreenCapture.CaptureScreenshot("E:\\Screenshots\\screen" + num + ".png", 1);
            Debug.Log("OK");
        }
    }
}
