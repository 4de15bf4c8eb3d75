/*
 * Runs a step-by-step tutorial overlay by holding the current step in TextNumber and, each frame,
 * running only the matching case of the switch in Update. Most steps wait for E; others wait for a
 * specific key or mouse button, blinking a red image on a timer until the input arrives, then
 * showing a green image briefly before moving on. OnSpawn, registered in Awake, picks the item and
 * monster on the player's side and hides them. Update later reveals them and subscribes Switch1
 * and Switch2 to their pickup and death events. Those handlers raise the transition counter, which
 * unblocks steps 10 and 12.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialCanvasScript : MonoBehaviour
{
    // Level 1 (Intro) Text
    public GameObject Welcome1;
        public GameObject Welcome2;
        public GameObject Movement;
        public GameObject Item;
        public GameObject AbilityIntro;
        public GameObject AbilityPrimary;
        public GameObject AbilitySecondary;
        public GameObject AbilityMovement;
        public GameObject AbilityUltDesc1;
        public GameObject AbilityUltDesc2;
        public GameObject AbilityUlt;

    // Level 2 (Camp) Text
    public GameObject Camp1;
        public GameObject Camp2;
        public GameObject Camp3;

    // Level 3 (Final) Text
    public GameObject Final1;
        public GameObject Final2;
        public GameObject MovementWDef;
        public GameObject MovementWFlash;
        public GameObject MovementWComplete;

        public GameObject MovementADef;
        public GameObject MovementAFlash;
        public GameObject MovementAComplete;

        public GameObject MovementSDef;
        public GameObject MovementSFlash;
        public GameObject MovementSComplete;

        public GameObject MovementDDef;
        public GameObject MovementDFlash;
        public GameObject MovementDComplete;

        public GameObject MouseBlank;
        public GameObject MouseLCRed;
        public GameObject MouseLCGreen;
        public GameObject MouseRCRed;
        public GameObject MouseRCGreen;

        public GameObject SpaceBarBlank;
        public GameObject SpaceBarRed;
        public GameObject SpaceBarGreen;

        public GameObject RBlank;
        public GameObject RRed;
        public GameObject RGreen;

    // Item and Monster Level Spawns
    public Item item1;
    public Item item2;
    public Killable monster1;
    public Killable monster2;
    /// <summary>
    /// item and monster stay null until OnSpawn runs; Update and OnDestroy check for null before
    /// using them, while Switch1 and Switch2 only run through a subscription made on a non-null
    /// instance.
    /// </summary>
    private Killable monster;
    private Item item;

    private GameObject switch1;
    private GameObject switch2;

    // Values for Text Control
    private int TextNumber;
    /// <summary>
    /// Counts finished objectives: 0 before the item is picked up, 1 after Switch1, 2 after
    /// Switch2. Step 10 waits while it is 0 and step 12 waits while it is 1.
    /// </summary>
    private int transition;
    /// <summary>
    /// One done flag per movement key, indexed in the order W, S, A, D as used in step 2, not in
    /// the order the fields are declared.
    /// </summary>
    private bool[] movement;
    /// <summary>
    /// Time of the next blink toggle for each movement key, with the same W, S, A, D indexing as
    /// movement.
    /// </summary>
    private float[] movementRed;
    /// <summary>
    /// addTime is how long a blinking image stays hidden, and also how long a green confirmation
    /// stays up; flashTime is how long a blinking image stays visible.
    /// </summary>
    private float addTime;
    private float flashTime;
    /// <summary>
    /// abilityRed is the next toggle time for the single red blink shared by steps 4 to 9, and
    /// abilityGreen is the time a green confirmation ends; abilityGreenB is true while that
    /// confirmation or the final timeout is pending.
    /// </summary>
    private float abilityRed;
    private float abilityGreen;
    private bool abilityGreenB;

    // Starting Conditions - All Text is OFF without being deactivated
    void Start()
    {
        // Only Welcome1 is left visible; every other panel and key image is hidden so each step
        // can switch on exactly what it needs.
        Welcome1.SetActive(true);
        Welcome2.SetActive(false);
        Movement.SetActive(false);
        AbilityIntro.SetActive(false);
        AbilityPrimary.SetActive(false);
        AbilitySecondary.SetActive(false);
        AbilityMovement.SetActive(false);
        AbilityUltDesc1.SetActive(false);
        AbilityUltDesc2.SetActive(false);
        AbilityUlt.SetActive(false);
        Camp1.SetActive(false);
        Camp2.SetActive(false);
        Camp3.SetActive(false);
        Final1.SetActive(false);
        Final2.SetActive(false);
        MovementWFlash.SetActive(false);
        MovementWComplete.SetActive(false);
        MovementAFlash.SetActive(false);
        MovementAComplete.SetActive(false);
        MovementSFlash.SetActive(false);
        MovementSComplete.SetActive(false);
        MovementDFlash.SetActive(false);
        MovementDComplete.SetActive(false);
        
        MovementWDef.SetActive(false);
        MovementADef.SetActive(false);
        MovementSDef.SetActive(false);
        MovementDDef.SetActive(false);

        MouseLCRed.SetActive(false);
        MouseLCGreen.SetActive(false);
        MouseRCRed.SetActive(false);
        MouseRCGreen.SetActive(false);
        MouseBlank.SetActive(false);

        SpaceBarRed.SetActive(false);
        SpaceBarGreen.SetActive(false);
        SpaceBarBlank.SetActive(false);

        RRed.SetActive(false);
        RGreen.SetActive(false);
        RBlank.SetActive(false);

        // Counters and flags start from step 0 with no objectives met and no movement key pressed.
        TextNumber = 0;
        transition = 0;
        movement = new bool[]{false, false, false, false};

        // We need these to flash at different intervals
        addTime = 0.75f;
        flashTime = 0.25f;

        // We need to be able to tell when keys are pressed, or when the player finishes the menu, to cycle on
        abilityGreenB = false;
    }

    void Awake()
    {
        // The handler is added here and removed in OnDestroy, so the spawn event never calls back
        // into a destroyed canvas.
        OnPlayerSpawn.OnPlayerSpawnEvent += OnSpawn;
    }

    void OnSpawn(GameObject player)
    {
        // A spawn exactly at x = 0 takes the else branch and gets item2 and monster2.
        if (player.transform.position.x < 0.0f)
        {
            item = item1;
            monster = monster1;

        } else {

            item = item2;
            monster = monster2;
        }
        
        // Both objects stay hidden until Update reveals the item at the end of step 9 and the
        // monster at the end of step 11.
        item.gameObject.SetActive(false);
        monster.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The null checks cover a canvas destroyed before any spawn; removing a handler that was
        // never added, or was already removed by Switch1 or Switch2, has no effect in C#.
        if (monster != null)
            monster.OnDeath -= Switch2;

        if (item != null)
            item.OnPickUp -= Switch1;
        
        OnPlayerSpawn.OnPlayerSpawnEvent -= OnSpawn;
    }

    void Switch1(GameObject thing)
    {
        // this.Item is the GameObject text field named Item, not the item field of type Item; the
        // pickup hides that prompt and shows the first camp text.
        this.Item.SetActive(false);
        Camp1.SetActive(true);
        // Raising transition from 0 to 1 is what lets step 10 accept E.
        transition += 1;
        // Unsubscribing here means a second pickup event cannot raise transition again.
        item.OnPickUp -= Switch1;
    }

    void Switch2(GameObject thing)
    {
        Camp3.SetActive(false);
        Final1.SetActive(true);
        // Raising transition from 1 to 2 lets step 12 accept E; the handler then unsubscribes so
        // later death events are ignored.
        transition += 1;
        monster.OnDeath -= Switch2;
    }

    // Update is called once per frame
    void Update()
    { 
        // Each step advances by one and then breaks, so the next step's case first runs on the
        // following frame, where GetKeyDown is no longer true for the same press; one E press
        // therefore moves exactly one step.
        switch(TextNumber)
        {
            // First Text: "Welcome"
            case 0:
                if (Input.GetKeyDown(KeyCode.E))
                {
                    Welcome1.SetActive(false);
                    Welcome2.SetActive(true);
                    TextNumber += 1;
                }
                break;
            // Second Text: "The first level will tell you how..."
            case 1:
                if (Input.GetKeyDown(KeyCode.E))
                {
                    Welcome2.SetActive(false);
                    Movement.SetActive(true);

                    MovementWDef.SetActive(true);
                    MovementADef.SetActive(true);
                    MovementSDef.SetActive(true);
                    MovementDDef.SetActive(true);

                    // Set the new values within these, since we will cycle through them during each state that we set them.
                    var temp = Time.time;
                    // Staggers each key's first blink by flashTime; starting at time 10, W blinks
                    // from 10, S from 10.25, A from 10.5 and D from 10.75.
                    movementRed = new float[]{temp, temp + flashTime, temp + (flashTime * 2), temp + (flashTime * 3)};
                    
                    TextNumber += 1;
                }
                break;
            // Third Text: "Controls for Tutorial"
            case 2:
                // direction stays true only when every key has been pressed, because each
                // unfinished key clears it; keys may be pressed in any order and across any number
                // of frames.
                bool direction = true;

                // W Move
                if (movement[0] == false)
                {
                    // A press switches that key from its blinking image to its Complete image and
                    // sets its flag, after which the key is never checked again.
                    if (Input.GetKeyDown(KeyCode.W))
                    {
                        MovementWFlash.SetActive(false);
                        MovementWComplete.SetActive(true);
                        movement[0] = true;
                    }
                    else
                    {  
                        // Checks whether it is time to switch red/not red first. 

                        if(movementRed[0] < Time.time)
                        {

                            // If the Flash Image is active, we are going from not red to not red;
                            movementRed[0] = (MovementWFlash.activeSelf) ? Time.time + addTime :
                                                                            Time.time + flashTime;
                            MovementWFlash.SetActive(!MovementWFlash.activeSelf);
                        }
                        
                        direction = false;
                    }
                }

                // S Move
                if (movement[1] == false)
                {
                    if (Input.GetKeyDown(KeyCode.S))
                    {
                        MovementSFlash.SetActive(false);
                        MovementSComplete.SetActive(true);
                        movement[1] = true;
                    }
                    else
                    {  
                        // Checks whether it is time to switch red/not red first. 

                        if(movementRed[1] < Time.time)
                        {

                            // If the Flash Image is active, we are going from not red to not red;
                            movementRed[1] = (MovementSFlash.activeSelf) ? Time.time + addTime :
                                                                            Time.time + flashTime;
                            MovementSFlash.SetActive(!MovementSFlash.activeSelf);
                        }
                        
                        direction = false;
                    }
                }

                // A Move
                if (movement[2] == false)
                {
                    if (Input.GetKeyDown(KeyCode.A))
                    {
                        MovementAFlash.SetActive(false);
                        MovementAComplete.SetActive(true);
                        movement[2] = true;
                    }
                    else
                    {  
                        // Checks whether it is time to switch red/not red first. 

                        if(movementRed[2] < Time.time)
                        {

                            // If the Flash Image is active, we are going from not red to not red;
                            movementRed[2] = (MovementAFlash.activeSelf) ? Time.time + addTime :
                                                                            Time.time + flashTime;
                            MovementAFlash.SetActive(!MovementAFlash.activeSelf);
                        }
                        
                        direction = false;
                    }
                }

                // D Move
                if (movement[3] == false)
                {
                    if (Input.GetKeyDown(KeyCode.D))
                    {
                        MovementDFlash.SetActive(false);
                        MovementDComplete.SetActive(true);
                        movement[3] = true;
                    }
                    else
                    {  
                        // Checks whether it is time to switch red/not red first. 

                        if(movementRed[3] < Time.time)
                        {

                            // If the Flash Image is active, we are going from not red to not red;
                            movementRed[3] = (MovementDFlash.activeSelf) ? Time.time + addTime :
                                                                            Time.time + flashTime;
                            MovementDFlash.SetActive(!MovementDFlash.activeSelf);
                        }
                        
                        direction = false;
                    }
                }

                // Runs on the first frame in which all four flags are set, hiding the movement
                // prompt and its key images and showing the ability introduction.
                if (direction)
                {
                    Movement.SetActive(false);
                    MovementWDef.SetActive(false);
                    MovementADef.SetActive(false);
                    MovementSDef.SetActive(false);
                    MovementDDef.SetActive(false);

                    AbilityIntro.SetActive(true);
                    TextNumber += 1;
                }
                break;
            // Fourth Text: "There are 2k ways to play A Game"
            case 3:
                if (Input.GetKeyDown(KeyCode.E))
                {
                    AbilityIntro.SetActive(false);
                    AbilityPrimary.SetActive(true);

                    MouseBlank.SetActive(true);
                    // Setting the red timer to now makes the left-click image start blinking on
                    // the first frame of step 4.
                    abilityRed = Time.time;

                    TextNumber += 1;
                }
            break;
            // Fifth Text: "This is Primary"
            case 4:
                // The first click shows green, hides red and sets a deadline addTime ahead;
                // further clicks are ignored while abilityGreenB is true.
                if (Input.GetMouseButtonDown(0))
                {
                    if (!abilityGreenB)
                    {
                        abilityGreenB = true;
                        abilityGreen = Time.time + addTime;

                        MouseLCGreen.SetActive(true);
                        MouseLCRed.SetActive(false);
                    }
                } 
                else if (abilityRed < Time.time && !abilityGreenB)
                {
                    abilityRed = (MouseLCRed.activeSelf) ? Time.time + addTime :
                                                                    Time.time + flashTime;
                    MouseLCRed.SetActive(!MouseLCRed.activeSelf);
                }

                // Clicking at time 20 sets abilityGreen to 20.75, so the step advances on the
                // first frame after 20.75.
                if (abilityGreen < Time.time && abilityGreenB)
                {
                    AbilityPrimary.SetActive(false);
                    AbilitySecondary.SetActive(true);
                    MouseLCGreen.SetActive(false);
                        // Clearing the flag lets the next step accept its own input; abilityRed
                        // carries over, so if it is already past, step 5 blinks on its first
                        // frame.
                        abilityGreenB = false;
                    
                    TextNumber += 1;
                }
            break;
            // Sixth Text: "This is Secondary"
            case 5:
                if (Input.GetMouseButtonDown(1))
                {
                    if (!abilityGreenB)
                    {
                        abilityGreenB = true;
                        abilityGreen = Time.time + addTime;

                        MouseRCGreen.SetActive(true);
                        MouseRCRed.SetActive(false);
                    }
                } 
                else if (abilityRed < Time.time && !abilityGreenB)
                {
                    abilityRed = (MouseRCRed.activeSelf) ? Time.time + addTime :
                                                                    Time.time + flashTime;
                    MouseRCRed.SetActive(!MouseRCRed.activeSelf);
                }

                if (abilityGreen < Time.time && abilityGreenB)
                {
                    AbilitySecondary.SetActive(false);
                    AbilityMovement.SetActive(true);

                    // The mouse image is swapped for the space bar image as the prompt moves to
                    // the movement ability.
                    MouseBlank.SetActive(false);
                    SpaceBarBlank.SetActive(true);

                    abilityGreenB = false;
                    
                    TextNumber += 1;
                }
            break;
            // Seventh Text: "This is Movement"
            case 6:
                // Same press, green hold and red blink pattern as the mouse steps, applied to the
                // space bar images.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (!abilityGreenB)
                    {
                        abilityGreenB = true;
                        abilityGreen = Time.time + addTime;

                        SpaceBarGreen.SetActive(true);
                    }
                } 
                else if (abilityRed < Time.time && !abilityGreenB)
                {
                    abilityRed = (SpaceBarRed.activeSelf) ? Time.time + addTime :
                                                                    Time.time + flashTime;
                    SpaceBarRed.SetActive(!SpaceBarRed.activeSelf);
                }

                if (abilityGreen < Time.time && abilityGreenB)
                {
                    // After the green hold, the ultimate description begins and the space bar
                    // image is hidden.
                    AbilityMovement.SetActive(false);
                    AbilityUltDesc1.SetActive(true);

                    TextNumber += 1;

                    SpaceBarBlank.SetActive(false);

                    abilityGreenB = false;
                }
            break;
            // Eighth Text: "This is Ultimate (1)"
            case 7:
                if (Input.GetKeyDown(KeyCode.E))
                {
                    AbilityUltDesc1.SetActive(false);
                    AbilityUltDesc2.SetActive(true);

                    TextNumber += 1;
                }
            break;
            // Ninth Text: "This is Ultimate (2)"
            case 8:
                if (Input.GetKeyDown(KeyCode.E))
                {
                    AbilityUltDesc2.SetActive(false);
                    AbilityUlt.SetActive(true);

                    RBlank.SetActive(true);

                    TextNumber += 1;

                    // Unlike later activations, this is not done automatically
                    CharacterStats.localPlayerInstance.GetComponent<CharacterStats>().energy = 100;
                }
            break;
            // Tenth Text: "Good luck (Item Spawns)"
            case 9:
                // GetKeyUp means the green confirmation starts when R is released, not when it is
                // pressed.
                if (Input.GetKeyUp(KeyCode.R))
                {
                    if (!abilityGreenB)
                    {
                        abilityGreenB = true;
                        abilityGreen = Time.time + addTime;

                        RGreen.SetActive(true);
                    }
                } 
                else if (abilityRed < Time.time && !abilityGreenB)
                {
                    abilityRed = (RRed.activeSelf) ? Time.time + addTime :
                                                                    Time.time + flashTime;
                    RRed.SetActive(!RRed.activeSelf);
                }

                // After the green hold, the ultimate prompt gives way to the item text and the
                // item on the player's side is shown.
                if (abilityGreen < Time.time && abilityGreenB)
                {
                    AbilityUlt.SetActive(false);
                    Item.SetActive(true);

                    // With no item assigned by OnSpawn, Switch1 is never subscribed, so transition
                    // stays 0 and step 10 keeps waiting.
                    if (item != null)
                    {
                        item.OnPickUp += Switch1;
                        item.gameObject.SetActive(true);
                    }

                    TextNumber += 1;

                    RBlank.SetActive(false);

                    abilityGreenB = false;
                }
            break;
            // Eleventh Text: "Pick Up the Item"
            case 10:
                // E is ignored until Switch1 has run; once the item is picked up, E moves on to
                // the second camp text.
                if (transition == 0)
                    break;
            
                // On pick up, Switch1 will be triggered 
                if (Input.GetKeyDown(KeyCode.E))
                {
                    Camp1.SetActive(false);
                    Camp2.SetActive(true);

                    TextNumber += 1;
                }
                break;
            // Twelfth Text: "Defeat the AI (Monster Spawns)"
            case 11:
                // The monster is revealed and Switch2 subscribed in the same press that moves to
                // step 12, so its death can only be counted from step 12 onward.
                if (Input.GetKeyDown(KeyCode.E))
                {
                    Camp2.SetActive(false);
                    Camp3.SetActive(true);
                
                    // Wait until everything is ready to go, then throw the monster
                    TextNumber += 1;
                    if (monster != null)
                    {
                        monster.OnDeath += Switch2;
                        monster.gameObject.SetActive(true);
                    }
                }
                break;
            // Thirteenth Text: "Arena ahoy, good luck"  
            case 12:
                // While transition is 1 the monster has not died, so E is ignored until Switch2
                // raises it to 2.
                if (transition == 1)
                    break;
                
                // On death, Switch2 will be triggered 

                if (Input.GetKeyDown(KeyCode.E))
                {
                    // Final1 is hidden here; Final2 then stays up until step 13 times out.
                    Final1.SetActive(false);
                    Final2.SetActive(true);

                    TextNumber += 1;
                }

                break;
            // Fourteenth Text: "We'll return you home to the menu"
            case 13:
                // Setting the new values within these, since we will cycle through
                // until it times out
                if (!abilityGreenB)
                    {
                        abilityGreenB = true;
                        abilityGreen = Time.time + 2.5f;
                    }

                // When the deadline passes Final2 is hidden, the flag is cleared and TextNumber
                // becomes 14, which matches no case, so Update does nothing from then on.
                if (abilityGreen < Time.time && abilityGreenB)
                {
                    abilityGreenB = false;
                    Final2.SetActive(false);

                    TextNumber += 1;
                }
            
            break;
            default:
            break;
        }
    }
}
