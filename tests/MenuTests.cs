/*
 * Checks the main menu scene, loaded by Load(0): saved settings restored on opening, an ad loaded,
 * music from the menu's list, toggles that save their setting, camera clips for the settings and
 * menu buttons, the link and quit output, and the Play and LoadLevel buttons. Output captures
 * console text so printed lines can be checked.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class MenuTests
{
	[Fact]
	public void OpeningRestoresSavedSettingsReportsLoadsAnAdAndPlaysMusic()
	{
		// Showing an ad first and discarding its output leaves the later "shown" line to come only
		// from the ad that opening the menu loads.
		Output(() => AdmobAd.Instance().ShowInterstitialAd());
		var shown = Output(() => Load(0, ("Sound", 0), ("Music", 1), ("movement", 0)));
		// Opening the menu prints a line ending in ": Main Menu".
		Assert.Contains(": Main Menu", shown);
		Assert.Equal(("soundOff", "soundOn"), (Sprite("SoundBtn"), Sprite("MusicBtn")));
		Assert.Equal((false, true), (Shown("SoundFX"), Shown("Music")));
		// movement 0 shows the tilt button and turns tilt off.
		Assert.Equal((true, false, false), (Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));
		var music = Get<AudioSource>("Music");
		Assert.True(music.isPlaying);
		Assert.Contains(music.clip, Get<MenuManager>("MenuManager").menuMusic);
		Assert.Contains("[ad] interstitial shown", Output(() => AdmobAd.Instance().ShowInterstitialAd()));
		Engine.Run(1);
		// The menu car moves about one unit in a second.
		Assert.Equal(1, Find("MenuCar").transform.position.z, 1);

		// With no saved values, sound, music and tilt all open on.
		Load(0);
		Assert.Equal(("soundOn", "soundOn"), (Sprite("SoundBtn"), Sprite("MusicBtn")));
		Assert.Equal((true, true), (Shown("SoundFX"), Shown("Music")));
		Assert.Equal((false, true, true), (Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));
	}

	[Fact]
	public void TogglesFlipTheirSettingAndSaveIt()
	{
		Load(0);
		Click<MenuManager>("MenuManager", m => { m.SoundToogle(); m.MusicToogle(); m.MovementToggle(); });
		Assert.Equal(("soundOff", "soundOff"), (Sprite("SoundBtn"), Sprite("MusicBtn")));
		Assert.Equal((false, false), (Shown("SoundFX"), Shown("Music")));
		Assert.Equal((true, false, false), (Shown("AccelBtn"), Shown("ManualBtn"), GameManager.accelerometer));
		Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("Sound", 1), PlayerPrefs.GetInt("Music", 1), PlayerPrefs.GetInt("movement", 1)));

		Click<MenuManager>("MenuManager", m => { m.SoundToogle(); m.MusicToogle(); m.MovementToggle(); });
		Assert.Equal(("soundOn", "soundOn"), (Sprite("SoundBtn"), Sprite("MusicBtn")));
		Assert.Equal((true, true, true), (Shown("SoundFX"), Shown("Music"), GameManager.accelerometer));
		Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("Sound", 0), PlayerPrefs.GetInt("Music", 0), PlayerPrefs.GetInt("movement", 0)));
	}

	[Fact]
	public void SettingsAndMenuButtonsPlayTheirCameraClips()
	{
		Load(0);
		var menu = Get<MenuManager>("MenuManager");
		var cam = Get<Animation>("Menu Camera");
		menu.SettingsBtn();
		// Settings plays camera clip 2, and the menu button clip 1.
		Assert.Equal(menu.menuCamClips[2], cam.clip);
		Assert.True(cam.isPlaying);
		menu.MenuBtn();
		Assert.Equal(menu.menuCamClips[1], cam.clip);
	}

	[Fact]
	public void LinksEscapeAndQuit()
	{
		Load(0);
		var menu = Get<MenuManager>("MenuManager");
		// Each link prints on its own line; carriage returns are removed so that either newline
		// style passes.
		Assert.Equal(menu.moreGamesLink + "\n" + menu.rateUSLink + "\n", Output(() => { menu.MoreGames(); menu.RateUs(); }).Replace("\r", ""));
		Assert.False(Shown("QuitPanel"));
		Key(KeyCode.Escape, true);
		Assert.True(Shown("QuitPanel"));
		Assert.Contains(": Quit Game", Output(menu.QuitGame));
		Assert.True(Engine.quit);
		// quit is a static on Engine, so it is reset for later cases.
		Engine.quit = false;
	}

	[Fact]
	public void PlayAndLoadLevelOpenTheGarage()
	{
		Load(0);
		Click<MenuManager>("MenuManager", m => m.PlayBtn());
		Assert.Equal(1, Application.loadedLevel);
		Load(0);
		Click<MenuManager>("MenuManager", m => m.LoadLevel(1));
		// LoadLevel(1) brings up the garage scene.
		Assert.NotNull(Get<GarageManager>("GarageManager"));
	}
}
