/*
 * Shows health as the thumb image's fill: current health over maxHealth, clamped to 0–1. For
 * example, 30 of 100 fills 0.3 and 150 fills it completely.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeBar : MonoBehaviour
{

	public Image thumb;

	public static LifeBar Instance;
	[HideInInspector]
	public float maxHealth = 100;

	void Awake()
	{
		Instance = this;
	}

	void Start ()
	{
		thumb.fillAmount = 1;
	}

	public void SetMaxHealth(float value)
    {
		maxHealth = value;
	}


	public void SetValue(float currentHealth)
	{		
		thumb.fillAmount = Mathf.Clamp01(currentHealth / maxHealth);
	}
}
