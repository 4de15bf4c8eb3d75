using UnityEngine;

// The scenes that the scripts name, built as Unity would load them from their saved files
public static partial class Scenes
{
    public static void Register()
    {
        Prefabs.Register();
        Engine.RegisterScene("MainMenuScene", MainMenu);
        Engine.RegisterScene("CreditsScene", Credits);
        Engine.RegisterScene("OptionsMenuScene", OptionsMenu);
        Engine.RegisterScene("HostCreateScene", HostCreate);
        Engine.RegisterScene("JoinHostScene", JoinHost);
        Engine.RegisterScene("LobbyScene", Lobby);
        Engine.RegisterScene("MainScene", MainArena);
        Engine.RegisterScene("TutorialScene", Tutorial);
    }
}
