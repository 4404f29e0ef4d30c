using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one world per process: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through the scenes of example/, as a player and the physics would drive it.
public class GameTests {
	/// <summary>
	/// A static constructor runs once, before the first fact touches the class, so scenes are
	/// registered before any Load.
	/// </summary>
	static GameTests() => Scenes.Register();

	/// <summary>
	/// Passing fresh as false skips Engine.Reset, so saved level, gold or hat set just before the
	/// call are still there when the scene loads. The single Step after LoadScene lets the new
	/// scene's objects start before the fact reads them.
	/// </summary>
	static void Load(string scene, bool fresh = true) {
		if (fresh) Engine.Reset();
		SceneManager.LoadScene(scene);
		Engine.Step();
	}

	static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
	/// <summary>
	/// Reads a private instance field through reflection. Private fields of a base class are not
	/// found this way, and a missing name makes GetField return null, so GetValue throws.
	/// </summary>
	static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	/// <summary>
	/// Assert.Equal on doubles rounds both values to this many decimals before comparing, so with 3
	/// digits 0.8 and 0.80004 pass.
	/// </summary>
	static void Near(float expected, float actual, int digits = 3) => Assert.Equal(expected, actual, digits);
	/// <summary>
	/// Only x and y are compared; z is ignored.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, int digits = 3) { Near(expected.x, actual.x, digits); Near(expected.y, actual.y, digits); }
	/// <summary>
	/// Compares the four components one by one, so q and -q fail even though they are the same
	/// rotation.
	/// </summary>
	static void Near(Quaternion e, Quaternion a) { Near(e.x, a.x); Near(e.y, a.y); Near(e.z, a.z); Near(e.w, a.w); }
	static Color ColorOf(GameObject g) => g.GetComponent<Image>().color;

	[Fact]
	public void LevelSelectShowsLevelsUpToTheSavedOneAndLoadsThem() {
		// Console output is captured so the analytics print and the link-opening print can be
		// checked, then restored before the asserts.
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		Load("MainMenu");
		Player.Click("Rate");
		Console.SetOut(console);
		Assert.Contains("Would send event OpenedPersonBox", output.ToString());
		Assert.Contains("Would open https://", output.ToString());
		// With nothing saved, only the first level button exists.
		Assert.True(GameObject.Find("Level1") && !GameObject.Find("Level2"));

		// The level is saved before a reload without reset, so the menu is rebuilt from it and
		// offers Level2.
		SaveData.SaveLevel(1);
		Load("MainMenu", false);
		Assert.True(Player.Click("Level2"));
		Assert.Equal(2, Find<EndGame>().level);
	}

	[Fact]
	public void JoystickReadsTheRingAndRecentresOnRelease() {
		Load("Level1");
		// Touch returns the joystick it pressed. 80 straight up reads 0.8, and -300 down is capped
		// at -1 with offset 1, so the input never exceeds length one.
		var stick = Player.Touch(0, 80);
		Near(0.8f, stick.inputVector.y);
		Near(0.5f, stick.vectorOffset);
		Near(0.8f, stick.Vertical());
		Player.Touch(10, 0);
		Near(0.6f, stick.inputVector.x);
		Near(0, stick.vectorOffset);
		Player.Touch(0, -300);
		Near(-1, stick.inputVector.y);
		Near(1, stick.vectorOffset);

		// Release zeroes the input and puts the handle, child 0, back on the stick's centre.
		Player.Release();
		Assert.Equal(Vector3.zero, stick.inputVector);
		Assert.Equal(stick.transform.position, stick.transform.GetChild(0).position);
		// With no touch held, Horizontal and Vertical read these axes instead.
		Engine.axes["Horizontal"] = 0.3f;
		Engine.axes["Vertical"] = -0.4f;
		Near(0.3f, stick.Horizontal());
		Near(-0.4f, stick.Vertical());
	}

