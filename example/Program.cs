// The start: plays the host's part for the scripts in src/. It builds the two scenes as the editor's data would,
// steps the frames, sends the messages of the physics engine and makes the calls of the VR hands, and after each
// step prints what the scripts changed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRTK;
using VRTK.GrabAttachMechanics;

public static class Program
{
    public const float Step = 0.02f;

    static Program()
    {
        Engine.AddScene("Bowling", Bowling.Build);
        Engine.AddScene("Workshop", Workshop.Build);
    }

    public static void Main()
    {
        Load("Bowling");
        Show("Bowling loaded", "rig at " + Bowling.Rig.transform.position + ", score " + Bowling.Score.text + ", " + Bowling.Standing());
        Bowling.Throw(0, 1, 2, 4);
        Bowling.Play(1.5f);
        Show("ball and pins 0, 1, 2, 4 in the pit", "score " + Bowling.Score.text + ", pinsetter at " + Bowling.Setter.transform.position.y);
        Bowling.Play(4.5f);
        Show("pinsetter at rest", "height " + Bowling.Setter.transform.position.y + ", " + Bowling.Standing());
        Bowling.Throw(3);
        Bowling.Play(6);
        Show("second throw, new rack", "score " + Bowling.Score.text + ", " + Bowling.Standing());
        Bowling.Ball.transform.position = new Vector3(0, -2, 5);
        Bowling.Play(2);
        Show("ball under the terrain", "ball at " + Bowling.Ball.transform.position + ", pinsetter at " + Bowling.Setter.transform.position.y);
        Engine.Click(20, Screen.height - 40);
        Bowling.Play(3.5f);
        Show("barrier button", "barrier at " + Bowling.Barrier.transform.position.y);
        Bowling.Rig.transform.position = new Vector3(1, 0, -3);
        Bowling.Rig.GetComponent<ResetScene>().Reset();
        Frames(1);
        Show("rig moved, scene reset", "rig at " + Bowling.Rig.transform.position + ", score " + Bowling.Score.text);

        Load("Workshop");
        Place(Workshop.Bolt, Workshop.HoleZone);
        Place(Workshop.Screwdriver, Workshop.ToolZone);
        Show("bolt in its hole, screwdriver in its tool zone", Workshop.BoltState());
        Hand(Workshop.Screwdriver).Grabbed();
        Turn(Workshop.Screwdriver, -1440);
        Show("screwdriver turned in four turns", Workshop.BoltState());
        Hand(Workshop.Bolt).Grabbed();
        Frames(2);
        Show("bolt grabbed half-way", "grabbed " + Hand(Workshop.Bolt).IsGrabbed() + ", " + Workshop.BoltState());
        Turn(Workshop.Screwdriver, 0);
        Show("screwdriver turned back out", Workshop.BoltState());
        TakeOut(Workshop.Bolt, Workshop.HoleZone);
        TakeOut(Workshop.Screwdriver, Workshop.ToolZone);
        Show("bolt taken", "placed " + (Workshop.HoleZone.GetComponent<VRTK_SnapDropZone>().GetCurrentSnappedObject() != null) + ", screwdriver in use " + Workshop.Screwdriver.GetComponent<ScrewableObjectTool>().GetInUse());
        Place(Workshop.Bolt, Workshop.HoleZone);
        Place(Workshop.Wrench, Workshop.ToolZone);
        Hand(Workshop.Wrench).Grabbed();
        Turn(Workshop.Wrench, 1440);
        Show("wrench turned in four turns", Workshop.BoltState());
        Turn(Workshop.Wrench, 1000);
        Show("wrench turned back", Workshop.BoltState());
        Hand(Workshop.Gun).Grabbed();
        Hand(Workshop.Gun).StartUsing();
        Show("flare gun used", GameObject.FindGameObjectsWithTag("Flare").Length + " flare launched");
        Hand(Workshop.Part).Grabbed();
        Frames(1);
        Show("part grabbed", "zones highlighted " + Workshop.Highlighted());
        Hand(Workshop.Part).Ungrabbed();
        Frames(1);
        Show("part released", "zones highlighted " + Workshop.Highlighted());
        Hand(Workshop.Cube).Grabbed();
        Workshop.Cube.transform.position = new Vector3(9, 3, 9);
        Touch(Workshop.LimitZone, "OnTriggerEnter", Workshop.Cube);
        Frames(1);
        Show("cube hovering beyond the limit box", "cube held at " + Workshop.Cube.transform.position);
        TakeOut(Workshop.Cube, Workshop.LimitZone);
        Touch(Workshop.ToggleZones[1].gameObject, "OnTriggerEnter", Workshop.Cube);
        Frames(1);
        Show("cube hovering over the second of three zones", "zones active " + Workshop.ZonesActive());
        Touch(Workshop.ToggleZones[1].gameObject, "OnTriggerExit", Workshop.Cube);
        Frames(1);
        Show("cube gone", "zones active " + Workshop.ZonesActive());
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(Step);
        }
    }

    public static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = position;
        obj.transform.SetParent(parent);
        return obj;
    }

    /// <summary>
    /// What the physics engine sends when other's collider enters or leaves target's trigger.
    /// </summary>
    public static void Touch(GameObject target, string message, GameObject other)
    {
        target.SendMessage(message, other.GetComponent<Collider>());
    }

    public static VRTK_InteractableObject Hand(GameObject obj)
    {
        return obj.GetComponent<VRTK_InteractableObject>();
    }

    /// <summary>
    /// The hand brings the object over the zone and lets it go.
    /// </summary>
    public static void Place(GameObject obj, GameObject zone)
    {
        Hand(obj).Grabbed();
        Touch(zone, "OnTriggerEnter", obj);
        Hand(obj).Ungrabbed();
        Frames(2);
    }

    /// <summary>
    /// The hand grabs the object and carries it out of the zone.
    /// </summary>
    public static void TakeOut(GameObject obj, GameObject zone)
    {
        Hand(obj).Grabbed();
        Frames(2);
        Touch(zone, "OnTriggerExit", obj);
    }

    /// <summary>
    /// The hand turns a grabbed tool to the angle, where its grab attach mechanic turns it.
    /// </summary>
    public static void Turn(GameObject tool, float angle)
    {
        Frames(1);
        (Hand(tool).grabAttachMechanicScript as VRTK_RotateTransformGrabAttach)?.SetRotation(angle);
        Frames(1);
    }

    static void Show(string step, string changed)
    {
        Console.WriteLine(step + ": " + changed);
    }
}

