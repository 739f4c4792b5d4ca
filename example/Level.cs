// The engine's part, as a scene and the engine's loop would do it: builds the level's objects in
// code, then steps them one physics step a line of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every object built here is kept in objects in creation order, and Send delivers each message in
/// that order, so GameManager, made first, gets Awake, Start, FixedUpdate and Update ahead of the
/// rest.
/// </summary>
public class Level
{
    public bool quit;
    /// <summary>
    /// Raised before it is copied to Time.frameCount, so the first Step runs as frame 1.
    /// </summary>
    public int step;
    readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// Pairs now touching, oldest first, each as (a, b) in the order the input named them; tuple
    /// equality compares both objects by reference and in order, so '-Ground:PlayerFoot' does not
    /// end '+PlayerFoot:Ground'.
    /// </summary>
    readonly List<(GameObject, GameObject)> contacts = new List<(GameObject, GameObject)>();

    public Level()
    {
        // Find searches one static list and returns the first match, so without this a second
        // Level would find the first level's Player and GameManager.
        GameObject.ClearScene();
        // Makes keys left from an earlier level count as not held before, so a key on the first
        // line reads as just pressed.
        Input.SetKeys(new KeyCode[0]);
        Application.quitting += () => quit = true;
        Add("GameManager").AddComponent<GameManager>();
        Add("Main Camera", new Vector3(0, 0, -10));
        Canvas canvas = Add("Canvas").AddComponent<Canvas>();
        // Player and Dummy differ only in isDummy; each is tagged with its own name and has a
        // child named with Foot added, as in '+PlayerFoot:Ground'.
        foreach (string name in new[] { "Player", "Dummy" })
        {
            GameObject body = Add(name, default, name);
            body.AddComponent<Rigidbody2D>();
            Player player = body.AddComponent<Player>();
            player.isDummy = name == "Dummy";
            player.canvas = canvas;
            player.jumpKey = KeyCode.Space;
            player.runLeftKey = KeyCode.LeftArrow;
            player.runRightKey = KeyCode.RightArrow;
            player.maxRunSpeed = 5;
            player.runAccel = 0.5f;
            player.jumpForce = 10;
            GameObject foot = Add(name + "Foot");
            foot.transform.parent = body.transform;
            foot.AddComponent<Foot>();
        }
        // SavePoint0 at x 0 starts highlighted with its collider off, so a '>' word naming it
        // sends nothing; SavePoint1 at x 30 starts plain and enabled. A missing image leaves
        // sprite null, which Report prints as empty.
        for (int i = 0; i < 2; i++)
        {
            GameObject savePoint = Add("SavePoint" + i, new Vector3(30 * i, 0, 0), "SavePoint");
            savePoint.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(i == 0 ? "SavePointHighlighted" : "SavePoint");
            savePoint.AddComponent<BoxCollider2D>().enabled = i != 0;
        }
        Add("Goal", new Vector3(40, 0, 0), "Goal").AddComponent<BoxCollider2D>();
        Add("Ground");
        Add("Wall", default, "CantJump");
        Elevator elevator = Add("Elevator", new Vector3(10, 0, 0)).AddComponent<Elevator>();
        elevator.downPosi = new Vector3(10, 0, 0);
        elevator.upPosi = new Vector3(10, 1, 0);
        elevator.speed = 0.25f;
        Plat plat = Add("Plat", new Vector3(20, 0, 0)).AddComponent<Plat>();
        plat.upperLeftConer = new Vector3(20, 1, 0);
        plat.lowerRightConer = new Vector3(21, 0, 0);
        plat.speed = 0.5f;
        // All three buttons share the elevator and plat, with buttonNum alone telling them apart;
        // Report counts a button as pressed when its renderer's color equals pressColor.
        for (int i = 0; i < 3; i++)
        {
            GameObject buttonObject = Add("Button" + i);
            buttonObject.AddComponent<SpriteRenderer>();
            Button button = buttonObject.AddComponent<Button>();
            button.buttonNum = i;
            button.elevator = elevator;
            button.plat = plat;
            button.notPressColor = new Color(1, 1, 1, 1);
            button.pressColor = new Color(0, 1, 0, 1);
        }
        Send("Awake");
        Send("Start");
    }

    GameObject Add(string name, Vector3 position = default, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = position;
        objects.Add(gameObject);
        return gameObject;
    }

    void Send(string message)
    {
        foreach (GameObject gameObject in objects)
        {
            gameObject.SendMessage(message);
        }
    }

