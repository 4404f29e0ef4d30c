/*
 * Drives the game without a screen, printing each checked state through Say. Scenes.Register must
 * come before the first LoadScene, which builds scenes by name from Engine.scenes. Engine.Step
 * after each load or shop opening runs OnEnable and Start before the next lookup. PlayerPrefs
 * outlives scene loads, so gold and hat settings carry from the level runs to the shop.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// One short session: the menu, the shop with no gold, level 1 played and finished, level 1 replayed
// for gold, a hat bought and then worn in the level.
Scenes.Register();
SceneManager.LoadScene("MainMenu");
Engine.Step();
Say("Menu: level 2 " + (GameObject.Find("Level2") ? "unlocked" : "locked"));

Player.Click("Shop");
Engine.Step();
Player.Click(Player.HatButton("Cap"));
Say("Shop: gold " + SaveOptions.GetGold() + ", Yes " + (GameObject.Find("YesButton") ? "shown" : "hidden"));
Player.Click("NoButton");
Player.Click("Back");

PlayLevel1();
Say("Menu: level 2 " + (GameObject.Find("Level2") ? "unlocked" : "locked"));
PlayLevel1();
Say("Menu: gold " + SaveOptions.GetGold());

Player.Click("Shop");
Engine.Step();
Player.Click(Player.HatButton("Cap"));
Player.Click("YesButton");
Say("Shop: bought " + SaveOptions.GetCurrentHat() + ", gold " + SaveOptions.GetGold());
Player.Click("Back");
Player.Click("Level1");
Engine.Step();
Say("Level 1: wearing " + (GameObject.Find("Cap") ? "Cap" : "no hat"));

static void PlayLevel1() {
	Player.Click("Level1");
	Engine.Step();
	Player.Touch(0, 90);
	Engine.Step(3);
	var hammer = Player.Hammer.transform;
	Say("Hammer turned in the air to " + hammer.GetComponent<Rigidbody2D>().rotation + " degrees");
	// The contact sits half a unit below the hammer's centre along its own down: (0, -0.5) turned
	// by its current rotation.
	Player.Contact("OnCollisionEnter2D", hammer.position + hammer.rotation * new Vector3(0, -0.5f));
	Engine.Step(15);
	Player.Contact("OnCollisionExit2D");
	Say("Hammer flung at " + hammer.GetComponent<Rigidbody2D>().velocity.x + " sideways");
	Player.Release();
	Player.Finish();
	Engine.Step(360);
}

static void Say(string line) => Console.WriteLine("== " + line);