public static class Bowling
{
    public static GameObject Fosse, Ball, Setter, Barrier, Rig;
    public static GameObject[] Pins = new GameObject[10];
    public static Text Score;
    private static readonly HashSet<GameObject> touching = new HashSet<GameObject>();

    public static void Build()
    {
        Fosse = Program.Make("Fosse", new Vector3(0, 0, 20));
        Fosse.AddComponent<Collider>();
        Ball = Program.Make("Boule", new Vector3(0, 0.8f, 0));
        Ball.AddComponent<Rigidbody>();
        Ball.AddComponent<Collider>();
        BowlingBoule boule = Ball.AddComponent<BowlingBoule>();
        boule.Fosse = Fosse;
        boule.TerrainBase = Program.Make("TerrainBase", new Vector3(0, -1, 0)).transform;
        boule.SpawnPoint = Program.Make("SpawnPoint", Ball.transform.position).transform;
        boule.forceAtSpawnPoint = new Vector3(0, 0, 400);

        // Ten pins in a triangle, standing below the pinsetter's lowest point, with a sphere above each.
        GameObject quilles = Program.Make("Quilles", Vector3.zero);
        for (int i = 0, row = 0; row < 4; row++)
        {
            for (int k = 0; k <= row; k++, i++)
            {
                Pins[i] = Program.Make("Quille" + i, new Vector3((k - row / 2f) * 0.3f, 0.7f, 18 + row * 0.3f), quilles.transform);
                Pins[i].AddComponent<Rigidbody>();
                Pins[i].AddComponent<Collider>();
                BowlingQuille quille = Pins[i].AddComponent<BowlingQuille>();
                quille.Fosse = Fosse;
                quille.Sphere = Program.Make("Sphere" + i, Pins[i].transform.position + Vector3.up * 2);
            }
        }
        Setter = Program.Make("Cleaner", new Vector3(0, 1.4f, 18.5f));
        BowlingCleaner cleaner = Setter.AddComponent<BowlingCleaner>();
        cleaner.cleaner = Program.Make("Balai", new Vector3(0, 1.2f, 17.6f));
        cleaner.parentsQuilles = quilles;

        Score = Program.Make("Score", new Vector3(0, 2.5f, 21)).AddComponent<Text>();
        Score.gameObject.AddComponent<ManagePoints>();
        Rig = Program.Make("CameraRig", new Vector3(0, 0, -2));
        ResetScene reset = Rig.AddComponent<ResetScene>();
        reset.keepPosition = true;
        reset.CameraRig = Rig;
        // The barrier's Z axis points up, the axis along which CameraGUIBowling moves it.
        Barrier = Program.Make("Barriere", new Vector3(0, 0, 10));
        Barrier.transform.rotation = Quaternion.Euler(-90, 0, 0);
        CameraGUIBowling gui = Program.Make("Camera", new Vector3(0, 1.7f, -2), Rig.transform).AddComponent<CameraGUIBowling>();
        gui.barriere = Barrier;
        gui.maxAltitude = 0.2f;
    }

