/*
 * Drives the hero selection screen. Portrait buttons call HeroSwap, which records the chosen god
 * in GameController.selectedGod and swaps the large portrait, the ability icons and the ability
 * text. Update shows the chosen god's abilities one after another, moving to the next every
 * timeStep seconds. nextAbility is the schedule that both Update and HeroSwap read and reset.
 * Awake fills the text tables and wires the buttons before either method uses them, and Back and
 * Confirm leave for the main menu or the lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class HeroMenuScript : MonoBehaviour {

    public Button HeroPortrait1;
    public Button HeroPortrait2;
    public Button HeroPortrait3;
    public Button HeroPortrait4;
    public Image HeroImage;
    public TMP_Text HeroAbilityTitle;
    public TMP_Text HeroAbilityDescription;
    public Image HeroAbility1;
    public Image HeroAbility2;
    public Image HeroAbility3;
    public Image HeroAbility4;
    public Sprite ZeusAbility1;
    public Sprite ZeusAbility2;
    public Sprite ZeusAbility3;
    public Sprite ZeusAbility4;
    public Sprite PoseidonAbility1;
    public Sprite PoseidonAbility2;
    public Sprite PoseidonAbility3;
    public Sprite PoseidonAbility4;
    public Button BackButton;
    public Button ConfirmButton;

    /// <summary>
    /// Parallel arrays filled in Awake: the same index gives an ability's title and its
    /// description.
    /// </summary>
    string[] ZeusAbilityNames;
    string[] ZeusAbilityDescriptions;
    string[] PoseidonAbilityNames;
    string[] PoseidonAbilityDescriptions;
    /// <summary>
    /// Scaled time since level load, in seconds, at which Update next changes the shown ability;
    /// timeStep is the gap between changes.
    /// </summary>
    float nextAbility;
    float timeStep;

    void Awake() {

        ZeusAbilityDescriptions = new string[] {
            "Swings your sword in an arc in front of you.\n\nBase Damage: 20 HP\n\nDuration: .5 seconds\n\nCooldown: 1 second",
            "Generates a static field that reflects damage.\n\nReflect Amount: 100%\n\nDuration: 1 second\n\nCooldown: 4 seconds",
            "Dashes the character towards the mouse.\n\nDash Range: 100 Units\n\nCooldown: 5 seconds",
            "Calls down lightning to strike in a small AoE.\n\nDamage: 30 HP\n\nRange: FOV\n\nAoE Radius: 10 Units\n\nCost: 100 Energy" };
        ZeusAbilityNames = new string[] { "Slash", "Counter", "Dash", "Lightning" };
        PoseidonAbilityDescriptions = new string[] {
            "Swings your sword in an arc in front of you.\n\nBase Damage: 20 HP\n\nDuration: .5 seconds\n\nCooldown: 1 second",
            "Creates a small earthquake zone for a medium duration, slowing enemies within it.\n\nSlow Amount: 50%\n\nDuration: 5 seconds\n\nCooldown: 10 seconds",
            "Becomes invincible and ignores collision for a short duration.\n\nDuration: 1 second\n\nCooldown: 4 seconds",
            "Creates a huge bubble, increased movement speed and opponents take damage over time.\n\nDPS: 10\n\nDuration: 3 seconds\n\nAoE Radius: 25 Units\n\nMove Speed Increase: 1.5x\n\nCost: 100 Energy" };
        PoseidonAbilityNames = new string[] { "Slash", "Tremors", "Aquethereal", "Bubble" };

        // Starts on the first portrait and the index 0 entries, matching the Zeus default set at
        // the end of Awake.
        HeroImage.sprite = HeroPortrait1.GetComponent<Image>().sprite;
        HeroAbilityDescription.text = ZeusAbilityDescriptions[0];
        HeroAbilityTitle.text = ZeusAbilityNames[0];
        HeroPortrait1.onClick.AddListener(delegate { HeroSwap(Abilities.God.Zeus); });
        HeroPortrait2.onClick.AddListener(delegate { HeroSwap(Abilities.God.Poseidon); });
        // Portraits 3 and 4 both pass God.Me, and both are hidden further down.
        HeroPortrait3.onClick.AddListener(delegate { HeroSwap(Abilities.God.Me); });
        HeroPortrait4.onClick.AddListener(delegate { HeroSwap(Abilities.God.Me); });
        BackButton.onClick.AddListener(delegate { Back(); });
        ConfirmButton.onClick.AddListener(delegate { Confirm(); });

        // With timeStep 5, the first ability change comes 5 seconds after the level loads.
        timeStep = 5.0f;
        nextAbility = timeStep;
        // timeSinceLevelLoad is scaled time, so a timeScale left at 0 would stop the ability text
        // from ever changing.
        Time.timeScale = 1;

        HeroPortrait3.gameObject.SetActive(false);
        HeroPortrait4.gameObject.SetActive(false);

        // Because selectedGod already equals Zeus here, clicking the first portrait straight away
        // changes nothing in HeroSwap.
        GameController.selectedGod = Abilities.God.Zeus;
    }

    void Update() {
        // The index comes from the scheduled time, not the current time. With timeStep 5, a
        // nextAbility of 5 gives index 1, the second ability. The next time is based on whole
        // seconds elapsed, so a frame at 5.3 s schedules 10, which shows index 2. A late frame at
        // 6.4 s schedules 11, which still floors to index 2.
        if (Time.timeSinceLevelLoad >= nextAbility) {
            // Any other god matches no case, so the text stays and nextAbility does not advance;
            // the check then passes again every frame.
            switch (GameController.selectedGod) {
                case Abilities.God.Zeus:
                    HeroAbilityDescription.text = ZeusAbilityDescriptions[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    HeroAbilityTitle.text = ZeusAbilityNames[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    nextAbility = Mathf.FloorToInt(Time.timeSinceLevelLoad) + timeStep;
                    break;
                case Abilities.God.Poseidon:
                    HeroAbilityDescription.text = PoseidonAbilityDescriptions[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    HeroAbilityTitle.text = PoseidonAbilityNames[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    nextAbility = Mathf.FloorToInt(Time.timeSinceLevelLoad) + timeStep;
                    break;
            }
        }
    }

    void HeroSwap(Abilities.God god) {
        // Picking the god that is already selected returns early and keeps the rotation timer
        // running.
        if (GameController.selectedGod != god) {
            GameController.selectedGod = god;

            switch (GameController.selectedGod) {
                case Abilities.God.Zeus:
                    HeroImage.sprite = HeroPortrait1.GetComponent<Image>().sprite;
                    HeroAbility1.sprite = ZeusAbility1;
                    HeroAbility2.sprite = ZeusAbility2;
                    HeroAbility3.sprite = ZeusAbility3;
                    HeroAbility4.sprite = ZeusAbility4;
                    // Shows the entry the rotation would show next, then gives it a full timeStep
                    // from the current whole second.
                    HeroAbilityDescription.text = ZeusAbilityDescriptions[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    HeroAbilityTitle.text = ZeusAbilityNames[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    nextAbility = Mathf.FloorToInt(Time.timeSinceLevelLoad) + timeStep;
                    break;
                case Abilities.God.Poseidon:
                    HeroImage.sprite = HeroPortrait2.GetComponent<Image>().sprite;
                    HeroAbility1.sprite = PoseidonAbility1;
                    HeroAbility2.sprite = PoseidonAbility2;
                    HeroAbility3.sprite = PoseidonAbility3;
                    HeroAbility4.sprite = PoseidonAbility4;
                    HeroAbilityDescription.text = PoseidonAbilityDescriptions[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    HeroAbilityTitle.text = PoseidonAbilityNames[Mathf.FloorToInt(nextAbility / timeStep) % Abilities.numAbilities];
                    nextAbility = Mathf.FloorToInt(Time.timeSinceLevelLoad) + timeStep;
                    break;
                // For God.Me only the large portrait changes; the icons, the text and the timer
                // keep the previous god's values.
                case Abilities.God.Me:
                    HeroImage.sprite = HeroPortrait3.GetComponent<Image>().sprite;
                    break;
                // Any other god value falls back to the fourth portrait's sprite.
                default:
                    HeroImage.sprite = HeroPortrait4.GetComponent<Image>().sprite;
                    break;
            }
        }
    }

    void Back() {
        // The scene name must match a scene added to the build for LoadScene to find it.
        SceneManager.LoadScene("MainMenuScene");
    }

    void Confirm() {
        SceneManager.LoadScene("LobbyScene");
    }
}
