/*
 * Checks the main menu and the level picker. Covered are ad requests, button tinting and the click
 * sound, store links, scene loads, Escape to quit or go back, and which level buttons the saved
 * opl value unlocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuRequestsAdsTintsButtonsOpensTheStoreAndLoadsThePicker()
	{
		// With no level given, the host stays in its first scene, the main menu.
		Game.Start();
		Game.Frames(1);
		Assert.Equal(1, Game.Count("ad: Chartboost cacheInterstitial Default"));
		Assert.Equal(1, Game.Count("ad: Chartboost showInterstitial Default"));
		SpriteRenderer more = Game.Get<SpriteRenderer>("more");
		Input.mousePosition = Camera.main.WorldToScreenPoint(more.transform.position);
		// Pressing the more button tints it gray and plays one sound; the release restores white
		// and opens a store search.
		Game.Press(KeyCode.Mouse0);
		Assert.Equal(Color.gray, more.color);
		Assert.Single(Game.Get<AudioSource>("menu").played);
		Input.up.Add(KeyCode.Mouse0);
		Game.Frames(1);
		Assert.Equal(Color.white, more.color);
		Assert.StartsWith("market://search", Application.openedURL);
		Game.Run("click rate");
		Assert.StartsWith("market://details", Application.openedURL);
		// Play loads the picker and shows a second interstitial.
		Game.Run("click play");
		Assert.Equal("LevelsScene", Application.loadedLevelName);
		Assert.Equal(2, Game.Count("ad: Chartboost showInterstitial Default"));

		Game.Start();
		// Press runs its own frame, so Escape quits without a frame before it.
		Game.Press(KeyCode.Escape);
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void LevelPickerUnlocksUpToOplAndLoadsTheChosenLevel()
	{
		Game.Start(11);
		Game.Frames(1);
		string[] buttons = { "1", "2", "4", "5" };
		// Level 11 is the picker. Here only button 1 is enabled and white, locked buttons take
		// Scenes.Locked, and clicking one stays in the picker.
		Assert.Equal(new[] { true, false, false, false }, buttons.Select(b => Game.Get<BoxCollider>(b).enabled));
		Assert.Equal(Color.white, Game.Get<SpriteRenderer>("1").color);
		Assert.Equal(Scenes.Locked, Game.Get<SpriteRenderer>("2").color);
		Game.Run("click 2");
		Assert.Equal("LevelsScene", Application.loadedLevelName);
		Assert.True(Game.Find("bg") != null);

		PlayerPrefs.SetInt("opl", 3);
		Engine.LoadLevel(11);
		Game.Frames(1);
		// At opl 3, buttons 1, 2 and 4 are enabled; clicking 4 loads Level4 and swaps the picker's
		// bg for loading.
		Assert.Equal(new[] { true, true, true, false }, buttons.Select(b => Game.Get<BoxCollider>(b).enabled));
		Transform picker = Game.Find("levels").transform;
		Game.Run("click 4");
		Assert.Equal("Level4", Application.loadedLevelName);
		Assert.False(picker.FindChild("bg").gameObject.activeSelf);
		Assert.True(picker.FindChild("loading").gameObject.activeSelf);

		Engine.LoadLevel(11);
		// Back and Escape both return to the main menu.
		Game.Run("click back");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Engine.LoadLevel(11);
		Game.Press(KeyCode.Escape);
		Assert.Equal("MenuScene", Application.loadedLevelName);
	}
}
