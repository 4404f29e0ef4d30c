/*
 * Builds each scene's objects in code when SceneManager.LoadScene runs the action Register stored
 * under its name, so Register must run before the first load. Make places every object after
 * parenting it, so its x and y are world coordinates, not offsets from the parent. The menu wires
 * buttons straight to script methods, and whole templates (hat button, question dialog, network
 * players) go through Engine.AsPrefab so they leave the scene and exist only for Instantiate to
 * copy. Each level builds one hammer rig whose parts point at one another through fields, plus a
 * HUD joystick that two scripts share.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code as the scene files would: objects named as the scripts find them,
/// components, inspector fields and blank sprites; and registers them by name.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Both the shop's Hat list and the child names under every HatStand come from this array, so
	/// the two match by name.
	/// </summary>
	public static readonly string[] hatNames = { "Cap", "Crown", "Tophat" };
	/// <summary>
	/// Alpha is 1 for all four; notBought is mid grey and unSelected a lighter grey.
	/// </summary>
	public static readonly Color notBought = new Color(0.5f, 0.5f, 0.5f), bought = new Color(1, 1, 1), selected = new Color(0, 1, 0), unSelected = new Color(0.8f, 0.8f, 0.8f);

	public static void Register() {
		Engine.scenes["MainMenu"] = MainMenu;
		for (int i = 1; i <= 3; i++) {
			// Copies the loop variable so each lambda keeps its own level; the for variable is one
			// shared variable, ending at 4, so capturing i would make all three scenes build
			// Level(4).
			int level = i;
			Engine.scenes["Level" + level] = () => Level(level);
		}
		Engine.scenes["Generated"] = Generated;
		Engine.scenes["TestCenterOfMass"] = () => Make("Rig").AddComponent<Rigidbody2D>().gameObject.AddComponent<TestCenterOfMass>();
	}

	/// <summary>
	/// SetParent comes before the position, so x and y are world coordinates: Make("Character",
	/// body, 0, -1) with body already at (0, -1) ends at local offset zero, not at (0, -2).
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0) {
		var g = new GameObject(name);
		g.transform.SetParent(parent);
		g.transform.position = new Vector3(x, y);
		return g;
	}

	static RectTransform Rect(string name, Transform parent, float width, float height) {
		// The RectTransform takes the place of Make's plain Transform, keeping its parent,
		// children and world position.
		var r = Make(name, parent).AddComponent<RectTransform>();
		r.sizeDelta = new Vector2(width, height);
		return r;
	}

	static GameObject Button(string name, Transform parent, Action click) {
		var b = Make(name, parent);
		b.AddComponent<Image>();
		var button = b.AddComponent<Button>();
		// A null click adds no listener, so that button's onClick stays empty here.
		if (click != null) {
			button.onClick.AddListener(click);
		}
		return b;
	}

	// A serialized private field, as the inspector sets it.
	static void Set(object target, string field, object value) {
		// GetField sees only non-public instance fields of the target's own type: a misspelt name
		// gives null and a NullReferenceException, and a private field declared in a base class is
		// not found.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static void MainMenu() {
		var menu = Make("MenuCanvas");
		menu.AddComponent<Canvas>();
		var loader = menu.AddComponent<LoadLevel>();
		// Each lambda captures its own scene name from Select, so the Level2 button calls
		// loader.Load("Level2").
		loader.levels = new[] { "Level1", "Level2", "Level3" }.Select(scene => Button(scene, menu.transform, () => loader.Load(scene))).ToArray();
		Array.ForEach(loader.levels, l => l.SetActive(false));
		Button("Rate", menu.transform, loader.ShowRank);

		var options = menu.AddComponent<OptionMenu>();
		options.MultipleerZone = Make("MultipleerZone", menu.transform);
		options.MultipleerZone.SetActive(false);
		options.myIP = Make("MyIP", options.MultipleerZone.transform).AddComponent<Text>();
		Button("Multiplayer", menu.transform, options.Show);
		Button("PlayTogether", options.MultipleerZone.transform, options.LoadLevelWithMulti);

		var lobby = Make("CaptainsMess");
		lobby.AddComponent<CaptainsMess>();
		lobby.AddComponent<CaptainsMessClient>();
		var networkPlayer = Make("NetworkPlayer");
		networkPlayer.AddComponent<ExamplePlayerScript>();
		var remoteBody = Make("RemotePlayer");
		Make("HammerBase", remoteBody.transform);
		Make("PlayerRoot", remoteBody.transform);
		// HammerBase and PlayerRoot were made before AsPrefab, so they leave the scene with
		// remoteBody and come along in every copy.
		networkPlayer.AddComponent<ShowTransform>().playerPrefab = Engine.AsPrefab(remoteBody);
		lobby.AddComponent<CaptainsMessNetworkManager>().playerPrefab = Engine.AsPrefab(networkPlayer);

		var market = Make("Market").AddComponent<Market>();
		market.MarketPlace = Make("MarketPlace");
		market.myCanvas = market.MarketPlace.AddComponent<Canvas>();
		Button("Shop", market.MarketPlace.transform, market.Show);
		// ItemPanel starts hidden; Back and the Gold text live under it, so GameObject.Find cannot
		// see them until the panel is active.
		market.itemPanel = Rect("ItemPanel", market.MarketPlace.transform, 400, 600).gameObject;
		market.itemPanel.SetActive(false);
		Button("Back", market.itemPanel.transform, market.Show);
		var grid = market.itemPanel.AddComponent<HatsGridGenerator>();
		// Three hats in hatNames order, each with a blank Sprite.
		grid.hatsInfo = new HatsInfo { hats = hatNames.Select(n => new Hat { name = n, image = new Sprite() }).ToArray() };
		grid.coloumnCount = 2;
		grid.hatsContent = Rect("Content", market.itemPanel.transform, 400, 0);
		grid.hatsContent.gameObject.AddComponent<VerticalLayoutGroup>().padding.top = 10;
		grid.currenGold = Make("Gold", market.itemPanel.transform).AddComponent<Text>();
		(grid.notBoughtColor, grid.boughtColor, grid.selectedColor, grid.unSelectedColor) = (notBought, bought, selected, unSelected);

		var hatButton = Button("HatButton", null, null);
		hatButton.AddComponent<HatButton>();
		Make("Icon", hatButton.transform).AddComponent<Image>();
		Make("Name", hatButton.transform).AddComponent<Text>();
		// Icon and Name are made before AsPrefab, so they leave Engine.scene with the button; a
		// child added afterwards would stay in the scene.
		grid.buttonPrefab = Engine.AsPrefab(hatButton);

		// With no parent RectTransform, this rect is just its sizeDelta, 300 by 200.
		var question = Rect("Question", null, 300, 200).gameObject;
		Button("YesButton", question.transform, null);
		Button("NoButton", question.transform, null);
		Make("Name", question.transform).AddComponent<Text>();
		Make("Icon", question.transform).AddComponent<Image>();
		Make("GoldCount", question.transform).AddComponent<Text>();
		grid.questionPrefab = Engine.AsPrefab(question);

		market.ItemPlace = Make("ItemPlace");
		// ItemPlace gets the same Hats rig as each level's Head.
		HatStand(market.ItemPlace.transform);
	}

	// The wearer's hats: one child a hat, named as the hat, none shown until one is picked.
	static void HatStand(Transform head) {
		var hats = Make("Hats", head);
		hats.AddComponent<PickCurrentHatOnStart>();
		hats.AddComponent<HatLoader>();
		// Inactive children are skipped by GameObject.Find, so Find("Cap") returns null until that
		// hat is shown, which is how the session checks the worn hat.
		Array.ForEach(hatNames, n => Make(n, hats.transform).SetActive(false));
	}

	static void Level(int level) {
		// The centre sits at y -3 and the quad spans local x -50 to 50 and y -1 to 1, so its top
		// is at world y -2; triangles (0,1,2) and (0,2,3) cover the quad.
		var ground = Make("Ground", null, 0, -3);
		// Nothing here adds a MeshFilter, so the GetComponent below needs one from a
		// RequireComponent on PolygonMesh2D, which AddComponent adds first.
		ground.AddComponent<PolygonMesh2D>();
		ground.GetComponent<MeshFilter>().mesh = new Mesh {
			vertices = new[] { new Vector3(-50, -1), new Vector3(50, -1), new Vector3(50, 1), new Vector3(-50, 1) },
			triangles = new[] { 0, 1, 2, 0, 2, 3 }
		};
		ground.AddComponent<Mesh2DCollision>();

		// The name is what Player.Hammer and Player.Contact look up; the collider below is a 1 by
		// 1 square centred on it.
		var hammer = Make("CenterMass _on hammer");
		hammer.tag = "Player";
		hammer.layer = 9;
		var rb = hammer.AddComponent<Rigidbody2D>();
		hammer.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		var controller = hammer.AddComponent<HammerController>();
		(controller.speed_x, controller.speed_y, controller.onAir, controller.onCollision) = (300, 300, Vector3.zero, Vector3.up);
		// The hammer is at the origin, so this is world (1, 0); the grips below sit 0.2 either
		// side of it, at x 0.8 and 1.2.
		controller.hammerBase = Make("HammerBase", hammer.transform, 1, 0).transform;
		controller.body = Make("PlayerRoot", hammer.transform, 0, -1).transform;

		var character = Make("Character", controller.body, 0, -1);
		var hands = character.AddComponent<HandController>();
		// An enabled Animator makes Engine.Step call OnAnimatorIK on this object's behaviours,
		// HandController among them.
		character.AddComponent<Animator>();
		hands.parent = Make("Spine", character.transform, 0, -0.5f).transform;
		hands.leftHand = Make("LeftGrip", controller.hammerBase, 0.8f, 0).AddComponent<HandsPosUpdate>().transform;
		hands.rightHand = Make("RightGrip", controller.hammerBase, 1.2f, 0).AddComponent<HandsPosUpdate>().transform;
		// Body gets the hammer's Rigidbody2D rather than one of its own.
		Make("Body", character.transform, 0, -2).AddComponent<Body>().rb = rb;
		HatStand(Make("Head", hands.parent, 0, -1).transform);

		var hud = Make("HUD");
		hud.AddComponent<Canvas>();
		var area = hud.AddComponent<ChangeJoystickArea>();
		// HUD has a plain Transform, so each area's rect is its own sizeDelta: 200 by 200 and 300
		// by 300.
		area.areas = new[] { Rect("LeftArea", hud.transform, 200, 200), Rect("RightArea", hud.transform, 300, 300) };
		area.areas[1].position = new Vector3(600, 0);
		var stick = Make("Joystick", area.areas[0]);
		var joystick = stick.AddComponent<VirtualJoystick>();
		// bgImg and joystickImg are private fields, so they go in by reflection.
		Set(joystick, "bgImg", stick.AddComponent<Image>());
		Set(joystick, "joystickImg", Make("Knob", stick.transform).AddComponent<Image>());
		// stick was made with a plain Transform, so a RectTransform is found only if
		// VirtualJoystick or Image required one; the anchors 0 to 1 and zero sizeDelta set next
		// make its rect its area's, in LeftArea 0 + (1 - 0) × 200 = 200 each way.
		area.joystick = stick.GetComponent<RectTransform>();
		(area.joystick.anchorMin, area.joystick.anchorMax, area.joystick.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
		// One VirtualJoystick feeds both the hammer and the hands.
		controller.joystick = hands.joystick = joystick;
		Button("ChangeArea", hud.transform, area.ChangeIt);

		Make("Main Camera", null, 0, 0).AddComponent<CameraControler>().player = hammer.transform;

		var finish = Make("Finish", null, 20, 5);
		var end = finish.AddComponent<EndGame>();
		end.end = finish.AddComponent<Animator>();
		// With this Animator disabled, Engine.Step calls no OnAnimatorIK on the Finish object's
		// behaviours.
		end.end.enabled = false;
		end.level = level;
	}

	static void Generated() {
		var templates = Make("Templates");
		Make("Rock", templates.transform);
		Make("Ledge", templates.transform);
		// While Templates is inactive, Find and FindObjectsOfType skip Rock and Ledge; the
		// generator reaches them through its parent field.
		templates.SetActive(false);
		var generator = Make("LevelGenerator").AddComponent<LevelGenerator>();
		generator.parent = templates.transform;
		generator.startPoint = Make("StartPoint", null, 2, 1).transform;
		generator.radius = 3;
	}
}
