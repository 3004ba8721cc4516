using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
	private Text text;
	private float accum = 0;
	private int frames = 0;	
	private float timeleft;
	
	public float updateInterval = 0.5f;
			
	// Use this for initialization
	void Start ()
	{
		text = GetComponent<Text>();
		timeleft = updateInterval;
	}

	void Update ()
	{
		timeleft -= Time.deltaTime;
		// Sums frame rates in game time, so a time scale of zero adds zero to the average.
		accum += Time.deltaTime > 0 ? Time.timeScale/Time.deltaTime : 0;
		++frames;

		// Interval ended - update GUI text and start new interval
		if(timeleft <= 0.0f)
		{
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            // The shown value is the mean of per-frame rates over the interval, not frames divided
            // by elapsed time.
			text.text = string.Format("{0:F2} FPS", fps);
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