	[Fact]
	public void HammerTurnsInTheAirThenAboutTheContactAndFlingsOnLeaving() {
		Load("Level1");
		var hammer = Player.Hammer.transform;
		var rb = hammer.GetComponent<Rigidbody2D>();
		var controller = hammer.GetComponent<HammerController>();
		// After 200 frames pushing up, the hammer points at 90 degrees with its pivot still at the
		// origin, its base 2 above and the body 1 below.
		Player.Touch(0, 100);
		Engine.Step(200);
		Near(90, rb.rotation);
		Near(Vector3.zero, hammer.position);
		Near(new Vector3(0, 2), controller.hammerBase.position);
		Near(new Vector3(0, -1), controller.body.position);
		Player.Touch(0, 60);
		Engine.Step(250);
		Near(new Vector3(0, -2), controller.hammerBase.position);

		// Only the contact made after the layer is back to 9 ends up in allColliders; the earlier
		// two leave it empty.
		Player.Contact("OnCollisionEnter2D", new Vector2(0, -3));
		hammer.gameObject.layer = 0;
		Player.Contact("OnCollisionEnter2D", new Vector2(0.5f, 0));
		Assert.Empty(controller.allColliders);
		hammer.gameObject.layer = 9;
		Player.Contact("OnCollisionEnter2D", new Vector2(0, -0.5f));
		Assert.Single(controller.allColliders);

		// Pushing left while in contact turns the hammer about the contact at (0, -0.5), so it
		// stays 0.5 from that point.
		Player.Touch(-100, 0);
		Engine.Step();
		Near(0.5f, (hammer.position - new Vector3(0, -0.5f)).magnitude, 2);
		Engine.Step(4);
		Assert.True(hammer.position.x < -0.1f);
		float pulse = controller.xAxisPulse, speed = rb.velocity.x;
		Assert.True(pulse < -1);
		// On leaving the contact, the stored xAxisPulse is added once to the x velocity.
		Player.Contact("OnCollisionExit2D");
		Near(speed + pulse, rb.velocity.x);

		// Any speed above maxPulse is cut back to exactly maxPulse after one step.
		rb.velocity = new Vector2(100, 0);
		Engine.Step();
		Near(controller.maxPulse, rb.velocity.magnitude);
	}

