/*
 * Builds the menu scenes in code. Each builder makes a canvas, puts a title and buttons on it,
 * adds the scene's script to its own object and stores the buttons in that script's public fields,
 * so the script finds them already set. HostCreate and JoinHost share one layout through
 * RoomNameScene, which writes its input and two buttons straight into the script's fields through
 * out parameters. Scenes.Register registers these builders by scene name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MainMenu()
    {
        Transform canvas = Build.Canvas("Canvas").transform;
        Build.Text(canvas, "Title", "Champions of Olympus");
        MainMenuScript menu = Build.Add<MainMenuScript>(Build.Object("MainMenu"));
        menu.networkManagerPrefab = Resources.Load<GameObject>("NetworkManager");
        // These buttons are only created and stored; no listener is added here, unlike the Back
        // button in Credits.
        menu.PlayButton = Build.Button(canvas, "PlayButton", "Play");
        menu.TutorialButton = Build.Button(canvas, "TutorialButton", "Tutorial");
        menu.OptionsButton = Build.Button(canvas, "OptionsButton", "Options");
        menu.CreditsButton = Build.Button(canvas, "CreditsButton", "Credits");
        menu.ExitButton = Build.Button(canvas, "ExitButton", "Exit");
        menu.HostButton = Build.Button(canvas, "HostButton", "Host");
        menu.JoinButton = Build.Button(canvas, "JoinButton", "Join");
        menu.BackButton = Build.Button(canvas, "BackButton", "Back");
    }

    static void Credits()
    {
        Transform canvas = Build.Canvas("Canvas").transform;
        Build.Text(canvas, "Title", "Credits");
        Build.Text(canvas, "Names", "Made by the Program team");
        CreditsScript credits = Build.Add<CreditsScript>(Build.Object("Credits"));
        // Credits wires its one button here, straight to credits.Back, so the button need not be
        // stored on the script.
        Build.Button(canvas, "BackButton", "Back").onClick.AddListener(credits.Back);
    }

    static void OptionsMenu()
    {
        Transform canvas = Build.Canvas("Canvas").transform;
        Build.Text(canvas, "Title", "Options");
        OptionsMenuScript options = Build.Add<OptionsMenuScript>(Build.Object("OptionsMenu"));
        options.GeneralButton = Build.Button(canvas, "GeneralButton", "General");
        options.SoundButton = Build.Button(canvas, "SoundButton", "Sound");
        options.ControlsButton = Build.Button(canvas, "ControlsButton", "Controls");
        options.BackButton = Build.Button(canvas, "BackButton", "Back");
    }

    static void HostCreate()
    {
        HostCreateScript script = Build.Add<HostCreateScript>(Build.Object("HostCreate"));
        // The script must exist before this call, because its fields are the out targets; being a
        // class, it receives the values directly.
        RoomNameScene("Host a Game", out script.LobbyNameInput, out script.ConfirmButton, out script.BackButton);
    }

    static void JoinHost()
    {
        JoinHostScript script = Build.Add<JoinHostScript>(Build.Object("JoinHost"));
        RoomNameScene("Join a Game", out script.LobbyNameInput, out script.ConfirmButton, out script.BackButton);
    }

    // a room name, Confirm and Back, and the status line that PhotonLauncher finds by name
    static void RoomNameScene(string title, out TMP_InputField input, out Button confirm, out Button back)
    {
        Transform canvas = Build.Canvas("Canvas").transform;
        Build.Text(canvas, "Title", title);
        // Only the text component is switched off and the object stays active, because
        // GameObject.Find skips inactive objects and would then miss Status.
        Build.Text(canvas, "Status", "").enabled = false;
        input = Build.Input(canvas, "LobbyNameInput");
        confirm = Build.Button(canvas, "ConfirmButton", "Confirm");
        back = Build.Button(canvas, "BackButton", "Back");
    }
}
