// The host's part, which Unity plays in the game: builds the scene that the scripts in src/ expect, runs its
// frames and feeds it input, one event a line. After the first frame, each frame of a wait and each other
// line, it prints what changed in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the scene's handles and the snapshot used for change reports; Play and Joystick are static
/// so that tests can reach the last built scene.
/// </summary>
public static class Example {
	public static MechanicPlay Play;
	public static EasyJoystick Joystick;
	/// <summary>
	/// Snapshot from the previous State() call; Report compares against it and then replaces it, so
	/// each report lists only what changed since the one before.
	/// </summary>
	static Dictionary<string, string> last;

	public static void Main(string[] args) {
		// Vector2, Vector3 and engine time are formatted through interpolation, which follows the
		// current culture, so this keeps decimals printed with a dot whatever the machine's
		// locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		var ids = new List<int>();
		// Any argument that fails to parse as an int is reported and skipped; the rest become
		// start-up item IDs in their given order.
		foreach (string arg in args)
			if (int.TryParse(arg, out int id)) ids.Add(id);
			else Console.WriteLine("not an item ID: " + arg);
		Build(ids.ToArray());
		// Input is read until end of stream; each line, blank ones included, goes through Step.
		for (string line; (line = Console.ReadLine()) != null;) Step(line);
	}

	/// <summary>Clears the scene, builds a new one, equipping these item IDs at start-up, and runs its first frame.</summary>
	public static void Build(params int[] itemIDs) {
		// Destroys every root object, and so their children, and drops pending coroutines and
		// invokes; static fields such as JoyStickHandler.istyreinhand keep their values.
		Engine.Clear();
		var mechanic = Make("Mechanic");
		mechanic.AddComponent<CharacterController>();
		Animate(mechanic, "Idle", 10);
		// The bone starts kinematic, matching RagdollEffect(false); RagdollEffectHandling finds it
		// through GetComponentsInChildren on the mechanic's transform.
		Make("Bone", mechanic).AddComponent<Rigidbody>().isKinematic = true;
		Make("Model", mechanic);
		mechanic.AddComponent<RagdollEffectHandling>();
		// p is also kept in Play, so the later Step messages and tests address this MechanicPlay.
		var p = Play = mechanic.AddComponent<MechanicPlay>();

		var panel = Make("Joysticks");
		p.JoyStick = Make("Move_Turn_Joystick", panel);
		Joystick = p.JoyStick.AddComponent<EasyJoystick>();
		var handler = Make("JoyStickHandler", panel).AddComponent<JoyStickHandler>();
		// The handler is set up as if the tyre level were running, with the mechanic and its two
		// hidden in-hand tyres wired in.
		handler.tyrelevel = true;
		handler.Mechanic = mechanic.transform;
		handler.inhandtyre = Make("inhandtyre", mechanic, false).transform;
		handler.inhandtyrecomplete = Make("inhandtyrecomplete", mechanic, false).transform;

		// The tool spot starts hidden; a test expects it shown again after the bonnet and engine
		// check.
		p.toolparking = Spot("ToolParking", null, false);
		p.PaintParkings = Make("PaintParkings");
		Spot("PaintParking", p.PaintParkings);
		// The second paint spot starts hidden; a test expects child 1 of PaintParkings, this spot,
		// to be shown after the first two paint passes.
		Spot("PaintParking", p.PaintParkings, false);
		p.HeadParkings = Make("HeadParkings");
		Spot("HeadParking", p.HeadParkings);
		Spot("OilChangeParking");
		Spot("BonnetParking");
		var tyreParkings = Make("TyreParkings");
		Spot("TyreParking", tyreParkings);
		// The later tyre spots start hidden; a test expects each to be shown in turn as the
		// previous tyre step is done.
		foreach (string name in new[] { "TyreDropParking", "TyrePickParking", "TyreFinalDropParking" }) Spot(name, tyreParkings, false);

		p.Car = Make("Car");
		// Three material slots; tests read slot 2 for the painted body, or slot 0 when the car is
		// named limo1.
		p.Car.AddComponent<Renderer>().materials = new[] { new Material("Tyres"), new Material("Glass"), new Material("Dirty") };
		p.HalfCrash = new Material("HalfCrash");
		p.CompleteClean = new Material("CompleteClean");
		p.CarBonnet = Make("CarBonnet");
		p.CarBonnet.AddComponent<TweenRotation>().enabled = false;
		// The bonnet's crash animation starts disabled; a test expects it enabled 3.5 seconds into
		// the oil change.
		Animate(p.CarBonnet, "BonnetCrash", 2).enabled = false;
		// Every other object MechanicPlay holds is named after its field; the buttons and what the scripts show later start hidden.
		foreach (var field in typeof(MechanicPlay).GetFields())
			if (field.FieldType == typeof(GameObject) && field.GetValue(p) == null)
				field.SetValue(p, Make(field.Name, null, field.Name == "puncturetyreincar" || field.Name == "CompleteTyreNearStop"));
		// ToolBoxButton exists only after the reflection loop has filled the null fields, so this
		// line and the two Animate calls must come after it.
		p.ToolBoxButton.AddComponent<ToolBoxHandler>();
		Animate(p.AdvanceCharacter, "Standing", 5);
		Animate(p.TyrePickCharacter, "Tyrelifting", 5);

		// FindGameObjectWithTag skips objects that are not active in the hierarchy, so these
		// tagged objects are created shown; a test expects MechanicPlay to take the camera's
		// AudioSource.
		Make("Main Camera", null, true, "MainCamera").AddComponent<AudioSource>();
		// The paint sound starts disabled; a test expects it enabled after the headlight repair.
		Make("paintsound", null, true, "paintsound").AddComponent<AudioSource>().enabled = false;
		Make("instruments", null, true, "instruments");
		Make("tyre");
		// The BoxCollider is what "enter HitCollider" passes on, and it must stay enabled for Find
		// to return the object.
		Make("HitCollider").AddComponent<BoxCollider>();

		var database = Make("Database").AddComponent<InvDatabase>();
		// Item IDs 1, 2 and 3 fill the Hand, Body and Head slots; level ranges bound the itemLevel
		// a test checks for Overalls (2 to 8).
		database.items.Add(new InvBaseItem { id = 1, name = "Wrench", slot = InvBaseItem.Slot.Hand, minItemLevel = 1, maxItemLevel = 5 });
		database.items.Add(new InvBaseItem { id = 2, name = "Overalls", slot = InvBaseItem.Slot.Body, minItemLevel = 2, maxItemLevel = 8 });
		database.items.Add(new InvBaseItem { id = 3, name = "Cap", slot = InvBaseItem.Slot.Head, minItemLevel = 1, maxItemLevel = 3 });
		var equipment = Make("Equipment");
		var inventory = equipment.AddComponent<InvEquipment>();
		// EquipItems takes the IDs given to Build; a test expects it to equip them in the first
		// frame and then remove itself.
		equipment.AddComponent<EquipItems>().itemIDs = itemIDs;
		Make("RandomItemButton").AddComponent<EquipRandomItem>().equipment = inventory;

		// The snapshot is taken before the first frame, so what construction itself sets is not
		// printed, only what the first frame's Start and Update calls change.
		last = State();
		Engine.Frame();
		Report();
	}

