/*
 * Builds LobbyScene's UI in code and wires each element into LobbyScript's public fields. One root
 * Canvas holds two sub-canvases: UILobby, with the room name, player list, count and the play,
 * ready, AI, hero and exit buttons; and UIHero, for choosing a champion. Text elements start
 * empty. The hero page also receives sprites that are stored but not placed: the selected and
 * unselected bevels, four ability backgrounds, and four ability icons each for Zeus, Poseidon and
 * Athena.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // LobbyScene: the waiting room (UILobby) and the hero select (UIHero)
    static void Lobby()
    {
        Transform canvas = Build.Canvas("Canvas").transform;
        GameObject lobbyObject = Build.Object("Lobby");
        Build.Add<PhotonView>(lobbyObject);
        LobbyScript lobby = Build.Add<LobbyScript>(lobbyObject);

        // Assigning inside the parentheses stores the sub-canvas on the script and also keeps its
        // transform as the parent for the elements below.
        Transform ui = (lobby.UILobby = Build.Canvas("UILobby", canvas)).transform;
        lobby.RoomName = Build.Text(ui, "RoomName", "");
        lobby.PlayerList = Build.Text(ui, "PlayerList", "");
        lobby.PlayerCount = Build.Text(ui, "PlayerCount", "");
        lobby.PlayButton = Build.Button(ui, "PlayButton", "Play");
        lobby.ReadyButton = Build.Button(ui, "ReadyButton", "Ready");
        lobby.AddAIButton = Build.Button(ui, "AddAIButton", "Add AI");
        lobby.RemoveAIButton = Build.Button(ui, "RemoveAIButton", "Remove AI");
        lobby.ChangeHeroButton = Build.Button(ui, "ChangeHeroButton", "Change Hero");
        lobby.ExitButton = Build.Button(ui, "ExitButton", "Exit");

        Transform hero = (lobby.UIHero = Build.Canvas("UIHero", canvas)).transform;
        Build.Text(hero, "Title", "Choose Your Champion");
        // Portraits pass a null label, so they show only their sprite. The fourth portrait uses
        // Me_Icon.
        lobby.HeroPortrait1 = Build.Button(hero, "HeroPortrait1", null, "Images/Icons_GodPortraits/Zeus_Icon");
        lobby.HeroPortrait2 = Build.Button(hero, "HeroPortrait2", null, "Images/Icons_GodPortraits/Poseidon_Icon");
        lobby.HeroPortrait3 = Build.Button(hero, "HeroPortrait3", null, "Images/Icons_GodPortraits/Athena_Icon");
        lobby.HeroPortrait4 = Build.Button(hero, "HeroPortrait4", null, "Images/Icons_GodPortraits/Me_Icon");
        // Each border is a child of its portrait, so it moves and hides with it. No sprite is set
        // on it; the two bevel sprites are kept separately below.
        lobby.HeroBorder1 = Build.Image(lobby.HeroPortrait1.transform, "HeroBorder1");
        lobby.HeroBorder2 = Build.Image(lobby.HeroPortrait2.transform, "HeroBorder2");
        lobby.HeroBorder3 = Build.Image(lobby.HeroPortrait3.transform, "HeroBorder3");
        lobby.HeroBorder4 = Build.Image(lobby.HeroPortrait4.transform, "HeroBorder4");
        lobby.selectedBevel = Build.Sprite("Images/UI/Bevel_Selected");
        lobby.unselectedBevel = Build.Sprite("Images/UI/Bevel_Unselected");
        lobby.HeroImage = Build.Image(hero, "HeroImage");
        lobby.HeroImageTitle = Build.Text(hero, "HeroImageTitle", "");
        lobby.HeroImageDescription = Build.Text(hero, "HeroImageDescription", "");
        lobby.HeroAbility1 = Build.Image(hero, "HeroAbility1");
        lobby.HeroAbility2 = Build.Image(hero, "HeroAbility2");
        lobby.HeroAbility3 = Build.Image(hero, "HeroAbility3");
        lobby.HeroAbility4 = Build.Image(hero, "HeroAbility4");
        // The key-hint buttons follow the order of HeroAbility1 to 4: Left Click, Right Click,
        // Space, R.
        lobby.HeroAbilityB1 = Build.Button(hero, "HeroAbilityB1", "Left Click");
        lobby.HeroAbilityB2 = Build.Button(hero, "HeroAbilityB2", "Right Click");
        lobby.HeroAbilityB3 = Build.Button(hero, "HeroAbilityB3", "Space");
        lobby.HeroAbilityB4 = Build.Button(hero, "HeroAbilityB4", "R");
        lobby.HeroAbilityBackground = Build.Image(hero, "HeroAbilityBackground");
        lobby.HeroAbilityBG1 = Build.Sprite("Images/UI/AbilityBackground1");
        lobby.HeroAbilityBG2 = Build.Sprite("Images/UI/AbilityBackground2");
        lobby.HeroAbilityBG3 = Build.Sprite("Images/UI/AbilityBackground3");
        lobby.HeroAbilityBG4 = Build.Sprite("Images/UI/AbilityBackground4");
        lobby.HeroAbilityTitle = Build.Text(hero, "HeroAbilityTitle", "");
        lobby.HeroAbilityDescription = Build.Text(hero, "HeroAbilityDescription", "");
        // Icon paths follow Images/Icons_Abilities/ plus the god plus the slot, with the same four
        // slot names that Match.cs uses to build the pause menu's paths.
        lobby.ZeusAbility1 = Build.Sprite("Images/Icons_Abilities/Zeus/Primary");
        lobby.ZeusAbility2 = Build.Sprite("Images/Icons_Abilities/Zeus/Secondary");
        lobby.ZeusAbility3 = Build.Sprite("Images/Icons_Abilities/Zeus/Defense");
        lobby.ZeusAbility4 = Build.Sprite("Images/Icons_Abilities/Zeus/Ultimate");
        lobby.PoseidonAbility1 = Build.Sprite("Images/Icons_Abilities/Poseidon/Primary");
        lobby.PoseidonAbility2 = Build.Sprite("Images/Icons_Abilities/Poseidon/Secondary");
        lobby.PoseidonAbility3 = Build.Sprite("Images/Icons_Abilities/Poseidon/Defense");
        lobby.PoseidonAbility4 = Build.Sprite("Images/Icons_Abilities/Poseidon/Ultimate");
        lobby.AthenaAbility1 = Build.Sprite("Images/Icons_Abilities/Athena/Primary");
        lobby.AthenaAbility2 = Build.Sprite("Images/Icons_Abilities/Athena/Secondary");
        lobby.AthenaAbility3 = Build.Sprite("Images/Icons_Abilities/Athena/Defense");
        lobby.AthenaAbility4 = Build.Sprite("Images/Icons_Abilities/Athena/Ultimate");
        lobby.BackButton = Build.Button(hero, "BackButton", "Back");
        lobby.ConfirmButton = Build.Button(hero, "ConfirmButton", "Confirm");
    }
}