    /// <summary>
    /// The ball, then the given pins, reach the pit.
    /// </summary>
    public static void Throw(params int[] pins)
    {
        Program.Touch(Ball, "OnTriggerEnter", Fosse);
        foreach (int i in pins)
        {
            Program.Touch(Pins[i], "OnTriggerEnter", Fosse);
        }
    }

    /// <summary>
    /// Steps frames for the given time; the pinsetter's trigger, reaching 0.2 under it, touches the standing
    /// pins that it comes down to, as the physics engine would report.
    /// </summary>
    public static void Play(float seconds)
    {
        for (float time = 0; time < seconds; time += Program.Step)
        {
            Program.Frames(1);
            foreach (GameObject pin in Pins)
            {
                bool near = pin.activeSelf && Setter.transform.position.y - pin.transform.position.y < 0.2f;
                if (near && touching.Add(pin))
                {
                    Program.Touch(Setter, "OnTriggerEnter", pin);
                }
                else if (!near)
                {
                    touching.Remove(pin);
                }
            }
        }
    }

    public static string Standing()
    {
        GameObject[] standing = Pins.Where(pin => pin.activeSelf).ToArray();
        return standing.Length + " pins standing: " + string.Join(" ", standing.Select(pin => pin.name + pin.transform.position));
    }
}

public static class Workshop
{
    public static GameObject HoleZone, Bolt, ToolZone, Screwdriver, Wrench, Gun, Part, Cube, LimitZone;
    public static List<VRTK_SnapDropZone> PartZones, ToggleZones;

