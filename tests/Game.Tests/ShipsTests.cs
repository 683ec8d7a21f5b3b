using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The menu pages and the ships page: selecting, buying, the locks and the like/follow unlocks.</summary>
public class ShipsTests
{
	const string Menu = "Canvas/Menu/", Screens = "Canvas/ScreenManager/";

	static void Press(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();

	/// <summary>Taps the slot of the ship at this index of the list.</summary>
	static void Tap(int index) => Object.FindObjectsOfType<TapOnCharacter>().Single(t => t.index == index).GetComponent<Button>().onClick.Invoke();

	static CharacterData Ship(int group, int index) => CharactersHolder.staticCharGroups[group].charactersList[index].GetComponent<CharacterData>();

	static string Flown() => PlayerController.instance.ship.GetComponentInChildren<CharacterData>().name;

	/// <summary>The nav bar rests on the main page; the trails and ships pages (0, 1) fly the menu ship out, the others bring it back.</summary>
	[Fact]
	public void NavBarScrollsThePagesInTheGamesOrder()
	{
		TestKit.BootToMenu();
		Scrollbar bar = Object.FindObjectOfType<Scrollbar>();
		Image background = Object.FindObjectOfType<BackgroundSet>().GetComponent<Image>();
		Assert.Equal(0.5f, bar.value);

		Press(Menu + "NavBar/ShipsButton");
		TestKit.Run("wait 2");
		Assert.Equal(0.25f, bar.value, 3);
		Assert.Equal(200f / 255f, background.color.a, 3);
		Assert.NotEqual(Vector3.zero, PlayerController.instance.ship.localPosition);

		Press(Menu + "NavBar/SettingsButton");
		TestKit.Run("wait 2");
		Assert.Equal(1f, bar.value, 3);
		Assert.Equal(Vector3.zero, PlayerController.instance.ship.localPosition);
	}

	/// <summary>A tapped ship comes to the centre and stays selected; it is flown from the main page on and after a restart.</summary>
	[Fact]
	public void TappedShipIsCentredSelectedAndFlownAcrossARestart()
	{
		string save = TestKit.BootToMenu();
		Ship(1, 3).unlock();
		ScrollRect list = CharacterSelectionManager.instance.GetComponent<ScrollRect>();
		Press(Menu + "NavBar/ShipsButton");
		Tap(5);
		TestKit.Run("wait 2");
		Assert.Equal(CharacterSelectionManager.instance.getVerticalPosition(5), list.verticalNormalizedPosition, 4);
		Assert.Equal("Arrow", CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name);
		Assert.Equal("Dart", Flown());

		Press(Menu + "NavBar/MainButton");
		TestKit.Run("wait 2", "call HideMenu.hide", "wait 1");
		Assert.Equal(SceneName.gameplay, GameManager.currentScene);
		Assert.Equal("Arrow", Flown());

		TestKit.BootToMenu(save);
		Assert.Equal("Arrow", Flown());
		Assert.Equal(CharacterSelectionManager.instance.getVerticalPosition(5), CharacterSelectionManager.instance.GetComponent<ScrollRect>().verticalNormalizedPosition, 4);
	}

	/// <summary>A drag on the list lets it glide on; it snaps to the ship where it slows down and selects it.</summary>
	[Fact]
	public void DraggedListSnapsToAShipAndSelectsIt()
	{
		TestKit.BootToMenu();
		Ship(1, 1).unlock();
		Press(Menu + "NavBar/ShipsButton");
		TestKit.Run("wait 2", "scroll " + Menu + "Pages/Ships -45", "wait 3");
		Assert.Equal(CharacterSelectionManager.instance.getVerticalPosition(3), CharacterSelectionManager.instance.GetComponent<ScrollRect>().verticalNormalizedPosition, 3);
		Assert.Equal("Like", CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name);
	}

	/// <summary>
	/// The random toggle picks another unlocked ship at once and after each run, and is kept across a
	/// restart; a tapped ship switches it off and stays selected.
	/// </summary>
	[Fact]
	public void RandomShipChangesEachRunUntilAShipIsTapped()
	{
		string save = TestKit.BootToMenu();
		Ship(1, 3).unlock();
		Ship(1, 4).unlock();
		Press(Menu + "NavBar/ShipsButton");
		Toggle random = CharacterSelectionManager.instance.randomToggle;
		random.isOn = true;
		TestKit.Run("wait 2");
		Assert.NotEqual("Dart", CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name);
		for (int run = 0; run < 4; run++)
		{
			string before = CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name;
			Press(Menu + "NavBar/MainButton");
			TestKit.Run("wait 2", "call HideMenu.hide", "wait 2", "drag -35");
			TestKit.Until(() => GameManager.currentScene == SceneName.menu && !PlayerController.bEndRun, 15);
			string after = CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name;
			Assert.NotEqual(before, after);
			Assert.Equal(after, Flown());
		}

		TestKit.BootToMenu(save);
		Assert.True(CharacterSelectionManager.instance.randomToggle.isOn);
		Press(Menu + "NavBar/ShipsButton");
		Tap(2);
		TestKit.Run("wait 2");
		Assert.False(CharacterSelectionManager.instance.randomToggle.isOn);
		Assert.Equal("Dart", CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name);
	}

	/// <summary>
	/// Buy with too few gems opens the get-more-gems screen; with enough it charges the price, selects the new
	/// ship and shows the next price. Once every buyable ship is owned the button hides.
	/// </summary>
	[Fact]
	public void BuyButtonBuysTheNextShipForItsPrice()
	{
		TestKit.BootToMenu();
		const string buy = "Canvas/Menu/Pages/Ships/Buy";
		Assert.Equal("150", GameObject.Find(buy + "/Price").GetComponent<Text>().text);
		Press(buy);
		TestKit.Run("wait 1");
		Assert.Equal(ScreenManager.screenName.getMoreGems, ScreenManager.instance.currentScreen);
		Press(Screens + "GetMoreGemsScreen(Clone)/Close");
		TestKit.Run("wait 1");

		StatisticsData.increaseCurrency(100);
		Press(buy);
		TestKit.Run("wait 3");
		Assert.Equal(ScreenManager.screenName.shipUnlock, ScreenManager.instance.currentScreen);
		Assert.Equal(50, StatisticsData.getCurrency());
		CharacterData bought = CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>();
		Assert.True(bought.bUnlocked);
		Assert.NotEqual("Dart", bought.name);
		Press(Screens + "ShipUnlockScreen(Clone)/Close");
		TestKit.Run("wait 1");
		Assert.Equal("160", GameObject.Find(buy + "/Price").GetComponent<Text>().text);

		for (int g = 1; g <= 3; g++)
			foreach (GameObject ship in CharactersHolder.staticCharGroups[g].charactersList) ship.GetComponent<CharacterData>().unlock();
		TestKit.Run("wait 0.1");
		Assert.Null(GameObject.Find(buy));
	}

	/// <summary>A locked rank ship ignores a tap until the rank unlocks it; a premium ship opens the premium screen and stays locked.</summary>
	[Fact]
	public void RankAndPremiumShipsStayLocked()
	{
		string save = TestKit.BootToMenu();
		Tap(9);
		Tap(0);
		TestKit.Run("wait 2");
		Assert.Equal(ScreenManager.screenName.premium, ScreenManager.instance.currentScreen);
		Assert.False(Ship(0, 0).bUnlocked);
		Assert.False(Ship(4, 0).bUnlocked);
		Assert.Equal("Dart", CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name);

		StatisticsData.rank = 5;
		StatisticsData.save();
		TestKit.BootToMenu(save);
		Assert.True(Ship(4, 0).bUnlocked);
		Assert.False(Ship(4, 1).bUnlocked);
	}

	/// <summary>Follow opens the page; leaving the app then unlocks and selects the ship, and it stays unlocked.</summary>
	[Fact]
	public void FollowUnlocksItsShipWhenTheAppIsLeft()
	{
		string save = TestKit.BootToMenu();
		Object.FindObjectOfType<UnlockByFollow>().transform.Find("Button").GetComponent<Button>().onClick.Invoke();
		TestKit.Run("wait 0.1", "pause", "resume", "wait 2");
		Assert.True(Ship(1, 2).bUnlocked);
		Assert.Equal("Follow", CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().name);
		Assert.Contains("/Caption: Follow\n", TestKit.Run("screen"));

		TestKit.BootToMenu(save);
		Assert.True(Ship(1, 2).bUnlocked);
	}
}
