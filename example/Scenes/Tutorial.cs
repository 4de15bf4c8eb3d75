using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // the tutorial's lesson texts, by the TutorialCanvasScript field that switches each
    static readonly Dictionary<string, string> lessons = new Dictionary<string, string>
    {
        { "Welcome1", "Welcome, champion! Press E to continue" },
        { "Welcome2", "This tutorial shows you how to fight in the arena. Press E to continue" },
        { "Movement", "Move with W, A, S and D" },
        { "Item", "An item has appeared: walk to it and press E to pick it up" },
        { "AbilityIntro", "Each champion has four abilities. Press E to continue" },
        { "AbilityPrimary", "Left click: your primary attack" },
        { "AbilitySecondary", "Right click: your secondary ability" },
        { "AbilityMovement", "Space: your movement ability" },
        { "AbilityUltDesc1", "Dealing damage fills your energy. Press E to continue" },
        { "AbilityUltDesc2", "With full energy you can use your ultimate. Press E to continue" },
        { "AbilityUlt", "R: your ultimate. Your energy is full: try it" },
        { "Camp1", "Items make you stronger. Press E to continue" },
        { "Camp2", "Monsters guard items in their camps. Press E to continue" },
        { "Camp3", "A monster has appeared: defeat it" },
        { "Final1", "Well done! Press E to continue" },
        { "Final2", "Good luck in the arena!" },
        { "MovementWDef", "W" }, { "MovementADef", "A" }, { "MovementSDef", "S" }, { "MovementDDef", "D" },
        { "MouseBlank", "Mouse" }, { "SpaceBarBlank", "Space" }, { "RBlank", "R" },
    };

    // the red and green marks shown over each key of a lesson
    static readonly Dictionary<string, string> marks = new Dictionary<string, string>
    {
        { "MovementWFlash", "MovementWDef" }, { "MovementWComplete", "MovementWDef" },
        { "MovementAFlash", "MovementADef" }, { "MovementAComplete", "MovementADef" },
        { "MovementSFlash", "MovementSDef" }, { "MovementSComplete", "MovementSDef" },
        { "MovementDFlash", "MovementDDef" }, { "MovementDComplete", "MovementDDef" },
        { "MouseLCRed", "MouseBlank" }, { "MouseLCGreen", "MouseBlank" }, { "MouseRCRed", "MouseBlank" }, { "MouseRCGreen", "MouseBlank" },
        { "SpaceBarRed", "SpaceBarBlank" }, { "SpaceBarGreen", "SpaceBarBlank" }, { "RRed", "RBlank" }, { "RGreen", "RBlank" },
    };

    // TutorialScene: the arena without the shrinking, the lessons, and a side for each of its two players, left and
    // right of the gate, with an item and a monster camp beyond the sight of the AI that stands at the centre
    static void Tutorial()
    {
        List<Vector3> spawns = Arena().spawnPositions;
        spawns.Clear();
        spawns.Add(new Vector3(-25, 0, 0));
        spawns.Add(new Vector3(25, 0, 0));
        TutorialCanvasScript script = Build.Add<TutorialCanvasScript>(Build.Canvas("TutorialCanvas"));
        var texts = new Dictionary<string, GameObject>();
        foreach (var lesson in lessons)
            texts[lesson.Key] = Build.Text(script.transform, lesson.Key, lesson.Value).gameObject;
        foreach (var mark in marks)
            texts[mark.Key] = Build.Text(texts[mark.Value].transform, mark.Key, mark.Key.Contains("Red") || mark.Key.Contains("Flash") ? "(red)" : "(green)").gameObject;
        // the lessons are saved switched off; the script shows each in turn
        foreach (var text in texts)
        {
            text.Value.SetActive(false);
            typeof(TutorialCanvasScript).GetField(text.Key).SetValue(script, text.Value);
        }

        script.item1 = PlacedItem(Item.Name.Helmet, new Vector3(-30, 0, 6));
        script.item2 = PlacedItem(Item.Name.Helmet, new Vector3(30, 0, 6));
        script.monster1 = Camp("Minotaur", new Vector3(-30, 0, -12), false);
        script.monster2 = Camp("Cerberus", new Vector3(30, 0, -12), false);
        // a first monster, weaker than the arena's, that a new player can beat whatever it carries
        foreach (Killable monster in new[] { script.monster1, script.monster2 })
            monster.GetComponent<CharacterStats>().maxHP = 50;
        Wall("MinotaurWall", new Vector3(-30, 0, -18), new Vector3(8, 4, 1)).AddComponent<LiftWall>().creature = script.monster1;
        Wall("CerberusWall", new Vector3(30, 0, -18), new Vector3(8, 4, 1)).AddComponent<LiftWall>().creature = script.monster2;
        Wall("Gate", Vector3.zero, new Vector3(1, 4, 100)).AddComponent<RaiseGateIfAI>();
    }
}
