// The host's part that the engine would play: builds each scene's objects as it is entered, gives
// the inputs a player would, runs frames, sends the contacts and prints what the scripts show.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Three presses for three visits to main; a fourth visit would make Dequeue throw
// InvalidOperationException.
var menuPresses = new Queue<string>(new[] { "Game_1", "Game_2", "EXIT" });
SceneManager.LoadScene("main");
// Each pass builds the scene that is active now; a scene builder returns only after its scene has
// changed, so the next pass sees the new name.
while (!Application.quitRequested)
{
    string scene = SceneManager.GetActiveScene().name;
    Console.WriteLine("== Scene " + scene);
    // Any scene other than main and game_1, such as Level_1 or a later level, is played as a
    // sliding level.
    if (scene == "main") Press(Canvas(), menuPresses.Dequeue());
    else if (scene == "game_1") SortTheTrash();
    else SlideAndCollect(scene);
}
Console.WriteLine("The game asked to quit.");

// The frame makes the host call Start on the new Scripts component, which the tests show prints
// the saved scores.
static GameObject Canvas()
{
    GameObject canvas = new GameObject("Canvas");
    canvas.AddComponent<Scripts>();
    Host.Frame();
    return canvas;
}

static void Press(GameObject canvas, string button)
{
    Console.WriteLine("Pressed " + button);
    // SendMessage reaches a method of exactly that name on the canvas components, public or not,
    // so each queued name must match one on Scripts.
    canvas.SendMessage(button);
}

// The stub's Cast passes over triggers unless its filter uses triggers, so solid things block a
// slide and triggered ones only receive messages.
static GameObject Thing(string tag, float x, float y, bool trigger)
{
    var thing = new GameObject(tag) { tag = tag };
    thing.transform.position = new Vector3(x, y, 0);
    thing.AddComponent<Collider2D>().isTrigger = trigger;
    return thing;
}

// Two unit squares meet when they are closer than reach on both axes.
static bool Meets(GameObject a, GameObject b, float reach) =>
    Math.Abs(a.transform.position.x - b.transform.position.x) < reach && Math.Abs(a.transform.position.y - b.transform.position.y) < reach;

static void SortTheTrash()
{
    GameObject canvas = Canvas();
    var manager = new GameObject("ScoreManager").AddComponent<ScoreManager>();
    TextMeshProUGUI text = manager.scoreTMP = manager.gameObject.AddComponent<TextMeshProUGUI>();
    var spawner = new GameObject("Spawner").AddComponent<Move>();
    spawner.spawnPosition = new GameObject("SpawnPoint").transform;
    spawner.spawnPosition.position = new Vector3(0, 5, 0);
    // Prefabs are made with prefab set so they stay off the live list: they get no frames
    // themselves, and Instantiate copies their components onto live clones.
    spawner.objectPrefabs = new[] { "Bottle", "Can", "Glass", "Garbage" }.Select(tag =>
    {
        var prefab = new GameObject(tag, prefab: true) { tag = tag };
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<ObjectBehavior>();
        return prefab;
    }).ToArray();
    GameObject[] bins = { Thing("Bottle", -6, 0, true), Thing("Can", -4, 0, true), Thing("Glass", -2, 0, true) };
    // Out lies three units left of Ground, so garbage dropped at x 2 reaches it once its x falls
    // below 0, where both axes are within 1 of Out.
    GameObject ground = Thing("Ground", 2, -4, true), exit = Thing("Out", -1, -4, true);
    Host.Frame();
    Console.WriteLine(text.text);

    // The run ends only after one item reached its own bin, one reached a wrong bin and one
    // garbage went out; items that serve no open outcome are left alone.
    bool ownBin = false, wrongBin = false, leftThroughOut = false;
    var seen = new HashSet<ObjectBehavior>();
    while (!(ownBin && wrongBin && leftThroughOut))
    {
        // The list is taken before the frame, so anything spawned during that frame is picked up
        // on the next pass.
        ObjectBehavior[] items = Object.FindObjectsByType<ObjectBehavior>(FindObjectsSortMode.None);
        Host.Frame();
        // seen.Add is true only the first time, so each item is handled once.
        foreach (ObjectBehavior item in items.Where(seen.Add))
        {
            Console.WriteLine("Spawned " + item.tag);
            if (item.tag == "Garbage" && !leftThroughOut)
            {
                Drag(item, ground);
                while (!Meets(item.gameObject, exit, 1)) Host.Frame();
                Console.WriteLine($"Garbage slid to x {item.transform.position.x:0.00} and meets Out");
                // The stub has no contact detection, so the host sends the trigger message itself.
                item.SendMessage("OnTriggerEnter2D", exit.GetComponent<Collider2D>());
                leftThroughOut = true;
            }
            else if (item.tag != "Garbage" && !ownBin)
            {
                Drag(item, bins.First(bin => bin.tag == item.tag));
                ownBin = true;
            }
            else if (item.tag != "Garbage" && !wrongBin)
            {
                // For a Bottle this is the Can bin, the first bin with another tag.
                Drag(item, bins.First(bin => bin.tag != item.tag));
                wrongBin = true;
            }
            else continue;
            Console.WriteLine(text.text);
        }
    }
    // The tests show Menu saves the sort score and loads main.
    Press(canvas, "Menu");
}

