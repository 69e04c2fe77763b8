// Each test builds a fresh scene through the example and plays input lines through it, as the program does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state (Engine.objects, Example.Play and the scripts' static flags), which is
/// why test parallelization is disabled for the assembly.
/// </summary>
public class JobTests {
	static MechanicPlay Play => Example.Play;
	static Animation Clips(GameObject o) => o.GetComponent<Animation>();

	/// <summary>
	/// Build does not touch the static flags, so each test resets them first; one test skips this
	/// on purpose to check that the first frame clears istyreinhand.
	/// </summary>
	static void Start(params int[] itemIDs) {
		GameSetup.isLevelFinish = false;
		ToolBoxHandler.Toolkiton = false;
		JoyStickHandler.istyreinhand = false;
		Example.Build(itemIDs);
	}

	static void Lines(params string[] lines) {
		foreach (string line in lines) Example.Step(line);
	}

	/// <summary>
	/// First throws when no object has the name, and unlike Example.Find it also returns hidden
	/// objects and those with disabled colliders.
	/// </summary>
	static GameObject Obj(string name) => Engine.objects.First(o => o.name == name);

	/// <summary>What the scripts print while the action runs.</summary>
	static string Logged(Action run) {
		var original = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { run(); }
		finally { Console.SetOut(original); }
		return output.ToString();
	}

	/// <summary>
	/// Materials returns a copy of the array, so reading a slot never alters the car.
	/// </summary>
	static string Body(int slot) => Play.Car.GetComponent<Renderer>().materials[slot].name;

	[Fact]
	public void EquipItemsEquipsTheListedItemsAtStartUp() {
		Start(1, 2);
		var equipped = Obj("Equipment").GetComponent<InvEquipment>().equipped;
		// Values come back in insertion order, so the Wrench in the Hand slot precedes the
		// Overalls in the Body slot.
		Assert.Equal(new[] { "Wrench", "Overalls" }, equipped.Values.Select(i => i.baseItem.name));
		Assert.InRange(equipped[InvBaseItem.Slot.Body].itemLevel, 2, 8);
		// EquipItems is expected to remove itself once its items are equipped.
		Assert.Null(Obj("Equipment").GetComponent<EquipItems>());
	}

	[Fact]
	public void EquipItemsWarnsOfUnknownIDsAndAddsMissingEquipment() {
		var bare = default(GameObject);
		string log = Logged(() => {
			Start(9, 3);
			// A second object with EquipItems but no InvEquipment; one "wait 0.1" runs a single
			// frame, enough for its Start to add the equipment and equip the Wrench.
			bare = new GameObject("Bare");
			bare.AddComponent<EquipItems>().itemIDs = new[] { 1 };
			Lines("wait 0.1");
		});
		// ID 9 is in no database, so a warning is expected while ID 3 still equips the Cap.
		Assert.Contains("Warning: Can't resolve the item ID of 9", log);
		Assert.Equal("Cap", Obj("Equipment").GetComponent<InvEquipment>().equipped.Values.Single().baseItem.name);
		Assert.Equal("Wrench", bare.GetComponent<InvEquipment>().equipped.Values.Single().baseItem.name);
	}

	[Fact]
	public void ClickOnEquipRandomItemEquipsAnItemOfTheFirstDatabase() {
		Start();
		Lines("click RandomItemButton");
		Assert.Single(Obj("Equipment").GetComponent<InvEquipment>().equipped);
	}

