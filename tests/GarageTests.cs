/*
 * Checks the garage scene, loaded by Load(1) with seeded PlayerPrefs. It covers which car is
 * shown, its price and Buy or Select button, the arrow buttons with the camera animator's bools,
 * buying with or without enough cash, and selecting a car to start a run. By these cases,
 * carsBought 4 owns only the first car, and buying car 2 raises it to 6. Buying car 3 raises it by
 * one, from 6 to 7, and 5 shows car 3 owned without car 2.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class GarageTests
{
	/// <summary>
	/// Reads the Main Camera animator's bool that the arrow buttons set for each move.
	/// </summary>
	static bool Bool(string name) => Get<Animator>("Main Camera").GetBool(name);

	[Fact]
	public void OpeningShowsTheSavedCarCashAndSettings()
	{
		// selectedCar 1 opens on the second car, with only its arrow back to car 1.
		Load(1, ("playerCash", 1200), ("selectedCar", 1), ("carsBought", 4), ("Music", 0));
		Assert.Equal("$1200", Text("PlayerCashTxt"));
		Assert.True(Get<AudioSource>("Music").isPlaying);
		Assert.Equal((true, false), (Shown("SoundFX"), Shown("Music")));
		Assert.Equal((false, true, false), (Shown("Car Selection1"), Shown("Car Selection2"), Shown("Car Selection3")));
		Assert.Equal((false, true, false, false), (Shown("1to2Btn"), Shown("2to1Btn"), Shown("1to3Btn"), Shown("3to1Btn")));
		// With carsBought 4 the second car is not owned, so its price, $15000, and Buy show.
		Assert.Equal((true, false, "Buy for $15000"), (Shown("BuyBtn"), Shown("SelectBtn"), Text("CarPriceTxt")));
		Assert.Equal((true, false), (Bool("1to2"), Bool("1to3")));
		var car = Find("GarageCar").transform;
		Engine.Run(1);
		// The garage car turns about 5.1 degrees in one second.
		Assert.Equal(5.1f, car.localEulerAngles.y, 2);

		Load(1, ("selectedCar", 2), ("carsBought", 5));
		Assert.Equal((true, false, "Buy for $35000"), (Shown("SelectBtn"), Shown("BuyBtn"), Text("CarPriceTxt")));
		Assert.Equal((false, false, false, true), (Shown("1to2Btn"), Shown("2to1Btn"), Shown("1to3Btn"), Shown("3to1Btn")));
		Assert.Equal((false, true), (Bool("1to2"), Bool("1to3")));

		// With no car saved the first car opens, owned, so Select shows; Sound 0 hides SoundFX.
		Load(1, ("Sound", 0));
		Assert.Equal((true, false, false), (Shown("Car Selection1"), Shown("Car Selection2"), Shown("SoundFX")));
		Assert.Equal((true, false, true, false), (Shown("1to2Btn"), Shown("2to1Btn"), Shown("1to3Btn"), Shown("3to1Btn")));
		Assert.Equal((false, true), (Shown("BuyBtn"), Shown("SelectBtn")));
	}

	[Fact]
	public void NavigationShowsEachCarsPriceAndButton()
	{
		Load(1, ("carsBought", 6));
		Click<GarageManager>("GarageManager", g => g.car1to2());
		Assert.Equal((false, true, "Buy for $15000", true), (Shown("BuyBtn"), Shown("SelectBtn"), Text("CarPriceTxt"), Bool("1to2")));
		Click<GarageManager>("GarageManager", g => g.car2to1());
		Assert.Equal((false, true, false, false), (Shown("BuyBtn"), Shown("SelectBtn"), Bool("1to2"), Bool("1to3")));
		Click<GarageManager>("GarageManager", g => g.car1to3());
		Assert.Equal((true, false, "Buy for $35000"), (Shown("BuyBtn"), Shown("SelectBtn"), Text("CarPriceTxt")));
		Assert.Equal((false, true), (Bool("1to2"), Bool("1to3")));
		Click<GarageManager>("GarageManager", g => g.car3to1());
		Assert.Equal((false, true, false, false), (Shown("BuyBtn"), Shown("SelectBtn"), Bool("1to2"), Bool("1to3")));
	}

	[Fact]
	public void BuyingTakesThePriceCountsTheCashDownAndKeepsTheCar()
	{
		Load(1, ("playerCash", 60000));
		var garage = Get<GarageManager>("GarageManager");
		Click<GarageManager>("GarageManager", g => { g.car1to2(); g.BuyCar(); });
		// Buying car 2 for 15000 leaves 45000 of 60000 and selects it.
		Assert.Equal((6, 45000, 1), (PlayerPrefs.GetInt("carsBought", 4), PlayerPrefs.GetInt("playerCash", 0), PlayerPrefs.GetInt("selectedCar", 0)));
		Assert.True(Get<AudioSource>("BuySound").isPlaying);
		Assert.Equal((false, true), (Shown("BuyBtn"), Shown("SelectBtn")));
		Engine.Frame();
		// The shown cash counts down: $59900 after one frame, $45000 within three seconds.
		Assert.Equal("$59900", Text("PlayerCashTxt"));
		Engine.Run(3);
		Assert.Equal("$45000", Text("PlayerCashTxt"));

		// Leaving and returning shows car 2 as owned.
		Click<GarageManager>("GarageManager", g => { g.car2to1(); g.car1to2(); });
		Assert.Equal((false, true), (Shown("BuyBtn"), Shown("SelectBtn")));
		Click<GarageManager>("GarageManager", g => { g.car2to1(); g.car1to3(); g.BuyCar(); });
		// Car 3 costs 35000, leaving 10000 of 45000.
		Assert.Equal((7, 10000, 2), (PlayerPrefs.GetInt("carsBought", 4), PlayerPrefs.GetInt("playerCash", 0), PlayerPrefs.GetInt("selectedCar", 0)));
	}

	[Fact]
	public void BuyingWithoutEnoughCashSavesNothing()
	{
		// One short of the 15000 price, so nothing is bought and nothing is saved.
		Load(1, ("playerCash", 14999));
		Click<GarageManager>("GarageManager", g => { g.car1to2(); g.BuyCar(); });
		Assert.True(Get<AudioSource>("InsufficientSound").isPlaying);
		Assert.Equal((true, true), (Shown("InsufficientFundsPanel"), Shown("BuyBtn")));
		Assert.Equal((4, 14999, 0), (PlayerPrefs.GetInt("carsBought", 4), PlayerPrefs.GetInt("playerCash", 0), PlayerPrefs.GetInt("selectedCar", 0)));
	}

	[Fact]
	public void SelectingSavesTheCarShowsAnAdAndStartsTheRun()
	{
		Load(1, ("carsBought", 6));
		AdmobAd.Instance().LoadInterstitialAd(true);
		// Selecting shows the loaded ad, saves the choice and loads level 2, where P2 is the car
		// shown.
		var shown = Output(() => Click<GarageManager>("GarageManager", g => { g.car1to2(); g.SelectCar(); }));
		Assert.Contains("[ad] interstitial shown", shown);
		Assert.Equal((1, 1, 2), (PlayerPrefs.GetInt("selectedCar", 0), GarageManager.selectedCar, Application.loadedLevel));
		Assert.True(Shown("P2"));
		Load(1);
		// Escape in the garage goes back to level 0.
		Key(KeyCode.Escape, true);
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
		Load(1);
		Click<GarageManager>("GarageManager", g => g.LoadLevel(2));
		Assert.Equal(2, Application.loadedLevel);
	}
}
