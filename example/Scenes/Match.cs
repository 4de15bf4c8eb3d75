/*
 * Builds the arena scenes in code. Arena creates the camera, the HUD, the ring of fire, the
 * GameController with its spawn points, the minimap, the win, loss and pause screens, and the
 * game-over objects, then returns the controller; MainArena adds the camps. Order matters: the
 * camera must exist before the loss screen wires its Spectator, and the ring before the controller
 * and minimap take its Shrink. The pause icons depend on GameController.selectedGod when Arena
 * runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// These four names label the HUD icons and form the last part of the pause menu's icon paths.
    /// </summary>
    static readonly string[] abilityNames = { "Primary", "Secondary", "Defense", "Ultimate" };

    /// <summary>
    /// Read while the pause menu is built, so the god must already be chosen when Arena runs.
    /// </summary>
    static string GodFolder { get { return GameController.selectedGod.ToString(); } }

    // MainScene: the arena, its ring of fire, the HUD and the game controller
    static void MainArena()
    {
        Arena();
        Camps();
    }

    // what MainScene and TutorialScene share; the HUD's scripts wake with the scene, before the controller hides it
    static GameController Arena()
    {
        Camera camera = MainCamera();
        Transform canvas = Build.Canvas("Canvas").transform;
        GameObject hud = Build.Canvas("HUD", canvas);
        UI ui = Build.Add<UI>(hud);
        ui.playersLeftText = Build.Text(hud.transform, "PlayersLeft", "");
        ui.heroImage = Build.Image(hud.transform, "HeroImage");
        ui.healthBar = Build.Image(hud.transform, "HealthBar");
        ui.whiteHealthBar = Build.Image(hud.transform, "WhiteHealthBar");
        ui.ultBar = Build.Image(hud.transform, "UltBar");
        ui.ultAbility = Build.Image(hud.transform, "UltAbility");
        GameObject timer = Build.Canvas("Timer", hud.transform);
        Build.Text(timer.transform, "TimerLabel", "Ring shrinks in");
        ui.timeUntilShrink = Build.Text(timer.transform, "TimeUntilShrink", "");

        AbilitiesUI abilities = Build.Add<AbilitiesUI>(Build.Canvas("Abilities", hud.transform));
        abilities.enabledColor = Color.white;
        abilities.disabledColor = new Color(0.4f, 0.4f, 0.4f);
        // One icon per ability is added to abilityImages in Primary, Secondary, Defense, Ultimate
        // order, each with a Cooldown child carrying a legacy Text and CooldownTime.
        foreach (string name in abilityNames)
        {
            Image icon = Build.Image(abilities.transform, name + "Icon");
            icon.gameObject.AddComponent<TooltipTrigger>();
            GameObject cooldown = Build.Object("Cooldown", icon.transform, typeof(RectTransform));
            cooldown.AddComponent<Text>();
            cooldown.AddComponent<CooldownTime>();
            abilities.abilityImages.Add(icon);
        }

        InventoryUI inventory = Build.Add<InventoryUI>(Build.Canvas("Inventory", hud.transform));
        inventory.enabledColor = Color.white;
        inventory.disabledColor = new Color(0.4f, 0.4f, 0.4f);
        // Five slots: index 0 is named ActiveSlot and receives the item cooldown text below, and 1
        // to 4 are Slot1 to Slot4.
        for (int i = 0; i < 5; i++)
        {
            Image slot = Build.Image(inventory.transform, i == 0 ? "ActiveSlot" : "Slot" + i, "Images/rect");
            slot.gameObject.AddComponent<TooltipTrigger>();
            inventory.slots.Add(slot.gameObject);
        }
        TMP_Text itemCooldown = Build.Text(inventory.slots[0].transform, "ItemCooldown", "");
        itemCooldown.gameObject.AddComponent<CooldownTimeItem>().invUI = inventory.gameObject;

        UltBar ult = Build.Add<UltBar>(Build.Canvas("UltRing", hud.transform));
        ult.ultCanvas = Build.Canvas("UltCanvas", ult.transform);
        ult.ringImage = Build.Image(ult.ultCanvas.transform, "Ring");
        ult.ultParticle = Build.Canvas("UltReady", ult.transform);
        ult.ultRingParticle = ult.ultParticle.AddComponent<ParticleSystem>();
        ult.ultParticleParticle = Build.Object("Sparks", ult.ultParticle.transform).AddComponent<ParticleSystem>();

        IndicateFullHealth full = Build.Add<IndicateFullHealth>(Build.Canvas("HealthNote", hud.transform));
        full.background = Build.Image(full.transform, "HealthNoteBackground");
        full.message = Build.Object("HealthNoteText", full.transform, typeof(RectTransform)).AddComponent<Text>();
        full.message.text = "Pick up ambrosia to heal";
        full.fullHealthColor = Color.green;
        GameObject blood = Build.Image(hud.transform, "BloodSplatter", "Images/BloodSplatter").gameObject;
        blood.AddComponent<CanvasRenderer>();
        blood.AddComponent<BloodSplatter>();
        Build.Add<TooltipView>(Build.Text(hud.transform, "Tooltip", "").gameObject);

        // The ring comes before the controller, which takes its Shrink as shrinkPipe.
        GameObject ring = Ring();
        GameObject controllerObject = Build.Object("Game Controller");
        Build.Add<PhotonView>(controllerObject);
        GameController controller = Build.Add<GameController>(controllerObject);
        ui.gm = controller;
        controller.HUD = hud;
        controller.timer = timer;
        controller.shrinkPipe = ring.GetComponent<Shrink>();
        controller.shrinkInterval = 60;
        controller.playerPrefab = Resources.Load<GameObject>("Player");
        controller.AIPrefab = Resources.Load<GameObject>("AICharacter");
        // Fifteen spawn points are evenly spaced on a 10-unit circle starting at angle π. For
        // example, i = 0 gives (-10, 0, 0), and i = 5 gives angle 5π/3, about (5, 0, -8.66).
        for (int i = 0; i < 15; i++)
        {
            float angle = Mathf.PI + 2 * Mathf.PI * i / 15;
            controller.spawnPositions.Add(new Vector3(10 * Mathf.Cos(angle), 0, 10 * Mathf.Sin(angle)));
        }

        // these wake when they are first shown, after the controller has hidden them
        GameObject minimap = Build.Image(hud.transform, "Minimap", "Images/Minimap").gameObject;
        ((RectTransform)minimap.transform).sizeDelta = new Vector2(200, 200);
        ring.GetComponent<Shrink>().miniMap = Build.Image(minimap.transform, "MinimapRing", "Images/Ring");
        Build.Image(minimap.transform, "Arrow", "Images/Arrow").gameObject.AddComponent<MinimapArrow>();
        controller.minimap = minimap;

        GameObject win = Build.Canvas("WinScreen", canvas);
        Build.Text(win.transform, "WinTitle", "VICTORY");
        Build.Add<UIWin>(win).KillCount = Build.Text(win.transform, "KillCount", "");
        controller.endMenuWin = win;
        GameObject loss = Build.Canvas("LossScreen", canvas);
        Build.Text(loss.transform, "LossTitle", "DEFEAT");
        UILoss lossUI = Build.Add<UILoss>(loss);
        lossUI.Placement = Build.Text(loss.transform, "Placement", "");
        lossUI.KillCount = Build.Text(loss.transform, "KillCount", "");
        // The button calls the camera's Spectator directly, which needs MainCamera to have run
        // first.
        Build.Button(loss.transform, "SpectateButton", "Spectate").onClick.AddListener(camera.GetComponent<Spectator>().Spectate);
        controller.endMenuLoss = loss;

        GameObject pause = Build.Canvas("PauseMenu", canvas);
        Build.Text(pause.transform, "PauseTitle", "Paused");
        controller.resumeButton = Build.Button(pause.transform, "ResumeButton", "Resume");
        foreach (string name in abilityNames)
        {
            // For example, if selectedGod's name is Zeus, the Primary entry loads
            // Images/Icons_Abilities/Zeus/Primary.
            DescriptionTrigger description = Build.Image(pause.transform, name + "Info", "Images/Icons_Abilities/" + GodFolder + "/" + name).gameObject.AddComponent<DescriptionTrigger>();
            description.descTitleText = Build.Text(description.transform, "InfoTitle", "");
            description.descText = Build.Text(description.transform, "InfoText", "");
        }
        controller.pauseMenu = pause;

        Build.Add<EnableOnGameOver>(Build.Text(canvas, "GameOver", "Returning to the main menu...").gameObject);
        Build.Add<LoadMainSceneOnGameOver>(Build.Object("GameOverLoader"));
        return controller;
    }

    static Camera MainCamera()
    {
        GameObject go = Build.Object("Main Camera");
        go.tag = "MainCamera";
        go.transform.rotation = Quaternion.Euler(30, 45, 0);
        // Rotating (0,0,-20) by the camera's own rotation places it 20 units back along its view
        // direction, so it looks at the origin. CameraController gets the same -20 offset.
        go.transform.position = go.transform.rotation * new Vector3(0, 0, -20);
        Camera camera = go.AddComponent<Camera>();
        camera.fieldOfView = 30;   // narrower than the 42 that Athena's map reveal widens to
        go.AddComponent<AudioListener>();
        go.AddComponent<CameraController>().offset = new Vector3(0, 0, -20);
        go.AddComponent<Spectator>();
        return camera;
    }

    // the ring of fire: its trigger marks who is in bounds; Shrink halves it every interval
    static GameObject Ring()
    {
        GameObject ring = Build.Object("Ring");
        CapsuleCollider area = Prefabs.Trigger<CapsuleCollider>(ring);
        // The trigger's 52.5 radius is also given to the fire edge's shape, so the visible edge
        // matches the bounds.
        area.radius = 52.5f;
        area.height = 10f;
        ring.AddComponent<OutOfBounds>();
        Shrink shrink = ring.AddComponent<Shrink>();
        shrink.fireEdge = Build.Object("FireEdge", ring.transform).AddComponent<ParticleSystem>();
        shrink.fireEdge.shapeRadius = 52.5f;
        shrink.fireEdge.Play();
        return ring;
    }
}