	[Fact]
	public void CharacterTwistsTowardTheStickHoldsTheGripsAndFollowsItsParent() {
		Load("Level1");
		var hands = Find<HandController>();
		Player.Touch(90, 0);
		Engine.Step();
		// Worked value: 80 × -0.9 × 0.5 = -36 degrees about y.
		Near(Quaternion.Euler(0, 80 * -0.9f * 0.5f, 0), hands.parent.rotation);
		var animator = hands.GetComponent<Animator>();
		// The Animator's IK goals take the grip positions, as the stub Animator stores what
		// SetIKPosition gives it.
		Assert.Equal(hands.leftHand.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
		Assert.Equal(hands.rightHand.position, animator.GetIKPosition(AvatarIKGoal.RightHand));

		Player.Release();
		Player.Hammer.GetComponent<Rigidbody2D>().rotation = 30;
		Engine.Step();
		// With the hammer at 30 degrees, the expected tilt is -90 × cos 30° ≈ -77.94 degrees about
		// x, applied after the 30 degrees about z.
		Near(Quaternion.Euler(0, 0, 30) * Quaternion.Euler(-90 * MathF.Cos(MathF.PI / 6), 0, 0), hands.leftHand.rotation);

		var body = Find<Body>();
		Player.Hammer.transform.position += Vector3.right;
		Engine.Step();
		// The body keeps one unit below its parent after the hammer is moved a unit right, and
		// picks up an x velocity of 0.02.
		Near(body.transform.parent.position - Vector3.up, body.transform.position, 2);
		Near(0.02f, body.rb.velocity.x);
	}

	[Fact]
	public void CameraClosesOnThePlayer() {
		Load("Level1");
		Player.Hammer.transform.position = new Vector3(10, 5);
		Engine.Step();
		// One step moves the camera to (6, 3), part of the way toward the hammer at (10, 5).
		Near(new Vector3(6, 3), Find<CameraControler>().transform.position);
	}

	[Fact]
	public void FinishStoresProgressAndReturnsToTheMenuSevenSecondsLater() {
		Load("Level1");
		Player.Finish();
		Assert.True(Find<EndGame>().end.enabled);
		Assert.Equal(1, SaveData.LoadLevel());
		Assert.Equal(0, SaveOptions.GetGold());
		// 340 steps is still before the return and 20 more is after it, so the delay falls between
		// the two.
		Engine.Step(340);
		Assert.NotNull(Find<EndGame>());
		Engine.Step(20);
		Assert.True(GameObject.Find("Level2"));
	}

	[Fact]
	public void ReplayingAnEarlierLevelGivesGoldAndKeepsTheLaterUnlocked() {
		Engine.Reset();
		SaveData.SaveLevel(2);
		// Reset first, then save level 2 and load without reset, so finishing level 1 is a replay.
		Load("Level1", false);
		Player.Finish();
		Engine.Step(360);
		Assert.Equal(1, SaveOptions.GetGold());
		Assert.Equal(2, SaveData.LoadLevel());
		Assert.True(GameObject.Find("Level3"));
	}

	[Fact]
	public void HatShopSellsForOneGoldAndWearsBoughtHats() {
		Engine.Reset();
		// Buying the Crown for 1 of 2 gold leaves 1 gold and makes it the current hat, as the last
		// fact shows.
		SaveOptions.SetGold(2);
		SaveOptions.BuyHatForCoin("Crown", 1);
		Load("MainMenu", false);
		Player.Click("Shop");
		Engine.Step();
		var grid = Find<HatsGridGenerator>();
		Assert.Equal(2, grid.hatsContent.childCount);
		// Content height grows with the hat count: 10 + 2 × 100 = 210.
		Near(10 + 2 * 100, grid.hatsContent.sizeDelta.y);
		Assert.Equal("1", grid.currenGold.text);
		GameObject cap = Player.HatButton("Cap"), crown = Player.HatButton("Crown");
		Assert.Equal(Scenes.selected, ColorOf(crown));
		Assert.Equal(Scenes.bought, ColorOf(crown.transform.GetChild(0).gameObject));
		Assert.Equal(Scenes.notBought, ColorOf(cap.transform.GetChild(0).gameObject));

		// Clicking an unbought hat opens a question naming it; Yes spends 1 gold, closes the
		// dialog, marks the hat bought and selected, and puts it on.
		Player.Click(cap);
		Assert.Equal("Cap", GameObject.Find("Name").GetComponent<Text>().text);
		Assert.True(Player.Click("YesButton"));
		Assert.False(GameObject.Find("Question(Clone)"));
		Assert.Equal("0", grid.currenGold.text);
		Assert.Equal(Scenes.bought, ColorOf(cap.transform.GetChild(0).gameObject));
		Assert.Equal(Scenes.selected, ColorOf(cap));
		Assert.Equal(Scenes.unSelected, ColorOf(crown));
		Assert.True(GameObject.Find("Cap"));

		// A bought hat is selected and worn at once, and the previous one is taken off.
		Player.Click(crown);
		Assert.Equal("Crown", SaveOptions.GetCurrentHat());
		Assert.Equal(Scenes.unSelected, ColorOf(cap));
		Assert.True(GameObject.Find("Crown") && !GameObject.Find("Cap"));

		Player.Click(Player.HatButton("Tophat"));
		// With 0 gold the Yes button cannot be clicked; No closes the dialog and leaves gold
		// untouched.
		Assert.False(Player.Click("YesButton"));
		Assert.True(Player.Click("NoButton"));
		Assert.False(GameObject.Find("Question(Clone)"));
		Assert.Equal(0, SaveOptions.GetGold());

		// A bought hat is worn even when no button was selected, as none matched the saved hat.
		Engine.Reset();
		SaveOptions.SetGold(1);
		SaveOptions.BuyHatForCoin("Crown", 1);
		// The saved hat is cleared after the purchase, so it matches no button.
		SaveOptions.SetHat("");
		Load("MainMenu", false);
		Player.Click("Shop");
		Engine.Step();
		Player.Click(Player.HatButton("Crown"));
		Assert.Equal(Scenes.selected, ColorOf(Player.HatButton("Crown")));
		Assert.True(GameObject.Find("Crown"));
	}

	[Fact]
	public void OnlyTheSavedHatIsWornAndAnUnknownOneChangesNothing() {
		Engine.Reset();
		SaveOptions.SetHat("Crown");
		Load("Level1", false);
		var hats = GameObject.Find("Head").transform.GetChild(0);
		// The three hats are the children of the Head's first child; Crown is the one at index 1.
		Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => hats.GetChild(i).gameObject.activeSelf));
		Engine.Reset();
		SaveOptions.SetHat("Sombrero");
		Load("Level1", false);
		Assert.Equal(0, Enumerable.Range(0, 3).Count(i => GameObject.Find("Head").transform.GetChild(0).GetChild(i).gameObject.activeSelf));
	}

	[Fact]
	public void OneMarketOutlivesSceneLoadsAndShowToggles() {
		Load("MainMenu");
		var market = Find<Market>();
		Load("Level1", false);
		Load("MainMenu", false);
		Engine.Step();
		// Assert.Single returns the lone Market, which must be the same instance found before the
		// two loads.
		Assert.Same(market, Assert.Single(UnityEngine.Object.FindObjectsOfType<Market>()));
		var menu = GameObject.Find("MenuCanvas").GetComponent<Canvas>();
		// Show toggles: the first call hides the menu canvas and opens the market, the second
		// restores the menu and hides the item panel.
		market.Show();
		Assert.True(!menu.enabled && market.myCanvas.enabled && market.itemPanel.activeSelf);
		market.Show();
		Assert.True(menu.enabled && !market.itemPanel.activeSelf);
	}

	[Fact]
	public void JoystickMovesIntoTheNextAreaAndFillsIt() {
		Load("Level1");
		var area = Find<ChangeJoystickArea>();
		Player.Click("ChangeArea");
		// The first click moves the joystick into areas[1], resizes it to 300 wide and centres it
		// there; the second click takes it back to areas[0].
		Assert.Same(area.areas[1], area.joystick.parent);
		Assert.Equal(300, area.joystick.rect.width);
		Assert.Equal(area.areas[1].position, area.joystick.position);
		Player.Click("ChangeArea");
		Assert.Same(area.areas[0], area.joystick.parent);
	}

	[Fact]
	public void MultiplayerHostsWhenAloneAndJoinsAGameFound() {
		Load("MainMenu");
		var menu = Find<OptionMenu>();
		Assert.Equal(Network.player.ipAddress, menu.myIP.text);
		Assert.True(Find<CaptainsMess>().listening);
		Player.Click("Multiplayer");
		Assert.True(Player.Click("PlayTogether"));
		Assert.False(menu.MultipleerZone.activeSelf);
		Assert.True(menu.IsServer() && !menu.IsClient());
		Assert.True(Find<ShowTransform>().isLocalPlayer && Find<ShowTransform>().isServer);

		Load("MainMenu");
		// Once a server has been discovered, LoadLevelWithMulti joins as a client instead of
		// hosting.
		Find<CaptainsMessClient>().discoveredServers.Add("a game nearby");
		Find<OptionMenu>().LoadLevelWithMulti();
		Assert.True(Find<OptionMenu>().IsClient() && !Find<OptionMenu>().IsServer());
		Assert.True(Find<ShowTransform>().isLocalPlayer && !Find<ShowTransform>().isServer);
	}

	[Fact]
	public void NetworkPlayerSendsItsTransformsAndARemoteCopyTakesThem() {
		Load("MainMenu");
		var prefab = Find<CaptainsMessNetworkManager>().playerPrefab;
		Find<OptionMenu>().LoadLevelWithMulti();
		Engine.Step();
		Player.Click("Level1");
		Engine.Step();
		var local = Find<ShowTransform>();
		// The local network player is tied to the hammer, its HammerBase and its PlayerRoot
		// through private fields.
		Assert.Same(Player.Hammer, Field(local, "player"));
		Assert.Same(Player.Hammer.transform.Find("HammerBase").gameObject, Field(local, "hammer"));
		Assert.Same(Player.Hammer.transform.Find("PlayerRoot").gameObject, Field(local, "bodyRotation"));

		var remote = UnityEngine.Object.Instantiate(prefab).GetComponent<ShowTransform>();
		Engine.Step();
		// A copy that is not the local player is disabled, but its RPC still moves the child
		// objects to the values received.
		Assert.False(remote.enabled);
		var rotation = Quaternion.Euler(0, 0, 45);
		remote.RpcSyncTransfor(new Vector3(1, 2), rotation, new Vector3(3, 4), rotation, new Vector3(5, 6), rotation);
		var player = remote.transform.GetChild(0);
		Near(new Vector3(1, 2), player.position);
		Near(new Vector3(3, 4), player.Find("HammerBase").position);
		Near(rotation, player.Find("PlayerRoot").rotation);
	}

	[Fact]
	public void GeneratedLevelPlacesAPartEachSecondAndReusesReturnedOnes() {
		Load("Generated");
		// After 55 steps two parts exist: the first at (2, 1), the next 3 units away from it.
		Engine.Step(55);
		var parts = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Rock" || t.name == "Ledge").ToArray();
		Assert.Equal(2, parts.Length);
		Assert.Equal(new Vector3(2, 1), parts[0].position);
		Near(3, (parts[1].position - parts[0].position).magnitude);
		var generator = Find<LevelGenerator>();
		// A returned part is deactivated and kept, then handed back and reactivated when one of
		// the same name is asked for.
		generator.PutToStack(parts[1]);
		Assert.False(parts[1].gameObject.activeSelf);
		Assert.Same(parts[1], generator.GetFromStack(parts[1].name, 0));
		Assert.True(parts[1].gameObject.activeSelf);
	}

	[Fact]
	public void MeshColliderFollowsTheMeshOutline() {
		Load("Level1");
		var ground = GameObject.Find("Ground");
		Assert.NotNull(ground.GetComponent<MeshRenderer>());
		var mesh = ground.GetComponent<MeshFilter>().mesh;
		// The collider outline is the mesh vertices with z dropped, in the same order.
		Assert.Equal(mesh.vertices.Select(v => (Vector2)v), ground.GetComponent<PolygonCollider2D>().points);
	}

	[Fact]
	public void CentreOfMassRigTurnsOneWayInTheAirAndBackInContact() {
		Load("TestCenterOfMass");
		var rig = Find<TestCenterOfMass>();
		var rb = rig.GetComponent<Rigidbody2D>();
		float y = rig.transform.position.y;
		Engine.axes["Horizontal"] = 1;
		Engine.Step(2);
		// Worked values: two steps with Horizontal at 1 give 2 × 0.02 × 222 = 8.88 degrees, and
		// the rig falls 2 × 0.02 × 6 = 0.24.
		Near(0.02f * 222, rb.rotation);
		Near(y - 2 * 0.02f * 6, rig.transform.position.y);
		// A null collision is enough here, as only the flag is checked.
		rig.gameObject.SendMessage("OnCollisionEnter2D", null);
		Assert.True(rig.isCollision);
		Engine.Step(3);
		// Three steps in contact bring the rotation back to 0 while the rig falls just 3 × 0.02 =
		// 0.06 more.
		Near(0, rb.rotation);
		Near(y - 2 * 0.02f * 6 - 3 * 0.02f, rig.transform.position.y);
		rig.gameObject.SendMessage("OnCollisionExit2D", null);
		Assert.False(rig.isCollision);
	}

	[Fact]
	public void BuyHatForCoinNeedsEnoughGold() {
		Engine.Reset();
		// Without gold the purchase returns null and neither the item list nor the current hat
		// changes.
		Assert.Null(SaveOptions.BuyHatForCoin("Cap", 1));
		Assert.Empty(SaveOptions.GetItemList());
		Assert.Equal("", SaveOptions.GetCurrentHat());
		SaveOptions.SetGold(3);
		// With 3 gold a hat at 2 leaves 1, is listed as owned and becomes the current hat.
		Assert.Equal(1, SaveOptions.BuyHatForCoin("Cap", 2).currentGold);
		Assert.Equal(new[] { "Cap" }, SaveOptions.GetItemList());
		Assert.Equal("Cap", SaveOptions.GetCurrentHat());
		Assert.Equal(1, SaveOptions.GetGold());
	}
}