    public static void Build()
    {
        // The hole's zone points its Z axis up, the bolt's axis; the bolt's tool zone points its Z axis down.
        GameObject hole = Program.Make("Trou", new Vector3(0, 1, 0));
        HoleZone = Zone("ZoneTrou", hole.transform.position, hole.transform);
        HoleZone.transform.rotation = Quaternion.Euler(-90, 0, 0);
        hole.AddComponent<ScrewableObjectPlace>();
        Bolt = Grabbable("Boulon", new Vector3(1, 1, 0));
        Bolt.transform.rotation = Quaternion.Euler(-90, 0, 0);
        ToolZone = Zone("ZoneOutil", new Vector3(1, 1.05f, 0), Bolt.transform);
        ToolZone.transform.rotation = Quaternion.Euler(90, 0, 0);
        Bolt.AddComponent<ScrewableObject>();
        Screwdriver = Tool<ScrewableScrewdriver>("Tournevis", new Vector3(2, 1, 0));
        Wrench = Tool<ScrewableWrench>("Cle", new Vector3(3, 1, 0));

        Gun = Grabbable("PistoletFusee", new Vector3(4, 1, 0));
        Gun.AddComponent<FlareGunShoot>().Flaregun = Gun.AddComponent<flaregun>();

        Part = Grabbable("Piece", new Vector3(5, 1, 0));
        Part.tag = "piece";
        PartZones = new List<VRTK_SnapDropZone>();
        for (int i = 0; i < 2; i++)
        {
            GameObject zone = Zone("ZonePiece" + i, new Vector3(5 + i, 1, 2), null);
            zone.tag = "zonepiece";
            PartZones.Add(zone.GetComponent<VRTK_SnapDropZone>());
        }
        Part.AddComponent<ShowMyPlace>();

        // Global box: 1 either way in X and Z, Y held at the zone's; local box: 0.5 either way along its own X.
        LimitZone = Zone("ZoneLimite", new Vector3(0, 1, 4), null);
        LimitZone.transform.rotation = Quaternion.Euler(0, 90, 0);
        SnapDropZoneLimitMovementGlobal global = LimitZone.AddComponent<SnapDropZoneLimitMovementGlobal>();
        global.zone = LimitZone.GetComponent<VRTK_SnapDropZone>();
        global.TranslationY = false;
        global.MinX = global.MinZ = -1;
        global.MaxX = global.MaxZ = 1;
        SnapDropZoneLimitMovementLocal local = LimitZone.AddComponent<SnapDropZoneLimitMovementLocal>();
        local.zone = global.zone;
        local.MinX = -0.5f;
        local.MaxX = 0.5f;

        SnapDropZoneToggleMultiple toggle = Program.Make("Zones", new Vector3(0, 1, 8)).AddComponent<SnapDropZoneToggleMultiple>();
        ToggleZones = toggle.toggleZones = new List<VRTK_SnapDropZone>();
        for (int i = 0; i < 3; i++)
        {
            ToggleZones.Add(Zone("Zone" + i, new Vector3(i, 1, 8), toggle.transform).GetComponent<VRTK_SnapDropZone>());
        }
        Cube = Grabbable("Cube", new Vector3(0, 1, 10));
    }

    static GameObject Zone(string name, Vector3 position, Transform parent)
    {
        GameObject zone = Program.Make(name, position, parent);
        zone.AddComponent<VRTK_SnapDropZone>();
        return zone;
    }

    static GameObject Grabbable(string name, Vector3 position)
    {
        GameObject obj = Program.Make(name, position);
        obj.AddComponent<Collider>();
        obj.AddComponent<VRTK_InteractableObject>();
        return obj;
    }

    static GameObject Tool<T>(string name, Vector3 position) where T : ScrewableObjectTool, new()
    {
        GameObject tool = Grabbable(name, position);
        Program.Hand(tool).grabAttachMechanicScript = tool.AddComponent<VRTK_ChildOfControllerGrabAttach>();
        tool.AddComponent<VRTK_RotateTransformGrabAttach>();
        tool.AddComponent<T>();
        return tool;
    }

    /// <summary>
    /// How deep the bolt stands below the hole, in mm, and whether it can be grabbed.
    /// </summary>
    public static string BoltState()
    {
        return "bolt depth " + ((1 - Bolt.transform.position.y) * 1000).ToString("F2") + " mm, grabbable " + Program.Hand(Bolt).isGrabbable;
    }

    public static string Highlighted()
    {
        return string.Join(" ", PartZones.Select(zone => zone.highlightAlwaysActive));
    }

    public static string ZonesActive()
    {
        return string.Join(" ", ToggleZones.Select(zone => zone.gameObject.activeSelf));
    }
}
