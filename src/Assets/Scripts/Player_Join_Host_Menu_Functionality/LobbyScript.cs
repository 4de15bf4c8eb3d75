/*
 * Runs a networked waiting room and hero picker. The master client owns the player and AI lines,
 * keyed by Photon player ID or AI number, and pushes them to the other clients. Those clients
 * rebuild their copies and ask the master to broadcast the joined text. Every client keeps its own
 * ready count, and the master overwrites the others' counts with its own value. The master adds AI
 * slots by shrinking the room's MaxPlayers while every client raises GameController.AICount, so
 * the displayed capacity stays the same. The host loads the match once everyone counted is ready,
 * and the hero panel writes the chosen god to GameController.selectedGod.
 */
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class LobbyScript : PunBehaviour
{
    public GameObject UILobby;
    public GameObject UIHero;

    public Button PlayButton;
    public Button ReadyButton;
    public Button ExitButton;
    public Button AddAIButton;
    public Button RemoveAIButton;
    public Button ChangeHeroButton;

    public TMP_Text PlayerCount;
    public TMP_Text PlayerList;
    public TMP_Text RoomName;

    /// <summary>
    /// Display line for each human, keyed by Photon player ID. Only the master's copy is
    /// authoritative; other clients receive it through UpdateDict.
    /// </summary>
    IDictionary<int, string> playerTextDict = new Dictionary<int, string>();
    /// <summary>
    /// Display line for each AI, keyed by its 1-based AI number, so the first AI added is key 1.
    /// </summary>
    IDictionary<int, string> AITextDict = new Dictionary<int, string>();
    Dictionary<int, bool> players;

    private bool isHost = false;
    private bool isReady;
    /// <summary>
    /// Counts ready humans plus every AI, since each AI is added already ready. With two humans
    /// both ready and one AI, this is 3.
    /// </summary>
    private int readyPlayerCount;
    /// <summary>
    /// Humans in the room plus AIs. For example, 2 players and 1 AI give 3.
    /// </summary>
    private int playerCount
    {
        get { return PhotonNetwork.room.PlayerCount + GameController.AICount; }
    }

    public Button HeroPortrait1;
    public Button HeroPortrait2;
    public Button HeroPortrait3;
    public Button HeroPortrait4;

    public Image HeroImage;
    public TMP_Text HeroImageTitle;
    public TMP_Text HeroImageDescription;
    public TMP_Text HeroAbilityTitle;
    public TMP_Text HeroAbilityDescription;

    public Image HeroAbility1;
    public Image HeroAbility2;
    public Image HeroAbility3;
    public Image HeroAbility4;
    public Image HeroAbilityBackground;
    public Button HeroAbilityB1;
    public Button HeroAbilityB2;
    public Button HeroAbilityB3;
    public Button HeroAbilityB4;

    public Sprite HeroAbilityBG1;
    public Sprite HeroAbilityBG2;
    public Sprite HeroAbilityBG3;
    public Sprite HeroAbilityBG4;

    public Sprite ZeusAbility1;
    public Sprite ZeusAbility2;
    public Sprite ZeusAbility3;
    public Sprite ZeusAbility4;

    public Sprite PoseidonAbility1;
    public Sprite PoseidonAbility2;
    public Sprite PoseidonAbility3;
    public Sprite PoseidonAbility4;

    public Sprite AthenaAbility1;
    public Sprite AthenaAbility2;
    public Sprite AthenaAbility3;
    public Sprite AthenaAbility4;

    public Button BackButton;
    public Button ConfirmButton;

    /// <summary>
    /// Ability panel last shown, 1 to 4. It starts at 0, so the first AbilitySwap always redraws.
    /// </summary>
    private int currAbility = 0;

    public Sprite unselectedBevel;
    public Sprite selectedBevel;
    public Image HeroBorder1;
    public Image HeroBorder2;
    public Image HeroBorder3;
    public Image HeroBorder4;

    void Awake()
    {
        // With this set, a LoadLevel call on the master makes the other clients in the room load
        // the same scene. PlayGameAll and the host's Exit depend on this.
        PhotonNetwork.automaticallySyncScene = true;

        //In case of restarting tutorial
        if(GameController.tutorial)
        {
            GameController.selectedGod = Abilities.God.Zeus;
        }

        ExitButton.gameObject.SetActive(true);
        ChangeHeroButton.gameObject.SetActive(true);
        ExitButton.onClick.AddListener(delegate { Exit(); });
        ChangeHeroButton.onClick.AddListener(delegate { ChangeHero(); });
        // Host and guest take different paths. The host registers itself locally, while a guest
        // has to ask the master over RPC to register it.
        isHost = PhotonNetwork.isMasterClient;
        if (isHost) //dont need to ready up
        {
            PlayButton.onClick.AddListener(delegate { PlayGameAll(); });
            PlayButton.gameObject.SetActive(false);
            ReadyButton.gameObject.SetActive(false);
            AddAIButton.onClick.AddListener(delegate { AddAI(); });
            AddAIButton.gameObject.SetActive(true);
            RemoveAIButton.onClick.AddListener(delegate { RemoveAI(); });
            RemoveAIButton.gameObject.SetActive(true);
            // The host never uses the ready button, so it counts as ready from the start, and
            // readyPlayerCount begins at 1.
            isReady = true;
            string player_text = "Player " + PhotonNetwork.player.ID + " (Host)\n";
            playerTextDict.Add(PhotonNetwork.player.ID, player_text);
            readyPlayerCount = 1; //if host, then no need to ready
            // Targeted at the master client, which is this host itself, so the list is built and
            // broadcast right away.
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
        }

        else
        {
            PlayButton.gameObject.SetActive(false);
            ReadyButton.gameObject.SetActive(true);
            ReadyButton.onClick.AddListener(delegate { ReadyUp(); });
            AddAIButton.gameObject.SetActive(false);
            RemoveAIButton.gameObject.SetActive(false);
            isReady = false;
            string player_text = "Player " + PhotonNetwork.player.ID + " (Not Ready)\n";
            // The guest's line is added on the master, and the master then pushes the whole
            // dictionary to every other client. AddToDict uses Dictionary.Add, which throws if
            // this ID is already present.
            photonView.RPC("AddToDict", PhotonTargets.MasterClient, PhotonNetwork.player.ID, player_text);
            // Asks for the master's ready count so this newcomer does not start from 0 while
            // others are already ready.
            photonView.RPC("GetReadyCount", PhotonTargets.MasterClient);
            photonView.RPC("ForceUpdateDict", PhotonTargets.MasterClient);
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
        }

        RoomName.text = "Waiting Room: " + PhotonNetwork.room.Name;

        //Hero Select Stuff
        HeroImage.sprite = HeroPortrait1.GetComponent<Image>().sprite;
        HeroPortrait1.onClick.AddListener(delegate { HeroSwap(Abilities.God.Zeus, false); });
        HeroPortrait2.onClick.AddListener(delegate { HeroSwap(Abilities.God.Poseidon, false); });
        HeroPortrait3.onClick.AddListener(delegate { HeroSwap(Abilities.God.Athena, false); });
        HeroPortrait4.onClick.AddListener(delegate { HeroSwap(Abilities.God.Me, false); });
        HeroAbilityB1.onClick.AddListener(delegate { AbilitySwap(1, false); });
        HeroAbilityB2.onClick.AddListener(delegate { AbilitySwap(2, false); });
        HeroAbilityB3.onClick.AddListener(delegate { AbilitySwap(3, false); });
        HeroAbilityB4.onClick.AddListener(delegate { AbilitySwap(4, false); });
        BackButton.onClick.AddListener(delegate { Exit(); });
        ConfirmButton.onClick.AddListener(delegate { Confirm(); });
        // Makes sure game time runs at normal speed while in the lobby.
        Time.timeScale = 1;
        // The fourth portrait is hidden, so only the first three heroes can be picked from the UI.
        HeroPortrait4.gameObject.SetActive(false);

        // Forced so the hero panel is filled in even when selectedGod already equals Zeus and a
        // plain swap would do nothing.
        HeroSwap(Abilities.God.Zeus, true);

        // The tutorial skips hero selection and opens the lobby directly. Otherwise the player
        // sees the hero picker first and reaches the lobby through Confirm.
        if(GameController.tutorial)
        {
            UILobby.SetActive(true);
            UIHero.SetActive(false);
        }
        else
        {
            UILobby.SetActive(false);
            UIHero.SetActive(true);
        }
    }

    /// <summary>
    /// Receives the full text the master assembles in UpdateList. It runs on every client, the
    /// master included.
    /// </summary>
    [PunRPC]
    private void UpdatePlayerList(string text)
    {
        PlayerList.text = text;
    }

    /// <summary>
    /// Flattens both dictionaries into parallel arrays in enumeration order, so that index i of a
    /// keys array matches index i of its texts array.
    /// </summary>
    private void UnparseDict(out int[] playerKeys, out string[] playerTexts, out int[] AIKeys, out string[] AITexts)
    {
        int idx = 0;
        playerKeys = new int[playerTextDict.Count];
        playerTexts = new string[playerTextDict.Count];
        AIKeys = new int[AITextDict.Count];
        AITexts = new string[AITextDict.Count];
        foreach( KeyValuePair<int,string> kvp in playerTextDict)
        {
            playerKeys[idx] = kvp.Key;
            playerTexts[idx] = kvp.Value;
            idx++;
        }

        idx = 0;
        foreach (KeyValuePair<int, string> kvp in AITextDict)
        {
            AIKeys[idx] = kvp.Key;
            AITexts[idx] = kvp.Value;
            idx++;
        }
    }

    [PunRPC]
    private void AddToDict(int key, string value)
    {
        if (PhotonNetwork.isMasterClient)
        {
            playerTextDict.Add(key, value);
            CallUpdateDict();
        }
    }

    [PunRPC]
    private void ReplaceInDict(int key, string value)
    {
        if (PhotonNetwork.isMasterClient)
        {
            playerTextDict[key] = value;
            CallUpdateDict();
        }
    }

    /// <summary>
    /// Sends the master's complete player and AI lists to every other client. Receivers replace
    /// their copies rather than merging into them.
    /// </summary>
    private void CallUpdateDict()
    {
        int[] playerKeys;
        string[] playerTexts;
        int[] AIKeys;
        string[] AITexts;

        UnparseDict(out playerKeys, out playerTexts, out AIKeys, out AITexts);
        photonView.RPC("UpdateDict", PhotonTargets.Others, playerKeys, playerTexts, AIKeys, AITexts);
    }

    [PunRPC]
    private void UpdateDict(int[] playerKeys, string[] playerTexts, int[] AIKeys, string[] AITexts)
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("How not master?");
            return;
        }
        playerTextDict.Clear();
        AITextDict.Clear();

        if (playerKeys.Length != playerTexts.Length || AIKeys.Length != AITexts.Length)
        {
            Debug.Log("What is wrong with this?");
        }

        for (int i = 0; i < playerKeys.Length; i++)
        {
            playerTextDict.Add(playerKeys[i], playerTexts[i]);
        }

        for (int i = 0; i < AIKeys.Length; i++)
        {
            AITextDict.Add(AIKeys[i], AITexts[i]);
        }
        // After syncing, this asks the master to rebuild and broadcast the combined text.
        photonView.RPC("UpdateList", PhotonTargets.MasterClient);
    }

    [PunRPC]
    private void ForceUpdateDict()
    {
        if (PhotonNetwork.isMasterClient)
        {
            CallUpdateDict();
        }
    }

    /// <summary>
    /// Overwrites the local count with the master's value, replacing whatever this client tallied
    /// through ReadyUpRPC and UnreadyUpRPC.
    /// </summary>
    [PunRPC]
    private void UpdateReadyCount(int newReady)
    {
        readyPlayerCount = newReady;
    }

    [PunRPC]
    private void GetReadyCount()
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("UpdateReadyCount", PhotonTargets.Others, readyPlayerCount);
        }
    }

    [PunRPC]
    private void UpdateList()
    {
        if (PhotonNetwork.isMasterClient)
        {
            string result = string.Empty;
            foreach (KeyValuePair<int, string> kvp in playerTextDict)
                result += kvp.Value;

            foreach (KeyValuePair<int, string> kvp in AITextDict)
                result += kvp.Value;
            photonView.RPC("UpdatePlayerList", PhotonTargets.All, result);
            photonView.RPC("UpdateReadyCount", PhotonTargets.Others, readyPlayerCount);

        }
    }
    [PunRPC]
    private void ReadyUpRPC()
    {
        readyPlayerCount++;
    }

    [PunRPC]
    private void UnreadyUpRPC()
    {
        readyPlayerCount--;
    }

    /// <summary>
    /// Toggles this guest's ready state. The count changes on every client, the guest's line on the
    /// master is replaced, and the master then rebuilds the list. The list refresh is sent after
    /// the replace so that the master builds it from the new line.
    /// </summary>
    private void ReadyUp()
    {
        if (isReady)
        {
            ReadyButton.image.color = Color.white;
            photonView.RPC("UnreadyUpRPC", PhotonTargets.All);
            string player_text = "Player " + PhotonNetwork.player.ID + " (Not Ready)\n";
            photonView.RPC("ReplaceInDict", PhotonTargets.MasterClient, PhotonNetwork.player.ID, player_text);
            isReady = false;
        }
        else
        {
            ReadyButton.image.color = Color.green;
            photonView.RPC("ReadyUpRPC", PhotonTargets.All);
            string player_text = "Player " + PhotonNetwork.player.ID + " (Ready!)\n";
            photonView.RPC("ReplaceInDict", PhotonTargets.MasterClient, PhotonNetwork.player.ID, player_text);
            isReady = true;
        }
        photonView.RPC("UpdateList", PhotonTargets.MasterClient);
    }
    /// <summary>
    /// Updates the selection only when a different god is picked or force is set. On a change it
    /// resets the ability panel to ability 1, then redraws the portrait, the border highlight and
    /// the four ability icons for the chosen god.
    /// </summary>
    private void HeroSwap(Abilities.God god, bool force)
    {
        if(GameController.selectedGod != god || force)
        {
            GameController.selectedGod = god;
            AbilitySwap(1, true);
        switch (GameController.selectedGod)
        {
            case Abilities.God.Zeus:
                    HeroImage.sprite = HeroPortrait1.GetComponent<Image>().sprite;
                    HeroBorder1.sprite = selectedBevel;
                    HeroBorder2.sprite = unselectedBevel;
                    HeroBorder3.sprite = unselectedBevel;
                    HeroBorder4.sprite = unselectedBevel;
                HeroAbility1.sprite = ZeusAbility1;
                HeroAbility2.sprite = ZeusAbility2;
                HeroAbility3.sprite = ZeusAbility3;
                HeroAbility4.sprite = ZeusAbility4;
                HeroImageTitle.text = "Disciple of Zeus";
                HeroImageDescription.text = "As a champion of Zeus, your job is to try to remain close to you opponent, dishing out damage with your sword slash and reflecting any counterattacks. Recommended for beginners.";

                break;
            case Abilities.God.Poseidon:
                HeroImage.sprite = HeroPortrait2.GetComponent<Image>().sprite;
                    HeroBorder1.sprite = unselectedBevel;
                    HeroBorder2.sprite = selectedBevel;
                    HeroBorder3.sprite = unselectedBevel;
                    HeroBorder4.sprite = unselectedBevel;
                HeroAbility1.sprite = PoseidonAbility1;
                HeroAbility2.sprite = PoseidonAbility2;
                HeroAbility3.sprite = PoseidonAbility3;
                HeroAbility4.sprite = PoseidonAbility4;
                HeroImageTitle.text = "Disciple of Poseidon";
                HeroImageDescription.text = "As a champion of Poseidon, your job is to control your opponents location, keeping them at a safe distance where you can out-range them with your trident jab. ";

                break;
            case Abilities.God.Athena:
                    HeroImage.sprite = HeroPortrait3.GetComponent<Image>().sprite;
                    HeroBorder1.sprite = unselectedBevel;
                    HeroBorder2.sprite = unselectedBevel;
                    HeroBorder3.sprite = selectedBevel;
                    HeroBorder4.sprite = unselectedBevel;
                HeroAbility1.sprite = AthenaAbility1;
                HeroAbility2.sprite = AthenaAbility2;
                HeroAbility3.sprite = AthenaAbility3;
                HeroAbility4.sprite = AthenaAbility4;
                HeroImageTitle.text = "Disciple of Athena";
                HeroImageDescription.text = "As a champion of Athena, your job is to make use of your knowledge of the other players to choose advantageous fights to set yourself up for success. Recommended for more experienced players.";

                break;
            // This case only sets the portrait and borders. Icons and ability texts keep whatever
            // was shown before.
            case Abilities.God.Me:
                    HeroImage.sprite = HeroPortrait4.GetComponent<Image>().sprite;
                    HeroBorder1.sprite = unselectedBevel;
                    HeroBorder2.sprite = unselectedBevel;
                    HeroBorder3.sprite = unselectedBevel;
                    HeroBorder4.sprite = selectedBevel;
                break;
        }

        }
    }

    /// <summary>
    /// Fills the ability title, description and background for slot i of the currently selected
    /// god. Skips the redraw when i is already shown, unless force is set. currAbility is updated
    /// either way.
    /// </summary>
    private void AbilitySwap(int i, bool force)
    {
        if (currAbility != i || force)
        {
            switch (i)
            {
                case 1:
                    // Reads GameController.selectedGod, so HeroSwap must set the god before
                    // calling here.
                    if (GameController.selectedGod == Abilities.God.Zeus)
                    {
                        HeroAbilityDescription.text = "Slash forwards in an arc with your sword, cutting down enemies.\n\nBase Damage: 15 HP\n\nCooldown: 1.5 second";
                        HeroAbilityTitle.text = "Sword Slash";
                    }
                    else if (GameController.selectedGod == Abilities.God.Poseidon)
                    {
                        HeroAbilityDescription.text = "Jab forward in a line with your trident, keeping your opponents at bay.\n\nBase Damage: 20 HP\n\nCooldown: 2 seconds";
                        HeroAbilityTitle.text = "Trident Jab";
                    }
                    else if (GameController.selectedGod == Abilities.God.Athena)
                    {
                        HeroAbilityDescription.text = "Swing your Aegis in an arc, dealing devestating blows to anyone close to you.\n\nBase Damage: 25 HP\n\nCooldown: 1.5 seconds";
                        HeroAbilityTitle.text = "Shield Bash";
                    }
                    HeroAbilityBackground.sprite = HeroAbilityBG1;
                    break;
                case 2:
                    if (GameController.selectedGod == Abilities.God.Zeus)
                    {
                        HeroAbilityDescription.text = "Become invulnerable for a short duration, reflecting any damage dealt to you to your attacker.\n\nDuration: 1.2 seconds\n\nCooldown: 6 seconds";
                        HeroAbilityTitle.text = "Divine Retribution";
                    }
                    else if (GameController.selectedGod == Abilities.God.Poseidon)
                    {
                        HeroAbilityDescription.text = "Create a large tidal wave that pushes away any opponent in its path.\n\nDamage: 0 HP\n\nCooldown: 4 seconds";
                        HeroAbilityTitle.text = "Tidal Wave";
                    }
                    else if (GameController.selectedGod == Abilities.God.Athena)
                    {
                        HeroAbilityDescription.text = "Gain vision of the entire map for a short duration.\n\nDuration: 1 second\n\nCooldown: 15 seconds";
                        HeroAbilityTitle.text = "Master Strategem";
                    }
                    HeroAbilityBackground.sprite = HeroAbilityBG2;
                    break;
                case 3:
                    if (GameController.selectedGod == Abilities.God.Zeus)
                    {
                        HeroAbilityDescription.text = "Instantly dash forwards to your cursor.\n\nCooldown: 7.5 seconds";
                        HeroAbilityTitle.text = "Fast As Lightning";
                    }
                    else if (GameController.selectedGod == Abilities.God.Poseidon)
                    {
                        HeroAbilityDescription.text = "Create a large earthquake zone that slows the movement speed of enemies.\n\nSlow Amount: 50%\n\nDuration: 2.5 seconds\n\nCooldown: 10 seconds";
                        HeroAbilityTitle.text = "Tremors";
                    }
                    else if (GameController.selectedGod == Abilities.God.Athena)
                    {
                        HeroAbilityDescription.text = "Go into a defensive stance for a short duration; if struck while in this stance, dash forwards, stunning and dealing damage to any enemies struck.\n\nDamage: 15 HP\n\nDuration: 0.75 seconds\n\nCooldown: 4 seconds";
                        HeroAbilityTitle.text = "Aegis Parry";
                    }
                    HeroAbilityBackground.sprite = HeroAbilityBG3;
                    break;
                case 4:
                    if (GameController.selectedGod == Abilities.God.Zeus)
                    {
                        HeroAbilityDescription.text = "Call down a large lightning strike that deals a large amount of damage to anyone struck.\n\nDamage: 45 HP";
                        HeroAbilityTitle.text = "Call Lightning";
                    }
                    else if (GameController.selectedGod == Abilities.God.Poseidon)
                    {
                        HeroAbilityDescription.text = "Create a large bubble of water, within which you have increased movement speed and opponents take damage over time.\n\nDamage/Second: 10 HP\n\nSpeed Amount: 1.5x\n\nDuration: 4 seconds";
                        HeroAbilityTitle.text = "Realm of the Sea God";
                    }
                    else if (GameController.selectedGod == Abilities.God.Athena)
                    {
                        HeroAbilityDescription.text = "Summon three temporary allies to pursue an enemy, striking if the enemy gets too close.\n\nClones: 3\n\nClone Damage: 10 HP";
                        HeroAbilityTitle.text = "Reinforcements";
                    }
                    HeroAbilityBackground.sprite = HeroAbilityBG4;
                    break;
            }
        }
        currAbility = i;
    }

    /// <summary>
    /// Leaves the hero picker for the lobby view. The god chosen is already stored in
    /// GameController.selectedGod.
    /// </summary>
    private void Confirm()
    {
        UILobby.SetActive(true);
        UIHero.SetActive(false);
    }
    /// <summary>
    /// Only the host loads the next scene. Because of automaticallySyncScene, the guests follow
    /// that load.
    /// </summary>
    private void PlayGameAll()
    {
        if (isHost)
        {
            if(GameController.tutorial)
            {
                PhotonNetwork.LoadLevel("TutorialScene");
            }
            else
            {
                PhotonNetwork.LoadLevel("MainScene");
            }
        }
    }
    private void Exit()
    {
        if (isHost)
        {
            // Drops the host's own line locally before leaving. Because the host's LoadLevel is
            // synced, guests in the room are sent to the menu scene as well.
            playerTextDict.Remove(PhotonNetwork.player.ID);
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
            PhotonNetwork.LoadLevel("MainMenuScene");
        }
        else
        {
            // A guest removes only its local copy of its line and loads the menu scene just for
            // itself. Its entry on the master is cleared in OnPhotonPlayerDisconnected.
            playerTextDict.Remove(PhotonNetwork.player.ID);
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
            SceneManager.LoadScene("MainMenuScene");
        }
    }

    // a player that left (by Exit or otherwise) is no longer listed or counted
    public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient && playerTextDict.ContainsKey(player.ID))
        {
            // A ready player leaves the count only if its stored line says "(Ready!)". That text
            // is set by ReadyUp and ChangeHero, so the line and the count stay consistent.
            if (playerTextDict[player.ID].Contains("(Ready!)"))
                readyPlayerCount--;
            playerTextDict.Remove(player.ID);
            CallUpdateDict();
            // Rebuilds the list, and that also pushes the corrected ready count to the remaining
            // clients.
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
        }
    }

    /// <summary>
    /// Switching back to hero selection un-readies a guest, the same way ReadyUp does, so the host
    /// cannot start while that guest is changing heroes. The host is skipped because it is always
    /// counted as ready.
    /// </summary>
    private void ChangeHero()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            if (isReady)
            {
                ReadyButton.image.color = Color.white;
                photonView.RPC("UnreadyUpRPC", PhotonTargets.All);
                string player_text = "Player " + PhotonNetwork.player.ID + " (Not Ready)\n";
                photonView.RPC("ReplaceInDict", PhotonTargets.MasterClient, PhotonNetwork.player.ID, player_text);
                isReady = false;
            }
        }
        UILobby.SetActive(false);
        UIHero.SetActive(true);
    }

    void Update()
    {
        if (UILobby.activeSelf)
        {
            // Capacity is MaxPlayers plus AICount. Adding an AI lowers MaxPlayers by one and
            // raises AICount by one, so the total does not change. For example, a room of 4 with 1
            // AI shows a capacity of 3 + 1 = 4.
            PlayerCount.text = playerCount + "/" + (PhotonNetwork.room.MaxPlayers + GameController.AICount) + " Players\n" + readyPlayerCount + "/" + playerCount + " Ready Players";
            // Play appears only for the host, once every counted slot is ready and there are at
            // least two of them. For example, host 1 + one AI 1 + one ready guest 1 = 3, which
            // equals playerCount 3.
            if (readyPlayerCount == playerCount && playerCount > 1)
            {
                if (isHost)
                {
                    PlayButton.gameObject.SetActive(true);
                }
            }
            else
            {
                if (PlayButton.gameObject.activeSelf)
                {
                    PlayButton.gameObject.SetActive(false);
                }
            }
        }
    }
    [PunRPC]
    private void AddAIRPC()
    {
        if (PhotonNetwork.room.MaxPlayers > PhotonNetwork.room.PlayerCount)
        {
            if (PhotonNetwork.isMasterClient) // the room's size is shared: one change per AI
                PhotonNetwork.room.MaxPlayers--;
            GameController.AICount++;
            readyPlayerCount++;
        }
    }
    private void AddAI()
    {
        // Only the master can add an AI, and only while a human slot is still free.
        if (PhotonNetwork.room.PlayerCount != PhotonNetwork.room.MaxPlayers && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("AddAIRPC", PhotonTargets.All);
            // An RPC to All runs locally at once, so AICount has already been raised here. The new
            // AI's key is the new count: the first AI becomes key 1, "AI 1".
            string readyAI = "AI " + GameController.AICount + " (Ready!)\n";
            AITextDict.Add(GameController.AICount, readyAI);
            CallUpdateDict();
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
        }
    }

    [PunRPC]
    private void RemoveAIRPC()
    {
        if(GameController.AICount>0)
        {
            GameController.AICount--;
            if (PhotonNetwork.isMasterClient)
                PhotonNetwork.room.MaxPlayers++;
            readyPlayerCount--;
        }
    }
    private void RemoveAI()
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RemoveAIRPC", PhotonTargets.All);
            // The RPC has already lowered AICount locally, so the highest AI's key is AICount + 1.
            // For example, with 2 AIs the count drops to 1 and key 2 is removed.
            AITextDict.Remove(GameController.AICount+1);
            CallUpdateDict();
            photonView.RPC("UpdateList", PhotonTargets.MasterClient);
        }
    }
}