	[Fact]
	public void EquipRandomItemWithoutTargetOrItemsEquipsNothing() {
		Start();
		var button = Obj("RandomItemButton").GetComponent<EquipRandomItem>();
		string log = Logged(() => {
			// First a click with no target equipment, then one with an empty first database;
			// neither may equip anything or raise an exception.
			button.equipment = null;
			Lines("click RandomItemButton");
			button.equipment = Obj("Equipment").GetComponent<InvEquipment>();
			InvDatabase.list[0].items.Clear();
			Lines("click RandomItemButton");
		});
		Assert.Empty(button.equipment.equipped);
		// The engine logs a failing script call as its exception type name, so any thrown
		// exception would put "Exception" in the log.
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void JoyStickHandlerSetsTheSpeedAndResetsTheTyreFlag() {
		// The flag is set before Build, so only the first frame's Start can have cleared it.
		JoyStickHandler.istyreinhand = true;
		Example.Build();
		Assert.Equal(new Vector2(50, 30), Example.Joystick.speed);
		Assert.False(JoyStickHandler.istyreinhand);
	}

	[Fact]
	public void MovingTheJoystickWalksAndReleasingIdles() {
		Start();
		Lines("move 0.3 0.2");
		Assert.Equal("Walk", Clips(Play.gameObject).playing);
		Lines("release");
		Assert.Equal("Idle", Clips(Play.gameObject).playing);
	}

	[Fact]
	public void JoystickRules() {
		Start();
		// With a tyre in hand, pulling down plays TyreCarry and releasing plays TyreIdleStanding;
		// a purely sideways push and a joystick with another name leave the idle clip playing.
		JoyStickHandler.istyreinhand = true;
		Lines("move 0 -1");
		Assert.Equal("TyreCarry", Clips(Play.gameObject).playing);
		Lines("release");
		Assert.Equal("TyreIdleStanding", Clips(Play.gameObject).playing);
		Lines("move 1 0");
		Assert.Equal("TyreIdleStanding", Clips(Play.gameObject).playing);
		// Hold fires the shared static event, so MechanicPlay sees this joystick's name and has to
		// ignore it.
		new GameObject("Other_Joystick").AddComponent<EasyJoystick>().Hold(new Vector2(0, 1));
		Assert.Equal("TyreIdleStanding", Clips(Play.gameObject).playing);
	}

	[Fact]
	public void TheInHandTyreIsShownWhileTheFlagIsSet() {
		Start();
		JoyStickHandler.istyreinhand = true;
		// One frame each: the flag is expected to drive inhandtyre's visibility on the next
		// update.
		Lines("wait 0.1");
		Assert.True(Obj("inhandtyre").activeSelf);
		JoyStickHandler.istyreinhand = false;
		Lines("wait 0.1");
		Assert.False(Obj("inhandtyre").activeSelf);
	}

	[Fact]
	public void MechanicPlayResizesTheControllerAndTakesTheCameraSound() {
		Start();
		var controller = Play.GetComponent<CharacterController>();
		Assert.Equal((5.45f, 24.67f), (controller.radius, controller.height));
		// audioSource is private, so it is read through reflection to check that it is the
		// camera's own AudioSource.
		var taken = typeof(MechanicPlay).GetField("audioSource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Same(Obj("Main Camera").GetComponent<AudioSource>(), taken.GetValue(Play));
	}

	[Fact]
	public void AHitByTheTyreKnocksTheMechanicDownForFiveSeconds() {
		Start();
		Lines("hit tyre");
		Assert.False(Clips(Play.gameObject).enabled);
		Assert.False(Obj("Bone").GetComponent<Rigidbody>().isKinematic);
		Assert.False(Example.Joystick.visible);
		// 4.9 seconds is 49 frames and the mechanic is still down; the 50th frame restores
		// animation, kinematic bones and the joystick.
		Lines("wait 4.9");
		Assert.False(Example.Joystick.visible);
		Lines("wait 0.1");
		Assert.True(Clips(Play.gameObject).enabled && Example.Joystick.visible);
		Assert.True(Obj("Bone").GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void ACollisionOrTheHitColliderKnocksDownOnceAndIsPutAway() {
		Start();
		// A collision with the tyre knocks down but keeps the joystick visible and hides the tyre;
		// the HitCollider then knocks down again and is hidden itself.
		Lines("collide tyre");
		Assert.False(Clips(Play.gameObject).enabled);
		Assert.True(Example.Joystick.visible);
		Assert.False(Obj("tyre").activeSelf);
		Lines("wait 5", "enter HitCollider");
		Assert.False(Clips(Play.gameObject).enabled);
		Assert.False(Obj("HitCollider").activeSelf);
		Lines("wait 5");
		Assert.True(Clips(Play.gameObject).enabled);
	}

	[Fact]
	public void TheToolSpotShowsTheToolBoxButtonThatOpensTheToolbox() {
		Start();
		// The tool spot appears only after the bonnet and engine check, so the whole sequence is
		// replayed before entering it.
		Lines("enter BonnetParking", "click BonnetButton", "wait 8.3", "click EngineCheckButton", "wait 10", "enter ToolParking");
		Assert.True(Play.ToolBoxButton.activeSelf);
		Assert.False(Obj("ToolParking").transform.GetChild(0).gameObject.activeSelf);
		Lines("click ToolBoxButton");
		Assert.True(ToolBoxHandler.Toolkiton);
		Lines("exit ToolParking");
		// Leaving the spot is expected to hide the button, close the toolbox and show the marker
		// again.
		Assert.False(Play.ToolBoxButton.activeSelf || ToolBoxHandler.Toolkiton);
		Assert.True(Obj("ToolParking").transform.GetChild(0).gameObject.activeSelf);
	}

	[Theory]
	[InlineData("PaintParking", "PaintButton", "Idle", null, null)]
	[InlineData("HeadParking", "HeadButton", "Idle", "AdvanceCharacter", null)]
	[InlineData("OilChangeParking", "OilButton", "Idle", "AdvanceCharacter", null)]
	[InlineData("BonnetParking", "BonnetButton", "Idle", "AdvanceCharacter", null)]
	[InlineData("TyreParking", "TyreButton", "Idle", "AdvanceCharacter", "TyreDropParking")]
	[InlineData("TyreDropParking", "TyreDropButton", "TyreIdleStanding", "TyrePickCharacter", "TyrePickParking")]
	[InlineData("TyrePickParking", "TyrePickButton", "TyreIdleStanding", "TyrePickCharacter", "TyreFinalDropParking")]
	[InlineData("TyreFinalDropParking", "TyreFinalDropButton", "TyreIdleStanding", "TyrePickCharacter", null)]
	public void ARepairSpotTakesTheMechanicAndShowsItsButton(string spotName, string button, string clip, string helper, string next) {
		// The joystick is held before entering, so the test also checks that entering disables it
		// while the finger is still down.
		Start();
		Lines("move 0 1");
		var spot = Obj(spotName);
		// Several spots start hidden, and Find only matches shown objects, so the spot is shown
		// before it is entered.
		spot.SetActive(true);
		Lines("enter " + spotName);
		var stand = spot.transform.GetChild(1).position;
		Assert.False(spot.GetComponent<MeshRenderer>().enabled || spot.GetComponent<BoxCollider>().enabled);
		Assert.False(spot.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(Example.Joystick.enabled);
		Assert.Equal(stand, Play.transform.position);
		Assert.Equal(clip, Clips(Play.gameObject).playing);
		Assert.True(Obj(button).activeSelf);
		// A helper, when one is listed, must stand at the same point as the mechanic, and the next
		// spot of the chain must be shown.
		if (helper != null) Assert.Equal(stand, Obj(helper).transform.position);
		if (next != null) Assert.True(Obj(next).activeSelf);
	}

	[Fact]
	public void FourPaintPassesCleanTheCarAndFinishTheLevel() {
		Start();
		// Two presses per paint spot, 15 seconds each: after the first spot the body is HalfCrash
		// and the second spot is shown; after the second spot it is CompleteClean and the level
		// ends.
		Lines("enter PaintParking", "click PaintButton", "wait 15", "click PaintButton", "wait 15");
		Assert.Equal("HalfCrash", Body(2));
		Assert.True(Example.Joystick.enabled && Play.PaintParkings.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(GameSetup.isLevelFinish);
		Lines("enter PaintParking", "click PaintButton", "wait 15", "click PaintButton", "wait 15");
		Assert.Equal("CompleteClean", Body(2));
		Assert.True(GameSetup.isLevelFinish && Example.Joystick.enabled);
	}

	[Fact]
	public void TheLimoKeepsItsBodyInSlotZero() {
		Start();
		// For a car named limo1 the body material is expected in slot 0 while the other slots keep
		// their materials.
		Play.Car.name = "limo1";
		Lines("enter PaintParking", "click PaintButton", "wait 15", "click PaintButton", "wait 15");
		Assert.Equal(new[] { "HalfCrash", "Glass", "Dirty" }, Play.Car.GetComponent<Renderer>().materials.Select(m => m.name));
	}

	[Fact]
	public void FourHeadlightPressesRepairTheLightAndFinishTheLevel() {
		Start();
		var advance = Clips(Obj("AdvanceCharacter"));
		Lines("enter HeadParking", "click HeadButton");
		Assert.Equal("LRStart", advance.playing);
		Lines("wait 5", "click HeadButton");
		Assert.Equal("LRepairloop", advance.playing);
		// Each later press follows an 8.5-second wait; the fourth press plays LRRepair, and 3.5
		// seconds later the spotlight and paint sound are on.
		Lines("wait 8.5", "click HeadButton", "wait 8.5", "click HeadButton");
		Assert.Equal("LRRepair", advance.playing);
		Lines("wait 3.5");
		Assert.True(Play.Spotlight.activeSelf && Obj("paintsound").GetComponent<AudioSource>().enabled);
		// The level is expected to end on the 155th frame after the fourth press, not on the
		// 154th.
		Lines("wait 11.9");
		Assert.False(GameSetup.isLevelFinish);
		Lines("wait 0.1");
		Assert.True(GameSetup.isLevelFinish);
	}

	[Fact]
	public void TheBonnetAndEngineCheckBringBackTheJoystickAndToolSpot() {
		Start();
		Lines("enter BonnetParking", "click BonnetButton");
		Assert.True(Play.Fire.activeSelf);
		// The bonnet tween turns on within 3.3 seconds of the press; the engine check then takes
		// 10 seconds before the fire and helper are hidden.
		Lines("wait 3.3");
		Assert.True(Play.CarBonnet.GetComponent<TweenRotation>().enabled);
		Lines("wait 5", "click EngineCheckButton");
		Assert.Equal("EngineCheck", Clips(Play.AdvanceCharacter).playing);
		Lines("wait 10");
		Assert.False(Play.Fire.activeSelf || Play.AdvanceCharacter.activeSelf);
		Assert.True(Example.Joystick.enabled && Play.toolparking.activeSelf);
	}

	[Fact]
	public void TheOilChangeOpensTheBonnetAndFinishesTheLevel() {
		Start();
		Lines("enter OilChangeParking", "click OilButton");
		Assert.Equal("OilPour", Clips(Play.AdvanceCharacter).playing);
		// The bonnet animation must still be disabled after 34 frames and enabled after 35; the
		// level ends within a further 4.5 seconds.
		Lines("wait 3.4");
		Assert.False(Clips(Play.CarBonnet).enabled);
		Lines("wait 0.1");
		Assert.True(Clips(Play.CarBonnet).enabled);
		Lines("wait 4.5");
		Assert.True(GameSetup.isLevelFinish);
	}

	[Fact]
	public void TheTyreChangeSwapsTheTyresAndFinishesTheLevel() {
		Start();
		Lines("enter TyreParking");
		// Five press-and-wait cycles followed by a sixth press bring the punctured tyre to the
		// floor; each later tyre spot is then entered, pressed and waited out in turn.
		for (int press = 0; press < 5; press++) Lines("click TyreButton", "wait 5");
		Lines("click TyreButton");
		Assert.True(Play.puncturetyreonfloor.activeSelf && !Play.puncturetyreincar.activeSelf);
		Lines("wait 7.5");
		Assert.True(Play.puncturetyreinhand.activeSelf && JoyStickHandler.istyreinhand);
		Lines("enter TyreDropParking", "click TyreDropButton", "wait 9.5");
		Assert.True(Play.puncturetyreonfloornearStop.activeSelf && !JoyStickHandler.istyreinhand);
		Lines("enter TyrePickParking", "click TyrePickButton", "wait 7.5");
		Assert.True(Play.CompleteTyreinhand.activeSelf && JoyStickHandler.istyreinhand);
		Lines("enter TyreFinalDropParking", "click TyreFinalDropButton", "wait 8.5");
		Assert.True(Play.Completetyrenearcar.activeSelf && GameSetup.isLevelFinish);
	}
}
