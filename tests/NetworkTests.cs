/*
 * These tests play the online flow through Host commands: picking Host or Join, typing a room
 * name, connecting, the lobby, hero select, and a hero menu scene built by the test itself. The
 * "other" commands act as a second player who hosts a room, joins or leaves. Each test starts the
 * host once, directly or through HostLobby or HeroMenu, and then chains Run calls that carry on
 * from the current state. Checks read the shown screen lines together with the statics on
 * PhotonNetwork, PhotonLauncher and GameController.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Host or join a room, the lobby as host and non-host, hero select, hero menu, played as a player would
public class NetworkTests
{
    /// <summary>
    /// The order gives ability slot a the name at index a-1, and it names the icon folders both in
    /// the expected sprites and in the fields HeroMenu fills.
    /// </summary>
    static readonly string[] Slots = { "Primary", "Secondary", "Defense", "Ultimate" };

    /// <summary>
    /// Unlike Play in MenuTests, this does not restart the host, so helpers and tests can keep
    /// adding steps to one session.
    /// </summary>
    static string Run(params string[] commands)
    {
        string output = "";
        foreach (string c in commands) output = Host.Run(c);
        return output;
    }

    // from the main menu: Play or Tutorial, Host or Join, the room's name, Confirm, and a second for the answers
    static string Enter(string mode, string button, string room = "arena")
    {
        // The one-second wait gives the connection time to finish. As host in Play mode, the
        // screen that comes back is hero select. In tutorial mode it is the lobby.
        return Run("click " + mode, "click " + button, "wait 0.1", "type LobbyNameInput " + room, "click ConfirmButton", "wait 1", "show");
    }

    // hosts "arena" and confirms the hero: the waiting room as host
    static string HostLobby()
    {
        Host.Start();
        Enter("PlayButton", "HostButton");
        // This second ConfirmButton confirms the hero on the hero-select screen that Enter ends
        // on, not the room name.
        return Run("click ConfirmButton", "wait 0.1", "show");
    }

    static Sprite SpriteOf(string name) { return GameObject.Find(name).GetComponent<Image>().sprite; }

    [Theory]
    [InlineData("HostButton")]
    [InlineData("JoinButton")]
    public void ConfirmConnectsThenCreatesARoomNobodyHostsAsSlotZero(string button)
    {
        Host.Start();
        // With no wait after Confirm, the screen shows the in-between state: the Connecting status
        // is up and the Confirm button is gone. The wait at 131 then completes the connection.
        string screen = Run("click PlayButton", "click " + button, "wait 0.1", "type LobbyNameInput arena", "click ConfirmButton", "show");
        Assert.Contains("Status: Connecting...", screen);
        Assert.DoesNotContain("[button] ConfirmButton", screen);
        Host.Run("wait 1");
        Assert.Equal("LobbyScene", Engine.ActiveScene);
        // When no room named arena exists, Join also ends up creating it, so both buttons leave
        // this client as master in slot 0.
        Assert.Equal("arena", PhotonNetwork.room.Name);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(0, PhotonLauncher.joinID);
    }

    [Theory]
    [InlineData("HostButton")]
    [InlineData("JoinButton")]
    public void AnEmptyNameDoesNothingAndBackReturns(string button)
    {
        Host.Start();
        // Nothing is typed into LobbyNameInput, so Confirm leaves the screen as it was, with no
        // status line and no connection.
        string screen = Run("click PlayButton", "click " + button, "wait 0.1", "click ConfirmButton", "wait 1", "show");
        Assert.Contains("[button] ConfirmButton", screen);
        Assert.DoesNotContain("Status", screen);
        Assert.False(PhotonNetwork.connected);
        Assert.StartsWith("== MainMenuScene", Run("click BackButton", "wait 0.1", "show"));
    }

    [Fact]
    public void JoiningAnotherPlayersRoomEntersAsANonHostInTheLowestFreeSlot()
    {
        Host.Start();
        // The other player already hosts arena and holds slot 0, so joining makes this client the
        // second player in slot 1.
        Host.Run("other host arena");
        Enter("PlayButton", "JoinButton");
        Assert.Equal("LobbyScene", Engine.ActiveScene);
        Assert.Equal(2, PhotonNetwork.room.PlayerCount);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal(1, PhotonLauncher.joinID);
    }

    [Fact]
    public void ALeavingPlayersSlotGoesToTheNextJoiner()
    {
        Host.Start();
        Host.Run("other host arena");
        Enter("PlayButton", "JoinButton");
        // Before this line slots 0 and 1 are in use, so the other player's join takes slot 2.
        Run("other join", "other leave", "other leave", "wait 0.1");   // slot 2, then the host's slot 0, are freed
        // The array is read once here, and 175 checks this same reference again after the next
        // join.
        bool[] used = PhotonNetwork.room.CustomProperties["usedIDs"] as bool[];
        Assert.Equal(new[] { false, true, false }, used.Take(3));
        Run("other join", "wait 0.1");
        PhotonPlayer newcomer = PhotonNetwork.playerList.Single(p => p != PhotonNetwork.player);
        // The newcomer gets slot 0, the lowest free one, even though slot 2 is also free.
        Assert.Equal(0, newcomer.CustomProperties["joinID"]);
        Assert.Equal(new[] { true, true, false }, used.Take(3));
    }

    [Fact]
    public void HostLobbyListsPlayersAndAIAndPlaysWhenAllAreReady()
    {
        string screen = HostLobby();
        Assert.Contains("RoomName: Waiting Room: arena", screen);
        // The newline right after "(Host)" proves nothing else is on the list line, with no AI and
        // no other player.
        Assert.Contains("PlayerList: Player 1 (Host)\n", screen);
        // The host counts as ready with no Ready button of its own, but Play stays hidden while
        // the host is alone.
        Assert.Contains("PlayerCount: 1/15 Players | 1/1 Ready Players", screen);
        Assert.DoesNotContain("[button] PlayButton", screen);
        Assert.DoesNotContain("[button] ReadyButton", screen);

        screen = Run("click AddAIButton", "wait 0.1", "show");
        Assert.Contains("PlayerList: Player 1 (Host) | AI 1 (Ready!)", screen);
        // An AI counts both as a player and as ready, so one AI gives 2/2 and shows Play.
        Assert.Contains("PlayerCount: 2/15 Players | 2/2 Ready Players", screen);
        Assert.Contains("[button] PlayButton", screen);

        screen = Run("click RemoveAIButton", "wait 0.1", "show");
        Assert.Contains("PlayerList: Player 1 (Host)\n", screen);
        Assert.Contains("PlayerCount: 1/15 Players | 1/1 Ready Players", screen);
        Assert.DoesNotContain("[button] PlayButton", screen);

        Assert.StartsWith("== MainScene", Run("click AddAIButton", "wait 0.1", "click PlayButton", "wait 0.1", "show"));
    }

    [Fact]
    public void AddAIStopsAtTheRoomsLimitAndRemoveAIAtZero()
    {
        HostLobby();
        // RemoveAI with no AI leaves the count at 0 and the screen unchanged.
        Assert.Contains("PlayerCount: 1/15 Players | 1/1 Ready Players", Run("click RemoveAIButton", "wait 0.1", "show"));
        Assert.Equal(0, GameController.AICount);
        // Sixteen clicks try to go past the limit, but the total stops at 15, so AICount is 15
        // minus the host, which is 14.
        for (int i = 0; i < 16; i++) Host.Run("click AddAIButton");
        Assert.Contains("PlayerCount: 15/15 Players | 15/15 Ready Players", Run("wait 0.1", "show"));
        Assert.Equal(14, GameController.AICount);
        // The room's MaxPlayers reads 1 even with 14 AI added, so the 15 shown on screen is not
        // this value.
        Assert.Equal(1, PhotonNetwork.room.MaxPlayers);
        Assert.StartsWith("== MainMenuScene", Run("click ExitButton", "wait 0.1", "show"));
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void PlayStaysHiddenWhileAPlayerIsNotReady()
    {
        HostLobby();
        string screen = Run("other join", "click AddAIButton", "wait 0.1", "show");
        // Three players are the host, the joined player and one AI. Only the host and the AI count
        // as ready, so 2/3 keeps Play hidden.
        Assert.Contains("PlayerCount: 3/15 Players | 2/3 Ready Players", screen);
        Assert.DoesNotContain("[button] PlayButton", screen);
    }

    [Fact]
    public void APlayerThatLeavesIsNoLongerListedOrCountedAsReady()
    {
        HostLobby();
        Run("other join", "click AddAIButton", "wait 0.1");
        // what the other player's lobby sends as it comes in and readies
        PhotonView view = Object.FindObjectOfType<LobbyScript>().photonView;
        view.RPC("AddToDict", PhotonTargets.MasterClient, 2, "Player 2 (Ready!)\n");
        view.RPC("ReadyUpRPC", PhotonTargets.All);
        // UpdateList is sent after the entry is added and marked ready, so the master rebuilds the
        // list with it.
        view.RPC("UpdateList", PhotonTargets.MasterClient);
        Assert.Contains("PlayerList: Player 1 (Host) | Player 2 (Ready!) | AI 1 (Ready!)", Run("wait 0.1", "show"));

        string screen = Run("other leave", "wait 0.1", "show");
        // After the leave, the entry is gone and the count falls back to the host plus one AI,
        // both ready.
        Assert.Contains("PlayerList: Player 1 (Host) | AI 1 (Ready!)\n", screen);
        Assert.Contains("PlayerCount: 2/15 Players | 2/2 Ready Players", screen);
    }

    [Fact]
    public void NonHostReadyTogglesAndChangeHeroUnreadies()
    {
        Host.Start();
        Host.Run("other host arena");
        Enter("PlayButton", "JoinButton");
        string screen = Run("click ConfirmButton", "wait 0.1", "show");
        // The newline after "Ready" means the "(green)" suffix is missing: this player starts
        // unready.
        Assert.Contains("[button] ReadyButton: Ready\n", screen);
        // Neither of the two players counts as ready yet.
        Assert.Contains("0/2 Ready Players", screen);
        Assert.DoesNotContain("[button] AddAIButton", screen);

        screen = Run("click ReadyButton", "wait 0.1", "show");
        Assert.Contains("[button] ReadyButton: Ready (green)", screen);
        Assert.Contains("1/2 Ready Players", screen);
        screen = Run("click ReadyButton", "wait 0.1", "show");
        Assert.Contains("[button] ReadyButton: Ready\n", screen);
        Assert.Contains("0/2 Ready Players", screen);

        // Ready is clicked first, so the 0/2 at 264 shows that changing hero and confirming again
        // clears the ready state.
        screen = Run("click ReadyButton", "click ChangeHeroButton", "wait 0.1", "show");
        Assert.Contains("[button] HeroPortrait1", screen);
        Assert.DoesNotContain("[button] ReadyButton", screen);
        screen = Run("click ConfirmButton", "wait 0.1", "show");
        Assert.Contains("[button] ReadyButton: Ready\n", screen);
        Assert.Contains("0/2 Ready Players", screen);
    }

    [Fact]
    public void HeroSelectPortraitsAndAbilityButtonsDescribeTheGod()
    {
        Host.Start();
        Enter("PlayButton", "HostButton");
        // The order 2, 3, 1 moves the selection away from a different portrait each time, and
        // portrait i maps to enum value i-1.
        foreach (int i in new[] { 2, 3, 1 })
        {
            var god = (Abilities.God)(i - 1);
            string screen = Run("click HeroPortrait" + i, "show");
            Assert.Equal(god, GameController.selectedGod);
            Assert.Contains("HeroImageTitle: Disciple of " + god, screen);
            Assert.Contains("HeroImageDescription: As a champion of " + god, screen);
            for (int a = 1; a <= 4; a++)
                Assert.Same(Resources.Load<Sprite>("Images/Icons_Abilities/" + god + "/" + Slots[a - 1]), SpriteOf("HeroAbility" + a));
            for (int b = 1; b <= 3; b++)
                Assert.Equal(b == i ? "Bevel_Selected" : "Bevel_Unselected", SpriteOf("HeroBorder" + b).name);
        }
        // The loop above ends on portrait 1, so these titles and figures belong to god
        // (Abilities.God)0. Both arrays are indexed by ability button a-1.
        string[] titles = { "Sword Slash", "Divine Retribution", "Fast As Lightning", "Call Lightning" };
        string[] facts = { "Base Damage: 15 HP", "Duration: 1.2 seconds", "Cooldown: 7.5 seconds", "Damage: 45 HP" };
        foreach (int a in new[] { 2, 3, 4, 1 })
        {
            string screen = Run("click HeroAbilityB" + a, "show");
            Assert.Contains("HeroAbilityTitle: " + titles[a - 1], screen);
            // The figure is searched only on the single HeroAbilityDescription line, so a match
            // elsewhere on the screen does not count.
            Assert.Contains(facts[a - 1], screen.Split('\n').Single(l => l.StartsWith("HeroAbilityDescription: ")));
            Assert.Equal("AbilityBackground" + a, SpriteOf("HeroAbilityBackground").name);
        }
        // Confirming the hero moves on to the host's lobby controls and leaves hero select.
        string lobby = Run("click ConfirmButton", "wait 0.1", "show");
        Assert.Contains("[button] AddAIButton", lobby);
        Assert.DoesNotContain("[button] HeroPortrait1", lobby);
    }

    [Fact]
    public void TheTutorialForcesZeusShowsTheLobbyAtOnceAndPlaysTheTutorialScene()
    {
        Host.Start();
        // Athena is set beforehand, so the change to Zeus at 304 comes from the tutorial and not
        // from the default.
        GameController.selectedGod = Abilities.God.Athena;
        string screen = Enter("TutorialButton", "HostButton");
        Assert.Equal(Abilities.God.Zeus, GameController.selectedGod);
        Assert.Contains("[button] AddAIButton", screen);
        Assert.DoesNotContain("[button] HeroPortrait1", screen);
        // Two AI clicks still give 2/2, so in the tutorial the second click adds no one beyond the
        // host and one AI.
        Assert.Contains("PlayerCount: 2/2 Players | 2/2 Ready Players", Run("click AddAIButton", "click AddAIButton", "wait 0.1", "show"));
        Assert.StartsWith("== TutorialScene", Run("click PlayButton", "wait 0.1", "show"));
    }

    // HeroMenuScript is in no scene the game loads by name: this builds one for it
    static void HeroMenu()
    {
        Host.Start();
        // The builder sets the numbered fields by name through reflection. Portrait i takes the
        // icon of gods[i-1]. Only the Zeus and Poseidon ability fields are filled.
        Engine.RegisterScene("HeroMenuScene", () =>
        {
            Transform c = Build.Canvas("Canvas").transform;
            var menu = Build.Add<HeroMenuScript>(Build.Object("HeroMenu"));
            string[] gods = { "Zeus", "Poseidon", "Athena", "Me" };
            for (int i = 1; i <= 4; i++)
            {
                // GetField returns null for a name the class lacks, so SetValue would then throw a
                // NullReferenceException.
                typeof(HeroMenuScript).GetField("HeroPortrait" + i).SetValue(menu, Build.Button(c, "HeroPortrait" + i, null, "Images/Icons_GodPortraits/" + gods[i - 1] + "_Icon"));
                typeof(HeroMenuScript).GetField("HeroAbility" + i).SetValue(menu, Build.Image(c, "HeroAbility" + i));
                foreach (string god in new[] { "Zeus", "Poseidon" })
                    typeof(HeroMenuScript).GetField(god + "Ability" + i).SetValue(menu, Build.Sprite("Images/Icons_Abilities/" + god + "/" + Slots[i - 1]));
            }
            menu.HeroImage = Build.Image(c, "HeroImage");
            menu.HeroAbilityTitle = Build.Text(c, "HeroAbilityTitle", "");
            menu.HeroAbilityDescription = Build.Text(c, "HeroAbilityDescription", "");
            menu.BackButton = Build.Button(c, "BackButton", "Back");
            menu.ConfirmButton = Build.Button(c, "ConfirmButton", "Confirm");
        });
        // LoadNow loads the scene at once, so the first "show" needs no wait.
        Engine.LoadNow("HeroMenuScene");
    }

    [Fact]
    public void HeroMenuPortraitsSwitchGodsAndAbilityTextsCycle()
    {
        HeroMenu();
        string screen = Host.Run("show");
        Assert.Contains("HeroAbilityTitle: Slash", screen);
        // Only the portraits built above appear, and HeroPortrait3 is not among the buttons shown.
        Assert.DoesNotContain("[button] HeroPortrait3", screen);
        // The title changes after about five seconds: 5.1 seconds moves Slash to Counter, and five
        // more move it to Dash.
        Assert.Contains("HeroAbilityTitle: Counter", Run("wait 5.1", "show"));
        Assert.Contains("HeroAbilityTitle: Dash", Run("wait 5", "show"));

        Host.Run("click HeroPortrait2");
        Assert.Equal(Abilities.God.Poseidon, GameController.selectedGod);
        // HeroImage takes the clicked portrait's icon, and the ability images switch to that god's
        // sprites.
        Assert.Equal("Poseidon_Icon", SpriteOf("HeroImage").name);
        Assert.Same(Resources.Load<Sprite>("Images/Icons_Abilities/Poseidon/Primary"), SpriteOf("HeroAbility1"));

        Host.Run("click HeroPortrait1");
        Assert.Equal(Abilities.God.Zeus, GameController.selectedGod);
        Assert.Equal("Zeus_Icon", SpriteOf("HeroImage").name);
        Assert.Same(Resources.Load<Sprite>("Images/Icons_Abilities/Zeus/Primary"), SpriteOf("HeroAbility1"));
    }

    [Theory]
    [InlineData("BackButton", "MainMenuScene")]
    [InlineData("ConfirmButton", "LobbyScene")]
    public void HeroMenuBackAndConfirmLoadTheirScenes(string button, string scene)
    {
        HeroMenu();
        Run("click " + button, "wait 0.1");
        Assert.Equal(scene, Engine.ActiveScene);
    }
}