	/// <summary>Follows one input line, or says that it can't.</summary>
	public static void Step(string line) {
		// Splitting on spaces with empty entries removed tolerates repeated spaces; a blank line
		// gives no words, so FirstOrDefault is null and nothing happens.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A target is looked up only for two-word lines; Find may give null, and the "when target"
		// guards then use Object's bool conversion, so unknown or hidden names fall to the default
		// case.
		GameObject target = words.Length == 2 ? Find(words[1]) : null;
		float x = 0, y = 0;
		switch (words.FirstOrDefault()) {
			case null:
				return;
			case "wait" when words.Length == 2 && Number(words[1], out x):
				// Seconds are rounded to whole frames: "wait 4.9" runs 49 frames, "wait 0.04" runs
				// none; each frame gets its own report, and the wait returns without the shared
				// Report at the end.
				for (int n = (int)Math.Round(x / Engine.step); n > 0; n--) {
					Engine.Frame();
					Report();
				}
				return;
			// Both axis values must parse; "move 0 1" holds the joystick straight up until
			// "release".
			case "move" when words.Length == 3 && Number(words[1], out x) && Number(words[2], out y):
				Joystick.Hold(new Vector2(x, y));
				break;
			case "release" when words.Length == 1:
				Joystick.Release();
				break;
			case "enter" when target:
				// SendMessage reaches every script on the mechanic; the collider passed is null
				// when the target object has none.
				Play.gameObject.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
				break;
			case "exit" when target:
				Play.gameObject.SendMessage("OnTriggerExit", target.GetComponent<Collider>());
				break;
			case "hit" when target:
				Play.gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = target });
				break;
			case "collide" when target:
				Play.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = target });
				break;
			case "click" when target:
				// The scene's button wiring: the button gets OnClick, and its tap reaches MechanicPlay's NAME+"Pressed".
				target.SendMessage("OnClick");
				Play.gameObject.SendMessage(words[1] + "Pressed");
				break;
			default:
				// Unknown verbs and lines with the wrong word count or a missing target are
				// reported and change nothing, so no Report follows.
				Console.WriteLine("can't follow: " + line);
				return;
		}
		Report();
	}

	/// <summary>The first shown object of that name whose collider, if it has one, is on.</summary>
	static GameObject Find(string name) =>
		Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<Collider>()?.enabled != false);

	/// <summary>
	/// NumberStyles.Float accepts a sign, decimal point and exponent, but not thousands separators.
	/// </summary>
	static bool Number(string text, out float value) =>
		float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	static GameObject Make(string name, GameObject parent = null, bool shown = true, string tag = "Untagged") {
		var o = new GameObject(name) { tag = tag };
		// The parent is set before SetActive, so activity is judged within the hierarchy it
		// belongs to.
		o.transform.parent = parent?.transform;
		o.SetActive(shown);
		return o;
	}

	/// <summary>A parking spot: child 0 its marker, child 1 the point where the mechanic stands.</summary>
	static GameObject Spot(string name, GameObject parent = null, bool shown = true) {
		var spot = Make(name, parent, shown);
		// Tests expect both the renderer and the collider turned off once the mechanic enters; a
		// disabled collider also makes Find skip the spot.
		spot.AddComponent<MeshRenderer>();
		spot.AddComponent<BoxCollider>();
		Make("Marker", spot);
		// The stand's x is the object count just after the Stand was added, so every stand has a
		// distinct position that tests can match against the mechanic's.
		Make("Stand", spot).transform.position = new Vector3(Engine.objects.Count, 0, 0);
		return spot;
	}

	/// <summary>
	/// The clip is stored under its own name and cross-faded at once, so Animation.playing starts
	/// as clipName and its state length is the given length.
	/// </summary>
	static Animation Animate(GameObject o, string clipName, float length) {
		var animation = o.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = clipName, length = length };
		animation.AddClip(animation.clip, clipName);
		animation.CrossFade(clipName);
		return animation;
	}

	/// <summary>
	/// Keys are an object's path for its activity and path.ComponentType for each component; a
	/// repeated path gets an apostrophe per earlier twin, e.g. the second
	/// PaintParkings/PaintParking becomes PaintParkings/PaintParking', in Engine.objects order.
	/// </summary>
	static Dictionary<string, string> State() {
		var state = new Dictionary<string, string>();
		foreach (var o in Engine.objects) {
			string path = Path(o.transform);
			while (state.ContainsKey(path)) path += "'";
			state[path] = o.activeSelf ? "shown" : "hidden";
			foreach (var c in o.GetComponents<Component>()) state[path + "." + c.GetType().Name] = Describe(c);
		}
		// Three static flags are included so their changes appear in reports as well.
		state["istyreinhand"] = JoyStickHandler.istyreinhand.ToString();
		state["isLevelFinish"] = GameSetup.isLevelFinish.ToString();
		state["Toolkiton"] = ToolBoxHandler.Toolkiton.ToString();
		return state;
	}

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

	static string Describe(Component c) {
		// Components that are not Behaviours have no enabled state and get an empty prefix.
		string on = c is Behaviour b ? (b.enabled ? "enabled" : "disabled") : "";
		// The first matching arm wins: MeshRenderer is reported as a Renderer, CharacterController
		// before the generic arm, and BoxCollider or AudioSource only as enabled or disabled.
		return c switch {
			Transform t => "at " + t.position,
			Animation a => on + ", plays " + a.playing,
			EasyJoystick j => $"{on}, visible {j.visible}, speed {j.speed}",
			Renderer r => $"{on} [{string.Join(", ", r.materials.Select(m => m.name))}]",
			CharacterController cc => $"{on}, radius {cc.radius}, height {cc.height}",
			Rigidbody body => body.isKinematic ? "kinematic" : "physics",
			InvEquipment e => $"{on} [{string.Join(", ", e.equipped.Values.Select(i => $"{i.baseItem.name} ({i.quality}, level {i.itemLevel})"))}]",
			_ => on,
		};
	}

	/// <summary>
	/// New or changed keys print with the engine time to one decimal, then keys that vanished print
	/// as removed, and the new snapshot becomes the baseline.
	/// </summary>
	static void Report() {
		var now = State();
		foreach (var pair in now)
			if (!last.TryGetValue(pair.Key, out string was) || was != pair.Value) Console.WriteLine($"{Engine.time:0.0}s {pair.Key}: {pair.Value}");
		foreach (string key in last.Keys.Except(now.Keys)) Console.WriteLine($"{Engine.time:0.0}s {key}: removed");
		last = now;
	}
}
