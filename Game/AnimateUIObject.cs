/*
 * Loops a UI element's alpha in ping-pong toward targetValue over animationSpeed seconds per leg.
 * The alpha is either the RectTransform's graphic alpha, or the Outline effect colour alpha driven
 * by a value tween that starts at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateUIObject : MonoBehaviour
{
	public enum AnimationType
	{
		ImageAlpha,
		OutlineAlpha
	}

	public AnimationType type;

	public float animationSpeed = 1f;
	public float targetValue = 0.5f;

    private Outline outline;

	void Start ()
	{
		if(type == AnimationType.ImageAlpha)
        {
			LeanTween.alpha(GetComponent<RectTransform>(), targetValue, animationSpeed)
					 .setLoopPingPong();
		}
		else if(type == AnimationType.OutlineAlpha)
        {
			LeanTween.value(1, targetValue, animationSpeed)
					 .setLoopPingPong()
					 .setOnUpdate((float a) => {
						OutlineAnimation(a);
					});
		}

        outline = GetComponent<Outline>();
	}

    private void OutlineAnimation(float a)
    {
        Color c = outline.effectColor;
        c.a = a;
        outline.effectColor = c;
    }

    void OnDestroy()
    {
        // cancelAll stops every LeanTween tween in the scene, not only the ones this object
        // started.
        LeanTween.cancelAll();
    }
}