    static void Touch((GameObject a, GameObject b) pair, string message)
    {
        pair.a.SendMessage(message, new Collision2D { gameObject = pair.b });
        pair.b.SendMessage(message, new Collision2D { gameObject = pair.a });
    }

    /// <summary>
    /// One frame: the line's keys are held, FixedUpdate goes to every object once a physics step
    /// (one by default), then the contacts' messages, then Update. Returns the line that the
    /// example prints.
    /// </summary>
    public string Step(string line, int physicsSteps = 1)
    {
        var keys = new List<KeyCode>();
        var entering = new List<(GameObject, GameObject)>();
        var leaving = new List<(GameObject, GameObject)>();
        var triggers = new List<(GameObject, GameObject)>();
        // A word starting with '+', '-' or '>' picks entering, leaving or triggers by that sign's
        // index 0, 1 or 2 and names two objects joined by ':', e.g. '+PlayerFoot:Ground' is kind
        // 0; one with an unknown name or not exactly one ':' is reported and skipped. Any other
        // word must parse as a KeyCode name.
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] names = word.Substring(1).Split(':');
            GameObject a = GameObject.Find(names[0]), b = names.Length == 2 ? GameObject.Find(names[1]) : null;
            int kind = "+->".IndexOf(word[0]);
            if (kind >= 0 && a != null && b != null)
            {
                new[] { entering, leaving, triggers }[kind].Add((a, b));
            }
            else if (kind < 0 && Enum.TryParse(word, out KeyCode key))
            {
                keys.Add(key);
            }
            else
            {
                Console.Error.WriteLine("unknown key or object: " + word);
            }
        }
        Time.frameCount = ++step;
        // The last line's keys become those held before, so GetKeyDown is true only on the first
        // line holding a key; an empty line releases all keys.
        Input.SetKeys(keys);
        for (int i = 0; i < physicsSteps; i++)
        {
            Send("FixedUpdate");
        }
        // Takes each leaving pair out of contacts and drops it from leaving if it was absent, so
        // only pairs that entered get Exit. This runs before Stay, so a leaving pair gets no Stay
        // now, while an entering pair gets Enter now and Stay from the next frame; a pair entered
        // twice is held twice.
        leaving.RemoveAll(pair => !contacts.Remove(pair));
        contacts.ForEach(pair => Touch(pair, "OnCollisionStay2D"));
        entering.ForEach(pair => Touch(pair, "OnCollisionEnter2D"));
        contacts.AddRange(entering);
        leaving.ForEach(pair => Touch(pair, "OnCollisionExit2D"));
        // Fires only when b has an enabled BoxCollider2D, which goes along as the argument; no
        // state is kept, so each '>' word is one enter.
        foreach (var (a, b) in triggers)
        {
            BoxCollider2D trigger = b.GetComponent<BoxCollider2D>();
            if (trigger != null && trigger.enabled)
            {
                a.SendMessage("OnTriggerEnter2D", trigger);
            }
        }
        Send("Update");
        return Report();
    }

    string Report()
    {
        Player player = GameObject.Find("Player").GetComponent<Player>();
        Player dummy = GameObject.Find("Dummy").GetComponent<Player>();
        GameObject savePoint = GameObject.Find("GameManager").GetComponent<GameManager>().currentSavePoint;
        var pressed = objects.Where(o => o.GetComponent<Button>() != null && o.GetComponent<SpriteRenderer>().color.Equals(o.GetComponent<Button>().pressColor));
        return string.Format(CultureInfo.InvariantCulture,
            "{0} player {1} v {2} canJump {3} dummy {4} v {5} replaying {6} camera {7} elevator {8} plat {9} pressed [{10}] save {11} {12} finish {13}",
            step, Show(player.transform.position), Show(player.GetComponent<Rigidbody2D>().velocity), player.canJump,
            Show(dummy.transform.position), Show(dummy.GetComponent<Rigidbody2D>().velocity), dummy.isReplaying,
            GameObject.Find("Main Camera").transform.position.x, GameObject.Find("Elevator").transform.position.y,
            Show(GameObject.Find("Plat").transform.position), string.Join(",", pressed.Select(o => o.name)),
            savePoint.name, savePoint.GetComponent<SpriteRenderer>().sprite?.name, player.canvas.enabled);
    }

    /// <summary>
    /// Shows x and y only, with the invariant culture so halves print as 0.5, e.g. (20.5,0.5).
    /// </summary>
    static string Show(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0},{1})", v.x, v.y);
    static string Show(Vector2 v) => string.Format(CultureInfo.InvariantCulture, "({0},{1})", v.x, v.y);
}
