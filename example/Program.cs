// Stand-in for the engine's part (Unity's editor and player): builds the two scenes in code, feeds the
// player's input from standard input and prints what the screen would show.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the scenes that Engine.Load runs by build index and prints a one-line text view of the
/// running scene. Each scene builder rewrites the static fields, and Screen and Program's commands
/// read them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each builder replaces both arrays because Engine.Load only marks the old objects destroyed.
    /// Their components would still read as active, so Screen would keep listing them.
    /// </summary>
    public static GUIText[] texts;
    public static GUITexture[] pictures;
    public static Transform player, aim;

    /// <summary>
    /// The array index is the level number: Engine.Load(0) runs Title, and a level-1 load runs
    /// Game.
    /// </summary>
    public static void Register() => Engine.scenes = new Action[] { Title, Game };

    /// <summary>
    /// Objects lie on the XZ plane at y 0, and the GameObject constructor adds each one to
    /// Engine.objects.
    /// </summary>
    static GameObject Make(string name, string tag = "Untagged", float x = 0, float z = 0) =>
        new GameObject(name) { tag = tag, transform = { position = new Vector3(x, 0, z) } };

    // Kept inactive, so that the engine runs only its copies.
    static GameObject Prefab(string name, string tag) => new GameObject(name) { tag = tag, active = false };

    static GUIText Text(string name, string text = "")
    {
        var t = Make(name).AddComponent<GUIText>();
        t.text = text;
        return t;
    }

    static void Title()
    {
        var camera = Make("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<Menu>();
        camera.AddComponent<NewBehaviourScript>();
        texts = new[] { Text("Title", "Click to play") };
        pictures = new GUITexture[0];
    }

    static void Game()
    {
        player = Make("Player", "Player").transform;
        aim = Make("Aim", z: 10).transform;
        var camera = Make("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        // The zombies, pickups and bullets keep the default radius of 0.5, so the camera touches
        // one when their centres are closer than 1 + 0.5 = 1.5.
        camera.AddComponent<Collider>().radius = 1;
        var g = camera.AddComponent<game>();
        camera.AddComponent<SmoothLookAt>().target = aim;
        g.impact = new AudioClip();
        g.hand = Make("Hand").AddComponent<Animation>().transform;
        g.hand.gameObject.AddComponent<AudioSource>();
        g.gun = Make("Gun point").transform;
        Make("Gun", "gun").AddComponent<Collider>().gameObject.AddComponent<Rigidbody>();
        g.flare = Make("Flare").transform;
        g.launchPosition = camera;
        texts = new[] { g.levelq = Text("Wave"), g.lifet = Text("Life"), g.amo = Text("Ammo"),
            g.textdead = Text("Dead text", "You are dead: touch to play again") };
        pictures = new[] { g.dead = Make("Dead").AddComponent<GUITexture>(),
            g.redmeter = Make("Red meter").AddComponent<GUITexture>(), g.gunt = Make("Gun picture").AddComponent<GUITexture>() };
        g.spawnam1 = Make("Ammo point 1", x: 10).transform;
        g.spawnam2 = Make("Ammo point 2", z: 12).transform;
        g.spawnam3 = Make("Ammo point 3", x: -14).transform;
        g.spawnam4 = Make("Ammo point 4", z: -16).transform;
        g.spawnam5 = Make("Ammo point 5", x: 14, z: 14).transform;

        // Inactive, so neither FindGameObjectsWithTag nor the frame loop sees it; copies made by
        // Instantiate come out active.
        var zombie = Prefab("zombie1", "zombie1");
        zombie.AddComponent<Collider>();
        zombie.AddComponent<Renderer>();
        zombie.AddComponent<AudioSource>();
        var life = zombie.AddComponent<zombielife>();
        // Both fields point at the prefab's own Transform; Instantiate redirects them to each
        // copy's Transform, so every zombie refers to itself.
        life.cuber = life.cuber1 = zombie.transform;
        life.textMesh = zombie.AddComponent<TextMesh>();
        life.colors = new[] { new Color(1, 0, 0, 1), new Color(1, 1, 1, 1) };
        life.impact = new AudioClip();
        g.zombie1 = zombie.transform;
        g.ammobar = Prefab("ammobar", "ammo").AddComponent<Collider>().transform;
        var bullet = Prefab("bullet", "bullet");
        bullet.AddComponent<Collider>();
        bullet.AddComponent<TimedObjectDestructor>().timeOut = 5;
        g.projectilePrefab = bullet.AddComponent<Rigidbody>();
    }

    /// <summary>
    /// Shows x and z with one decimal in the current culture, ignoring y: (10, 0, 12) gives (10.0,
    /// 12.0) where the decimal sign is a point.
    /// </summary>
    static string At(Vector3 p) => $"({p.x:0.0}, {p.z:0.0})";

    public static string Screen()
    {
        var zombies = GameObject.FindGameObjectsWithTag("zombie1");
        var p = Camera.main.transform.position;
        // Squared distance on the XZ plane from the main camera is enough to order by. No zombies
        // gives null, which the bool conversion below turns into no nearest part.
        var nearest = zombies.OrderBy(z => Math.Pow(z.transform.position.x - p.x, 2) + Math.Pow(z.transform.position.z - p.z, 2))
            .FirstOrDefault();
        var ammo = GameObject.FindWithTag("ammo");
        return string.Join(" | ", new[] { $"scene {Application.loadedLevel}" }
            .Concat(texts.Where(t => t.active).Select(t => t.text))
            .Concat(pictures.Where(t => t.active).Select(t => t.gameObject.name))
            .Append($"zombies {zombies.Length}" + (nearest ? $", nearest at {At(nearest.transform.position)} showing {nearest.transform.GetComponent<TextMesh>().text}" : ""))
            .Append(ammo ? $"ammo pickup at {At(ammo.transform.position)}" : "no ammo pickup"));
    }
}

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Load(0);
        Engine.Frame();
        Console.WriteLine(Scenes.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A blank line gives no words, so command is null and the tuple (null, 0) falls to the
            // default case.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // float.Parse uses the current culture and throws FormatException on a word that is
            // not a number; nothing here catches it.
            float Number(int i) => float.Parse(words[i]);
            var command = words.FirstOrDefault();
            var inGame = Application.loadedLevel == 1;
            switch ((command, words.Length))
            {
                case ("click", 1):
                    // Input set here holds for the next frame only; Engine.Frame clears it
                    // afterwards.
                    Input.mouseButtonDown = 0;
                    break;
                case ("touch", 1):
                    Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
                    break;
                case ("fire", 1):
                    // Calls shootr at once, outside any frame; on the title the camera has no game
                    // component, so ?. makes this a no-op.
                    Camera.main.GetComponent<game>()?.shootr();
                    break;
                // Limited to the game scene. Before the first game, aim and player are null, and
                // after leaving it they belong to destroyed objects.
                case ("look", 3) when inGame:
                    Scenes.aim.position = new Vector3(Number(1), 0, Number(2));
                    break;
                case ("move", 3) when inGame:
                    // The camera moves too because its collider, not the player's object, is what
                    // touches zombies and pickups.
                    Scenes.player.position = Camera.main.transform.position = new Vector3(Number(1), 0, Number(2));
                    break;
                case ("wait", 2):
                    // Runs round(S × 60) frames: wait 1.5 runs 90, wait 0.005 runs none.
                    Engine.Run(Number(1));
                    break;
                default:
                    Console.WriteLine("commands: click, touch, fire, look X Z, move X Z (in the game), wait S");
                    continue;
            }
            // One frame after the action, and one more when it loaded a scene, so that the new scene is running.
            if (command != "wait" && Engine.Frame())
                Engine.Frame();
            Console.WriteLine(Scenes.Screen());
        }
    }
}
