/*
 * Shows a floating health bar and spawned damage and heal numbers for a character. For the local
 * player it also drives the blood splatter overlay that BloodSplatter registers. Each frame Update
 * compares HP with lastHP. A drop spawns a damage number and resets timer to at least 1. A rise or
 * no change spawns a green "+n" when HP rose and counts timer down. The bar and the splatter hide
 * when timer reaches 0 or HP is full.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterStats))]
public class HealthBar : MonoBehaviour
{
	public GameObject healthBarCanvas;
	public GameObject damageIndicatorCanvas;
	public GameObject damagePrefab;
	public Color green;
	public Image healthBarFill;
	public GameObject splatterCanvas;
	public bool bigger;
	
	Quaternion worldRotationOfHealthBar;
	CharacterStats stats;
	
	float lastHP;

	[HideInInspector]
	public float timer;

	void Start ()
	{
		// This fixed world rotation is reapplied every visible frame, so the bar does not turn
		// with the character.
		worldRotationOfHealthBar = Quaternion.Euler(30,45,0);
		stats = GetComponent<CharacterStats>();
		lastHP = stats.maxHP;
		timer = 1;
	}

	void Update ()
	{
		// Negative HP skips all updates and leaves the bar as it was last shown.
		if (stats.HP < 0)
			return;

		if (stats.HP != stats.maxHP)
		{
			if (timer > 0)
			{
				// For example, 30 of 120 HP gives a fill of 0.25.
				healthBarFill.fillAmount = (float)stats.HP/(float)stats.maxHP;
				healthBarCanvas.transform.rotation = worldRotationOfHealthBar;
				healthBarCanvas.SetActive(true);

				if(CharacterStats.localPlayerInstance == gameObject && splatterCanvas != null)
					splatterCanvas.SetActive(true);
			}

			float currentHP = stats.HP;

			// Equal HP takes this branch too, so timer only runs down while HP holds steady or
			// rises.
			if (currentHP >= lastHP) // if healing
			{
				// The cast to int truncates any fraction, so a gain below 1 spawns no number.
				int difference = (int)(currentHP - lastHP);
				lastHP = currentHP;
				timer -= Time.deltaTime;
				
				if (difference > 0)
				{
					GameObject damageObject = Instantiate(damagePrefab);
					damageObject.GetComponent<DamageIndicator>().rootCanvas = damageIndicatorCanvas;
					damageObject.transform.SetParent(damageIndicatorCanvas.transform, false);
					damageObject.GetComponentInChildren<TMPro.TMP_Text>().text = "+" + difference.ToString();
	
					damageObject.GetComponentInChildren<TMPro.TMP_Text>().color = green;
	
					if (bigger)
					{
						damageObject.GetComponent<DamageIndicator>().isBigger();
					}
					
				}
				if(CharacterStats.localPlayerInstance == gameObject && splatterCanvas != null)
					splatterCanvas.GetComponent<CanvasRenderer>().SetAlpha(timer);
				
			}
			else // if damaged
			{
				// difference is negative here, so the text already carries the minus sign; 80
				// falling to 65 shows "-15".
				int difference = (int)(currentHP - lastHP);
				GameObject damageObject = Instantiate(damagePrefab);
				damageObject.GetComponent<DamageIndicator>().rootCanvas = damageIndicatorCanvas;
				damageObject.transform.SetParent(damageIndicatorCanvas.transform, false);
				damageObject.GetComponentInChildren<TMPro.TMP_Text>().text = difference.ToString();

				if (bigger)
				{
					damageObject.GetComponent<DamageIndicator>().isBigger();
				}
				
				lastHP = currentHP;

				// Gives at least one more second of visibility after each hit.
				timer = Mathf.Max(1, timer);
			}
			if (timer <= 0f)
			{
				healthBarCanvas.SetActive(false);
				if(CharacterStats.localPlayerInstance == gameObject && splatterCanvas != null)
					splatterCanvas.SetActive(false);
			}

		}
		else
		{        
			healthBarCanvas.SetActive(false);
			if(CharacterStats.localPlayerInstance == gameObject && splatterCanvas != null)
				splatterCanvas.SetActive(false);
		}
	}


}
