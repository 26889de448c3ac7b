// The host's part: the game's three scenes laid out in code. Each holds what the scripts look up, by
// name, tag, child index, GetComponent or public field, with blank placeholder clips and sprites.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>The build list: 0 "Main Menu", 1 "Garage", 2 "Game".</summary>
	public static void Register()
	{
		// The order of these calls sets each scene's build index, which Application.LoadLevel(int)
		// looks up. Clear comes first so that registering again does not append a second copy of
		// the list. Only the layout methods are stored; Engine.Load calls one after removing every
		// object, so each load builds fresh objects.
		SceneManager.scenes.Clear();
		SceneManager.scenes.Add(("Main Menu", MainMenu));
		SceneManager.scenes.Add(("Garage", Garage));
		SceneManager.scenes.Add(("Game", Game));
	}

	/// <summary>
	/// The GameObject constructor adds the object to Engine.objects. The parent is set before
	/// localPosition because the parent setter keeps the world position. The later assignment then
	/// makes x, y and z an offset from the parent. For example, RayPt at (0, 0.75, 2.3) sits that
	/// far from TrafficCar.
	/// </summary>
	static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	/// <summary>
	/// Each component gets an object of its own, named as given.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => New(name, parent).AddComponent<T>();

	/// <summary>
	/// SetActive(false) runs Engine.AwakeTree, which does nothing during a scene layout or for an
	/// inactive object. A hidden object's behaviours therefore get Awake only when it is first
	/// shown. Behaviours on anything below it in the tree are also left out of frames until then.
	/// </summary>
	static GameObject Hidden(GameObject o)
	{
		o.SetActive(false);
		return o;
	}

	/// <summary>
	/// Only the name is set. These assets are not GameObjects, so they never enter Engine.objects.
	/// Program.Print shows a sprite by this name.
	/// </summary>
	static T[] Named<T>(params string[] names) where T : Object, new() => names.Select(n => new T { name = n }).ToArray();

	/// <summary>
	/// The Image with a sprite makes Program.Print list the button with its sprite name in
	/// brackets.
	/// </summary>
	static GameObject Button(string name, GameObject parent, Sprite sprite)
	{
		var o = New(name, parent);
		o.AddComponent<Image>().sprite = sprite;
		return o;
	}

	/// <summary>A car's box: 1.5 high, 4.4 long, standing on the road.</summary>
	static BoxCollider Box(GameObject o, float width = 1.8f, bool trigger = false)
	{
		var box = o.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(width, 1.5f, 4.4f);
		box.isTrigger = trigger;
		return box;
	}

	static void MainMenu()
	{
		var sounds = New("Sounds");
		New("SoundFX", sounds);
		var music = Add<AudioSource>("Music", sounds);
		var cam = New("Menu Camera");
		cam.AddComponent<Animation>();
		var sprites = Named<Sprite>("soundOn", "soundOff");
		var menu = Add<MenuManager>("MenuManager");
		menu.menuCamClips = Named<AnimationClip>("CamIntro", "CamToMenu", "CamToSettings");
		menu.cam = cam;
		menu.accelBtn = New("AccelBtn");
		menu.manualBtn = New("ManualBtn");
		// Both buttons start on the same Sprite object that soundOn holds.
		menu.soundBtn = Button("SoundBtn", null, sprites[0]);
		menu.musicBtn = Button("MusicBtn", null, sprites[0]);
		menu.quitPanel = Hidden(New("QuitPanel"));
		menu.soundOn = sprites[0];
		menu.soundOff = sprites[1];
		menu.menuMusic = Named<AudioClip>("MenuMusic1", "MenuMusic2");
		menu.musicSource = music;
		menu.rateUSLink = "https://example.com/rate-us";
		menu.moreGamesLink = "https://example.com/more-games";
		var car = New("MenuCar");
		car.AddComponent<Rigidbody>();
		car.AddComponent<PlayerMenuMove>();
	}

	static void Garage()
	{
		var sounds = New("Sounds");
		var effects = New("SoundFX", sounds);
		var music = Add<AudioSource>("Music", sounds);
		Add<Text>("PlayerCashTxt");
		var buy = New("BuyBtn");
		// The price text is a child of BuyBtn, so hiding the button also hides the text.
		Add<Text>("CarPriceTxt", buy);
		Add<Animator>("Main Camera");
		// These objects carry no components. Only their names and their being active count.
		foreach (var name in new[] { "1to2Btn", "2to1Btn", "1to3Btn", "3to1Btn", "Car Selection1", "Car Selection2", "Car Selection3" })
			New(name);
		Add<CarRotateGarage>("GarageCar");
		var garage = Add<GarageManager>("GarageManager");
		garage.buyBtn = buy;
		garage.selectBtn = New("SelectBtn");
		garage.insufficientFundsPanel = Hidden(New("InsufficientFundsPanel"));
		garage.buySound = Add<AudioSource>("BuySound", effects);
		garage.insufficientSound = Add<AudioSource>("InsufficientSound", effects);
		garage.musicSource = music;
		garage.musicClips = Named<AudioClip>("GarageMusic1", "GarageMusic2");
	}

	static void Game()
	{
		var sprites = Named<Sprite>("soundOn", "soundOff");
		var game = Add<GameManager>("GameManager");
		Add<UIFuncs>("UIFuncs");

		var canvas = New("Canvas");
		// FindGameObjectWithTag searches only active objects, so the canvas must stay shown to be
		// found by tag.
		canvas.tag = "Canvas";
		New("ButtonControls", canvas);
		New("TiltControls", canvas);
		Add<Text>("DistanceText", canvas);
		Add<Text>("CloseXPTxt", canvas);
		var nearMissTxt = Add<Text>("NearMissTxt", canvas);
		Hidden(nearMissTxt.gameObject);
		var nosBtn = Hidden(New("NOSBtn", canvas));
		var nosPanel = Hidden(New("NOSPanel", canvas));
		// The slider sits under the hidden NOSPanel. It is inactive in the hierarchy, and left out
		// of Print, until the panel is shown.
		var nosSlider = Add<Slider>("NOSSlider", nosPanel);
		var topSpeedPanel = Hidden(New("TopSpeedPanel", canvas));
		var topSpeedTxt = Add<Text>("TopSpeedTxt", topSpeedPanel);
		game.soundBtn = Button("SoundBtn", canvas, sprites[0]);
		game.musicBtn = Button("MusicBtn", canvas, sprites[0]);
		game.accelBtn = New("AccelBtn", canvas);
		game.manualBtn = New("ManualBtn", canvas);
		game.pauseBtn = New("PauseBtn", canvas);
		game.soundOn = sprites[0];
		game.soundOff = sprites[1];

		var panel = New("ScorePanel");
		panel.AddComponent<AudioSource>();
		var score = panel.AddComponent<ScorePanelManager>();
		score.DistanceLane = Add<Animation>("DistanceLane", panel).gameObject;
		game.totalDistTxt = Add<Text>("TotalDistTxt", score.DistanceLane);
		// The chained assignment gives GameManager and ScorePanelManager the same Text component.
		game.distCashTxt = score.distCashTxt = Add<Text>("DistCashTxt", score.DistanceLane);
		score.CloseCallLane = Add<Animation>("CloseCallLane", panel).gameObject;
		game.totalCloseCallsTxt = Add<Text>("TotalCloseCallsTxt", score.CloseCallLane);
		game.closeCallsCashTxt = score.closeCallsCashTxt = Add<Text>("CloseCallsCashTxt", score.CloseCallLane);
		score.TopSpeedLane = Add<Animation>("TopSpeedLane", panel).gameObject;
		game.totalTopspeedTxt = Add<Text>("TotalTopspeedTxt", score.TopSpeedLane);
		game.topspeedCashTxt = score.topspeedCashTxt = Add<Text>("TopspeedCashTxt", score.TopSpeedLane);
		game.totalCashTxt = score.totalCashTxt = Add<Text>("TotalCashTxt", panel);
		game.totalScoreTxt = score.totalScoreTxt = Add<Text>("TotalScoreTxt", panel);
		// The panel is hidden only after all its children are built. Its lanes and texts are
		// therefore inactive until it is shown.
		game.scorePanel = Hidden(panel);

		game.allTerrains = new GameObject[6];
		GameObject pair = null;
		// Pairs are made on even i: Road1 holds RoadPiece1 and RoadPiece2, Road2 holds pieces 3
		// and 4, and Road3 holds pieces 5 and 6. Within a pair, the even piece has local z 0 and
		// the odd piece has local z 779.157. For example, i = 3 gives RoadPiece4 under Road2 at z
		// 779.157. Every piece starts inactive because its pair is hidden.
		for (int i = 0; i < 6; i++)
		{
			if (i % 2 == 0)
				pair = Hidden(New("Road" + (i / 2 + 1)));
			game.allTerrains[i] = New("RoadPiece" + (i + 1), pair, -1178.2f, -30.5f, i % 2 * 779.157f);
		}
		// Both slots start null.
		game.Terrains = new GameObject[2];
		game.roadMat = new Material { name = "Road" };
		game.musicSource = Add<AudioSource>("Music", New("Sounds"));
		game.musics = Named<AudioClip>("GameMusic1", "GameMusic2");

		var smasher = New("CarSmasher");
		smasher.AddComponent<CarSmasherScript>().cheerClips = Named<AudioClip>("Cheer1", "Cheer2");
		smasher.AddComponent<AudioSource>();
		Box(smasher);
		Hidden(New("HitEffect", smasher));
		Hidden(Add<AudioSource>("TurboSound", smasher).gameObject);
		Add<AudioSource>("Cheers");
		Add<AudioSource>("CloseComboBar");
		New("FXCOMBO");
		var turbo = New("TurboEffect");
		turbo.AddComponent<ParticleSystem>();
		turbo.AddComponent<Renderer>();
		turbo.AddComponent<ChangeParticleSystemSortingOrder>().NewSortingOrder = 5;
		Add<camMove>("ParentMainCamera").zOffset = 8;

		// The hidden Prefabs parent keeps the templates out of every frame. Instantiate makes its
		// copy a root object, so the copy is active. Fields that point at the template's parts,
		// such as BrakeLights, are remapped to the copy's parts.
		var prefabs = Hidden(New("Prefabs"));
		var brakeSprite = New("BrakeSprite", prefabs);
		var traffic = New("TrafficCar", prefabs);
		traffic.tag = "Traffic";
		traffic.AddComponent<Rigidbody>();
		Box(traffic);
		var trafficScript = traffic.AddComponent<TrafficCarScript>();
		// The ray point is at mid height (0.75) and 0.1 ahead of the box's front face at 2.2.
		New("RayPt", traffic, 0, 0.75f, 2.3f);
		Add<Animation>("Body", traffic);
		trafficScript.BrakeLights = New("BrakeLights", traffic);
		trafficScript.IndicatorLights = New("IndicatorLights", traffic);
		Hidden(New("Right", trafficScript.IndicatorLights));
		Hidden(New("Left", trafficScript.IndicatorLights));
		var spawnPoints = New("SpawnPoints");
		spawnPoints.AddComponent<spawnPts>();
		var trafficManager = Add<TrafficManager>("TrafficManager");
		// There are four lanes at x -5.5, -2, 2 and 5.5, named SpawnPt0 to SpawnPt3. SpawnPoints
		// sits at the origin, so these are also world positions.
		trafficManager.spawnPts = new[] { -5.5f, -2f, 2f, 5.5f }.Select((x, i) => New("SpawnPt" + i, spawnPoints, x).transform).ToArray();
		trafficManager.trafficCars = new[] { traffic };

		// P1, P2 and P3 come out the same, apart from their names, and all start hidden. They
		// share the scene's UI objects, the brake sprite template and the first road piece. Print
		// reports the first active object tagged Player, in creation order.
		GameObject PlayerCar(string name)
		{
			var car = New(name);
			car.tag = "Player";
			car.AddComponent<Rigidbody>();
			Box(car);
			var move = car.AddComponent<CarAnimMovement>();
			move.CarAnimator = car.AddComponent<Animator>();
			move.engineSound = car.AddComponent<AudioSource>();
			move.BrakeLights = New("BrakeLights", car);
			move.carBody = New("CarBody", car);
			// The trigger is 6 wide, against 1.8 for the car's solid box. It sits under CarBody,
			// not on the car itself.
			Box(New("NearMissTrigger", move.carBody), 6, true);
			move.NOSLights = Hidden(New("NOSLights", car));
			move.headLightL = New("HeadLightL", car, -0.6f, 0.75f, 2).AddComponent<Light>();
			move.headLightR = New("HeadLightR", car, 0.6f, 0.75f, 2).AddComponent<Light>();
			// A range of 0 replaces the Light default of 10.
			move.headLightL.range = move.headLightR.range = 0;
			move.brakeSound = Add<AudioSource>("BrakeSound", car);
			move.hornSound = Add<AudioSource>("HornSound", car);
			move.NOSSound = Add<AudioSource>("NOSSound", car);
			move.crashClips = Named<AudioClip>("Crash1", "Crash2");
			move.wheelPos = new[] { New("WheelPosL", car, -0.8f, 0, -1.5f).transform, New("WheelPosR", car, 0.8f, 0, -1.5f).transform };
			move.tireRenderer = new[] { Add<TrailRenderer>("TrailL", car), Add<TrailRenderer>("TrailR", car) };
			move.tireRenderer[0].enabled = move.tireRenderer[1].enabled = false;
			move.brakeSprite = brakeSprite;
			move.RoadObj = game.allTerrains[0];
			move.nosBtn = nosBtn;
			move.NOSPanel = nosPanel;
			move.TopSpeedPanel = topSpeedPanel;
			move.nearMissTxt = nearMissTxt;
			move.topSpeedTimeTxt = topSpeedTxt;
			move.NOSSlider = nosSlider;
			move.soundBtn = game.soundBtn;
			// i = 0 and 1 are the front wheels at z 1.5, and i = 2 and 3 the rear wheels at z
			// -1.5. Even i is the left side at x -0.8; odd i is the right side at 0.8.
			for (int i = 0; i < 4; i++)
				New("Wheel" + i, car, i % 2 == 0 ? -0.8f : 0.8f, 0.4f, i < 2 ? 1.5f : -1.5f).AddComponent<wheelRot>();
			return Hidden(car);
		}
		game.P1 = PlayerCar("P1");
		game.P2 = PlayerCar("P2");
		game.P3 = PlayerCar("P3");
	}
}