// Picks the item up, moves the mouse over the zone and lets go there.
static void Drag(ObjectBehavior item, GameObject zone)
{
    Console.WriteLine($"Dragging {item.tag} to {zone.tag}");
    // Order matters: the pick-up comes first, the frame moves the held item to the mouse, and the
    // zone is entered before release so the drop sees it.
    item.SendMessage("OnMouseDown");
    Input.mousePosition = zone.transform.position;
    Host.Frame();
    item.SendMessage("OnTriggerEnter2D", zone.GetComponent<Collider2D>());
    item.SendMessage("OnMouseUp");
}

static void SlideAndCollect(string scene)
{
    // No Rigidbody2D is added here; the body read below comes from adding SlideMover, so this line
    // must run first.
    var player = new GameObject("Player").AddComponent<SlideMover>();
    TextMeshProUGUI text = player.scoreText = player.gameObject.AddComponent<TextMeshProUGUI>();
    player.Panel = new GameObject("Panel").AddComponent<Animator>();
    GameObject camera = new GameObject("Camera");
    camera.AddComponent<CinemachineCamera>();
    var noise = camera.AddComponent<CinemachineBasicMultiChannelPerlin>();
    camera.AddComponent<CameraShake>();
    camera.AddComponent<FollowPlayerYOnly>().player = player.transform;
    // A wall at x 5.05 stops a rightward slide near x 4, and one at (4, 7.05) stops the slide up
    // from there near y 6.
    Thing("Wall", 5.05f, 0, false);
    Thing("Wall", 4, 7.05f, false);
    // The exit is solid, so a leftward slide at y 6 stops about one unit from it, near x 1; the
    // reach of 1.1 used below lets that spot count, where a reach of 1 could miss it.
    GameObject exit = Thing("Main", 0, 6, false);
    // The pickups sit on the paths to the two walls, at x 2 on the way right and at y 3 on the way
    // up.
    GameObject[] pickups = { Thing("Garbage", 2, 0, true), Thing("HugeShake", 4, 3, true) };
    var keys = new Queue<KeyCode>(new[] { KeyCode.UpArrow, KeyCode.LeftArrow });
    Rigidbody2D body = player.GetComponent<Rigidbody2D>();

    string shown = null;
    for (int frame = 0; SceneManager.GetActiveScene().name == scene; frame++)
    {
        // Read before the frame, so a key is pressed only while the player stands still.
        bool stopped = body.linearVelocity.x == 0 && body.linearVelocity.y == 0;
        if (stopped && keys.Count > 0)
        {
            Console.WriteLine("Pressed " + keys.Peek());
            // The frame clears keysDown at its end, so the key is seen for exactly one frame.
            Input.keysDown.Add(keys.Dequeue());
        }
        else if (stopped && exit != null && Meets(player.gameObject, exit, 1.1f))
        {
            Console.WriteLine("Player meets the exit " + exit.tag);
            // Sent once: exit is cleared next, and frames keep running until the scene changes
            // after the fade.
            player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = exit });
            Console.WriteLine("Panel trigger: " + player.Panel.trigger);
            exit = null;
        }
        // Collected pickups are destroyed and compare equal to null, so they drop out here.
        foreach (GameObject pickup in pickups.Where(p => p != null && Meets(player.gameObject, p, 1)))
        {
            Console.WriteLine("Player meets " + pickup.tag);
            player.SendMessage("OnTriggerEnter2D", pickup.GetComponent<Collider2D>());
        }
        Host.Frame();
        if (text.text != shown) Console.WriteLine(shown = text.text);
        // Position is printed every fifth frame, only while the player moves or the camera shakes.
        if (frame % 5 == 0 && (!stopped || noise.AmplitudeGain > 0))
        {
            Console.WriteLine($"Player at ({player.transform.position.x:0.0}, {player.transform.position.y:0.0}), camera y {camera.transform.position.y:0.0}, shake amplitude {noise.AmplitudeGain:0.00}");
        }
    }
}
