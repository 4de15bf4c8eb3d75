using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class UI : MonoBehaviour
{
	public CharacterStats playerStats;
	public TMP_Text playersLeftText;
	public Image healthBar;
	public Image whiteHealthBar;

	public Image ultBar;
	public Image ultAbility;

	public TMP_Text timeUntilShrink;

	public Image heroImage;

	public GameController gm;

	[HideInInspector]
	public static int numPlayersLeft;
	private float pastPercentHealth;
	private float nextPercentHealth;
	private bool changed;

	private float startTime;
	private float delay;
	private float waitTime;
	private bool healthReduce;

	private void Awake()
	{
		nextPercentHealth = 1f;
		pastPercentHealth = 1f;
		delay = 0.5f;
		waitTime = 1f;
		healthReduce = false;
		changed = false;

		// Removed again in OnDestroy, so a destroyed UI is not called on a later spawn.
		OnPlayerSpawn.OnPlayerSpawnEvent += Initialize;

		// Stays off until a spawned player brings CharacterStats, as every frame reads
		// playerStats.
		enabled = false;

		// Other gods leave the sprite as it is.
		switch (GameController.selectedGod)
		{
			case Abilities.God.Zeus:
				heroImage.sprite = Resources.Load<Sprite>("Images/Icons_GodPortraits/Zeus_Icon");
				break;
			case Abilities.God.Poseidon:
				heroImage.sprite = Resources.Load<Sprite>("Images/Icons_GodPortraits/Poseidon_Icon");
				break;
			case Abilities.God.Athena:
				heroImage.sprite = Resources.Load<Sprite>("Images/Icons_GodPortraits/Athena_Icon");
				break;
		}
	}

	private void OnDestroy()
	{
		OnPlayerSpawn.OnPlayerSpawnEvent -= Initialize;
	}

	private void Initialize(GameObject player)
	{
		playerStats = player.GetComponent<CharacterStats>();

		if (playerStats != null)
		{
			enabled = true;
		}
		else
		{
			Debug.LogWarning("Spawned player has no CharacterStats component. Feels bad.");

			enabled = false;
		}
	}

	private void Update()
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		// Runs every frame while the condition holds, so EndGame is called again each frame.
		if (GameController.Instance.gameStarted && numPlayersLeft <= 1)
		{
			if (playerStats.HP > 0)
			{
				gm.EndGame(true);
			}
			else
			{
				gm.EndGame(false);
			}
		}

		playersLeftText.text = numPlayersLeft.ToString();

		float healthPercent = (float)playerStats.HP / (float)playerStats.maxHP;

		float energyPercent = (float)playerStats.energy / (float)playerStats.maxEnergy;

		healthBar.fillAmount = healthPercent;

		ultBar.fillAmount = energyPercent;

		ultAbility.fillAmount = energyPercent;

		//if the health is still going down but the player is taking damage, it will switch
		//if the next health point is at 75%, the first condition will sift to 50%, if the player
		//is still taking damage, the next health point is at 50% in this exaggerated case, the second condition will not set
		//the next health point to 50%, it will still be at 75% until the delay is over from the first damage

		if (healthPercent < nextPercentHealth && !healthReduce)
		{
			nextPercentHealth = healthPercent;
			startTime = Time.time;

			if (!changed)
			{
				changed = true;
			}
		}
		// Healing, or no change, sets the white bar straight to the health and cancels any pending
		// drain.
		if (healthPercent >= pastPercentHealth)
		{
			whiteHealthBar.fillAmount = healthPercent;
			nextPercentHealth = healthPercent;
			startTime = Time.time;
			changed = false;
			healthReduce = false;
		}

		// The white bar holds for waitTime (1 s) after a hit before it starts to drain.
		if (startTime + waitTime < Time.time && changed)
		{
			
			healthReduce = true;
			changed = false;
			startTime = Time.time;
			pastPercentHealth = whiteHealthBar.fillAmount;
		}

		if (healthReduce)
		{
			if (Time.time - startTime < delay)
			{
				// Drains linearly over delay (0.5 s): from 0.8 to 0.5, at 0.25 s in, it shows
				// 0.65.
				whiteHealthBar.fillAmount = nextPercentHealth + (delay - (Time.time - startTime)) * (pastPercentHealth - nextPercentHealth) / delay;
			}
			else
			{
				healthReduce = false;
				whiteHealthBar.fillAmount = nextPercentHealth;
				pastPercentHealth = nextPercentHealth;
			}
		}

		if (GameController.Instance.shrinking)
		{
			timeUntilShrink.text = "NOW!";
		}
		else
		{
			// Only the seconds part is shown: 0 reads "1:00" and 7 reads "0:07".
			int seconds = (int)GameController.Instance.UITime % 60;
			string pad = seconds < 10 ? ("0") : (string.Empty);

			timeUntilShrink.text = seconds == 0 ? "1:00" : "0:" + pad + seconds;
		}
	}

	public int getNumPlayers()
	{
		return numPlayersLeft;
	}
}
