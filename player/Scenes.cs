// The game's scenes, built in code as the scene files would hold them: the game's own components on
// GameObjects with their serialized fields set, references between objects being the real objects.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Player.Kit;

namespace Player
{
	/// <summary>
	/// Builds each scene's objects in code and registers each builder under its scene name.
	/// </summary>
	static class Scenes
	{
		public const string Loading = "Loading";

		/// <summary>
		/// The registered names are the scene names that loads ask for, so they must match those
		/// exactly.
		/// </summary>
		public static void Register()
		{
			SceneManager.Register(Loading, BuildLoading);
			SceneManager.Register("MainScene", BuildMain);
			SceneManager.Register("chooseCharacter", BuildChooseCharacter);
		}

		// ---------------------------------------------------------------- loading scene

		static void BuildLoading()
		{
			GameObject init = Root("GameInit");
			init.AddComponent<GameInit>();

			GameObject heyzap = Root("HeyZap");
			heyzap.AddComponent<HeyZapInit>().HeyZapId = "publisher-id";

			GameObject canvas = Root("LoadingCanvas");
			canvas.AddComponent<Canvas>();
			Text("Title", canvas, "Loading");
			Slider bar = Slider("ProgressBar", canvas);
			GameObject promo = Go("TelbetorPromo", canvas);
			promo.AddComponent<TelbetorPromoDelegate>();
			LoadingIndicator li = canvas.AddComponent<LoadingIndicator>();
			Set(li, "progressBar", bar);
			// The loading screen's time is bounded below by 2 and above by 4 (useMaxLoadingTime).
			Set(li, "minLoadingTime", 2f);
			li.useMaxLoadingTime = true;
			li.maxLoadingTime = 4f;
			li.onLoadingComplete = new UnityEvent();
			// Once loading completes, the indicator removes itself.
			li.onLoadingComplete.AddListener(li.DestroySelf);

			// These are switched on only after every field is set.
			init.SetActive(true);
			heyzap.SetActive(true);
			canvas.SetActive(true);
		}

		// ---------------------------------------------------------------- chooseCharacter

		/// <summary>GameMenu.chooseCharacter loads this scene; nothing in the code builds on it.</summary>
		static void BuildChooseCharacter()
		{
			GameObject cam = Root("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			GameObject canvas = Root("Canvas");
			canvas.AddComponent<Canvas>();
			Text("Title", canvas, "chooseCharacter");
			cam.SetActive(true);
			canvas.SetActive(true);
		}

		// ---------------------------------------------------------------- MainScene

		static CharacterGroup[] shipGroups;
		static TrailSystem trailSystem;

		/// <summary>
		/// Builds MainScene. All references are filled in before any root is switched on, so each
		/// Awake finds its fields already set.
		/// </summary>
		static void BuildMain()
		{
			var roots = new List<GameObject>();
			// Every top-level object goes through R, so the order of the R calls is the order the
			// final loop switches them on. Objects made under a root wake with that root.
			GameObject R(string name) { GameObject r = Root(name); roots.Add(r); return r; }

			RenderSettings.fogStartDistance = 300f;
			RenderSettings.fogEndDistance = 600f;

			// ---- these two stay across loads, so they are roots; statistics wake first
			R("StatisticsData").AddComponent<StatisticsData>().startGemsAmount = 100;
			R("FreeGiftSystem").AddComponent<FreeGiftSystem>();

			// ---- systems (each on its own object: some switch or destroy their own object)
			GameObject systems = R("Systems");
			// Puts component T on its own child of Systems and returns it.
			T Sys<T>(string name) where T : Component => Go(name, systems).AddComponent<T>();

			BuildAudio(Go("AudioManager", systems));
			TutorialManager tutorial = Sys<TutorialManager>("TutorialManager");
			tutorial.tutorialChunk = Prefabs.TutorialChunk;
			tutorial.tutorialUI = Prefabs.MakeUi("TutorialUI");
			Text("Hint", tutorial.tutorialUI, "Drag to steer");
			tutorial.tutorialUI.AddComponent<FadeUiOnTouch>();
			tutorial.tutorialFade = Prefabs.MakeUi("TutorialFade");
			tutorial.tutorialFade.AddComponent<Image>();
			Prefabs.Tween(tutorial.tutorialFade, "fade", 1f);
			// The fade is gone when its animation ends: resetTutorial waits for that to start the run again.
			tutorial.tutorialFade.AddComponent<DestroyWithDelay>().delay = 1f;

			Sys<IAPPurchaser>("IAPPurchaser");
			DowngradeGraphics dg = Sys<DowngradeGraphics>("DowngradeGraphics");
			// There are five profiles, and the loop below fills all five. The array size, the loop
			// bound and profiles.Length must stay equal.
			dg.settings = new GraphicSettings[5];
			// A higher index is a lower-cost profile.
			string[] profiles = { "Ultra", "High", "Medium", "Low", "Very low" };
			for (int i = 0; i < 5; i++)
			{
				GraphicSettings g = Asset<GraphicSettings>(profiles[i]);
				// Each step down raises minFPS by 8, cuts renderDistance by 150 and cuts the
				// resolution scale by 0.125. Ultra gets 20 / 900 / 1.0; "Very low" gets 52 / 300 /
				// 0.5.
				g.minFPS = 20 + 8 * i;
				g.renderDistance = 900 - 150 * i;
				g.targetFrameRate = 60;
				g.resolutionMultiplier = new Vector2(1f - 0.125f * i, 1f - 0.125f * i);
				dg.settings[i] = g;
			}
			Sys<GameAnalyticsManager>("GameAnalyticsManager");
			Sys<GameCenterController>("GameCenterController");
			Sys<NotificationsSystem>("NotificationsSystem");
			Sys<ShowInterstitial>("ShowInterstitial");
			Sys<IncentivizedAd>("IncentivizedAd").rewardInGems = 25;
			Sys<ParticleController>("ParticleController");
			// The experience queue: it clears a rank-up saved from an earlier session once ScreenManager shows it.
			Sys<AddExperience>("AddExperience");
			LevelColors colors = Sys<LevelColors>("LevelColors");
			colors.colors = new List<Color> { new Color(0.2f, 0.6f, 1f), new Color(1f, 0.4f, 0.3f), new Color(0.4f, 1f, 0.5f), new Color(1f, 0.9f, 0.3f), new Color(0.8f, 0.4f, 1f), new Color(1f, 0.6f, 0.1f) };

			RankSystem ranks = Sys<RankSystem>("RankSystem");
			ranks.icons = new List<Sprite>();
			// There are ten icons: index 0 is "rank1" and index 9 is "rank10".
			for (int i = 1; i <= 10; i++) ranks.icons.Add(Sprite("rank" + i));

			ChallengeDispatcher challenges = Sys<ChallengeDispatcher>("ChallengeDispatcher");

			CharactersHolder holder = Sys<CharactersHolder>("CharactersHolder");
			// This must come before BuildMenu. BuildShipsPage reads shipGroups[1], and would throw
			// if shipGroups were still unset.
			shipGroups = BuildShips();
			holder.charGroups = shipGroups;

			// This must also come before BuildMenu: BuildTrailsPage hands trailSystem to the
			// TrailMaterialSpawner.
			TrailSystem trails = trailSystem = Sys<TrailSystem>("TrailSystem");
			trails.trailsGroup = BuildTrails();
			trails.ingameTrailMaterial = Mat("ingameTrail");
			trails.trailSelectMaterial = Mat("trailSelect");
			// This is the same index BuildTrails marks unlocked (i == 1). Trail 0 is the premium
			// one.
			trails.unlockedByDefault = 1;

			BuildCps(Go("CPS", systems));

			// ---- player, camera, world
			GameObject player = R("Player");
			PlayerController pc = BuildPlayer(player);

			GameObject rig = R("CameraRig");
			GameObject camObj = Go("Main Camera", rig);
			camObj.tag = "MainCamera";
			camObj.transform.localPosition = new Vector3(0, 6, 12);
			camObj.AddComponent<Camera>();
			camObj.AddComponent<BackroundToFogColor>();
			camObj.AddComponent<ScreenshotSaver>();
			FollowPlayer follow = rig.AddComponent<FollowPlayer>();
			pc.followCamera = follow;
			follow.reviveBackwardAnimation = Curve();
			follow.reviveForwardAnimation = Curve();
			CameraMenuAnimation camAnim = rig.AddComponent<CameraMenuAnimation>();
			camAnim.minimalPosition = new Vector3(-2, 2, -4);
			camAnim.maximalPosition = new Vector3(2, 4, 4);
			camAnim.minimalRotation = new Vector3(5, -20, 0);
			camAnim.maximalRotation = new Vector3(20, 20, 0);
			camAnim.menuRotationSpeed = 1f;
			camAnim.gameplayPosition = new Vector3(0, 4, 0);
			camAnim.gameplayRotation = new Vector3(15, 0, 0);
			camAnim.sceneSwitchCurve = Curve();
			camAnim.sceneSwitchDuration = 1f;

			GameObject world = R("CurvedWorld");
			VacuumShaders.CurvedWorld.CurvedWorld_Controller curved = world.AddComponent<VacuumShaders.CurvedWorld.CurvedWorld_Controller>();
			world.AddComponent<CurvedWorldAnimator>();

			GameObject level = R("LevelSpawner");
			LevelSpawner spawner = level.AddComponent<LevelSpawner>();
			spawner.startingChunk = Prefabs.StartChunk;
			spawner.difficulties = new List<Difficulty>();
			spawner.zonesNames = new List<string>();
			// There are six names, one per zone index 0 to 5.
			string[] zoneNames = { "Blue Canyon", "Red Desert", "Green Valley", "Golden Coast", "Violet Peaks", "Orange Storm" };
			for (int z = 0; z < Prefabs.Zones; z++)
			{
				// Zone z starts at z × ZoneLength, so zone 2 starts at 2 × ZoneLength. Zone 0 has
				// no gate, and zone z uses Gates[z - 1], so Gates needs at least Zones - 1
				// entries.
				spawner.difficulties.Add(new Difficulty { distanceNeeded = z * Prefabs.ZoneLength, gate = z > 0 ? Prefabs.Gates[z - 1] : null, reviveChunk = Prefabs.ReviveChunk });
			}
			// ChallengesLists names up to six zones (clamped to 0..5).
			spawner.zonesNames.AddRange(zoneNames);
			spawner.mirrorAnimationsRange = 200f;
			challenges.levelSpawner = spawner;

			GameObject filler = Go("Filler", level);
			// The box is centred at z 50 with depth 100, so it spans z 0 to 100. It is 24 wide (x
			// −12 to 12), with its top at y 0.
			Box("FillerFloor", filler, new Vector3(0, -0.5f, 50), new Vector3(24, 1, 100), "floor");

			GameObject indicators = R("ScoreIndicators");
			// Markers stand score × scoreInterval behind it, and the score counts from the player's start.
			indicators.transform.position = new Vector3(0, 0, player.transform.position.z);
			ScoreIndicatorsManager sim = indicators.AddComponent<ScoreIndicatorsManager>();
			sim.prefab = Prefabs.ScoreIndicator;

			// ---- gameplay canvas: score counter, pop-ups, revive screens
			GameObject gameplay = R("GameplayCanvas");
			gameplay.AddComponent<Canvas>();
			gameplay.AddComponent<GraphicRaycaster>();
			Text scoreCounter = Text("ScoreCounter", gameplay, "0", false);
			Prefabs.Tween(scoreCounter.gameObject, "moveIn");
			sim.scoreIndicatorText = Text("ScoreIndicatorText", gameplay, "", false);
			// The label fades out each time a marker shows it, then switches itself off.
			FadeUI labelFade = sim.scoreIndicatorText.gameObject.AddComponent<FadeUI>();
			labelFade.duration = 2f;
			labelFade.doOnComplete = new UnityEvent();
			labelFade.doOnComplete.AddListener(() => labelFade.gameObject.SetActive(false));
			labelFade.doOnReversedComplete = new UnityEvent();
			GameplayCanvasController gcc = gameplay.AddComponent<GameplayCanvasController>();
			BuildPopups(gcc);
			BuildRevive(Ui("Revive", gameplay));

			// ---- the menu canvas
			GameObject canvas = R("Canvas");
			BuildMenu(canvas);
			GameObject events = R("EventSystem");
			// OnAnyUIClicked gets the EventSystem that sits on its own object.
			events.AddComponent<OnAnyUIClicked>().touchHandler = events.AddComponent<UnityEngine.EventSystems.EventSystem>();

			// ---- the game manager (woken last: its Awake asks TutorialManager and PlayerController)
			GameObject gmObj = R("GameManager");
			GameManager gm = gmObj.AddComponent<GameManager>();
			gm.player = player;
			gm.cameraTransform = rig;
			gm.cController = curved;
			gm.scoreCounter = scoreCounter;
			gm.scoreIndicators = sim;
			gm.framerate = 60;
			gm.defaultBannerHeight = 150;
			gm.premiumRewardGems = 500;
			// This must match the flat ship order in BuildShips: premium ships at 0 and 1, so 2 is
			// "Dart", the free one.
			gm.defaultUnlockedCharacterIndex = 2;
			gm.filler = filler;
			gm.currencyMeshObject = Prefabs.GemMesh;
			gm.currencyMirrorMeshObject = Prefabs.GemMirrorMesh;
			gm.currencyParticleObject = Prefabs.GemParticles;

			// Awake order, as the project's script execution order puts it.
			foreach (GameObject r in roots)
			{
				r.SetActive(true);
			}
		}

		static void BuildAudio(GameObject go)
		{
			// One mixer group serves every source below and the obstacles' sound settings.
			UnityEngine.Audio.AudioMixer mixer = new UnityEngine.Audio.AudioMixer { name = "Mixer" };
			UnityEngine.Audio.AudioMixerGroup group = new UnityEngine.Audio.AudioMixerGroup { name = "Master", audioMixer = mixer };
			AudioSource Source(string name)
			{
				AudioSource src = Go(name, go).AddComponent<AudioSource>();
				src.outputAudioMixerGroup = group;
				return src;
			}
			AudioManager.Sfx Sfx(string key) => new AudioManager.Sfx { key = key, sound = Clip(key, 0.5f), minPitch = 1f, maxPitch = 1.5f };
			AudioManager a = go.AddComponent<AudioManager>();
			a.gameAudio = Source("GameAudio");
			a.barrelRollSource = Source("BarrelRoll");
			a.menuAudio = Source("MenuAudio");
			a.sfxAudio = Source("Sfx");
			a.sfxAudioPitch = Source("SfxPitch");
			a.currencyAudioPitch = Source("CurrencyPitch");
			a.sfxAudioCont = Source("SfxCont");
			a.sfxAudioScoreIndicator = Source("SfxScoreIndicator");
			a.reviveSound = Source("Revive");
			a.reviveSound.clip = Clip("revive", 3f);
			string[] menuKeys = { "menusweep", "mainmenusweepin", "xpbar", "ticker", "characterunlocking", "rankup", "click", "gift", "buttonpress", "shuffleon", "shuffleoff" };
			string[] gameKeys = { "currencypickup", "challengenotifier", "crash", "zone" };
			foreach (string k in menuKeys) a.sfxsMenu.Add(Sfx(k));
			foreach (string k in gameKeys) a.sfxsGameplay.Add(Sfx(k));
			// Three of each: indicator sounds, barrel rolls, run starts, ambients and tracks.
			for (int i = 0; i < 3; i++)
			{
				a.indicatorSounds.Add(Clip("indicator" + i, 1f));
				a.barrelRolls.Add(Sfx("barrelroll" + i));
				a.runStarts.Add(Sfx("runstart" + i));
				a.ambients.Add(new AudioManager.Ambient { ambient = Clip("ambient" + i, 30f), ambientCue = 5f });
				a.tracks.Add(new AudioManager.Track { trackStart = Clip("trackStart" + i, 20f), trackEnd = Clip("trackEnd" + i, 60f) });
			}
			a.currencyPitchIncrease = 0.05f;
			// The obstacles' SoundControllers (movingObstacle) take these when their chunk is laid.
			a.gameplaySoundsSettings.Add(new AudioManager.SoundSettings { mixerGroup = group, minDistance = 5, maxDistance = 60, pitchMin = 0.9f, pitchMax = 1.1f, useSpatialBlendCurve = true, spatialBlendCurve = Curve(), volumeCurve = Curve(), randomSounds = new List<AudioClip> { Clip("obstacle0", 1f), Clip("obstacle1", 1f) } });
		}

		static CharacterGroup[] BuildShips()
		{
			CharacterGroup Group(string name, Color color, bool buy, params GameObject[] ships)
			{
				CharacterGroup g = Asset<CharacterGroup>(name);
				g.groupName = name;
				g.textColor = color;
				g.canBeBought = buy;
				g.lockedShipMaterial = Mat("locked");
				g.charactersList = new List<GameObject>(ships);
				return g;
			}
			// The premium pair first, so the free default ship is list index 2 (group 1, ship 0).
			return new[]
			{
				Group("premium", new Color(1f, 0.3f, 0.5f), false,
					Prefabs.Ship("Royal", "premium ship", false, premium: true),
					Prefabs.Ship("Crown", "premium ship", false, premium: true)),
				Group("common", Color.white, true,
					Prefabs.Ship("Dart", "free", true),
					Prefabs.Ship("Like", "like us to unlock", false, like: true),
					Prefabs.Ship("Follow", "follow us to unlock", false, follow: true),
					Prefabs.Ship("Arrow", "win it with gems", false),
					Prefabs.Ship("Comet", "win it with gems", false)),
				Group("rare", new Color(0.3f, 0.7f, 1f), true,
					Prefabs.Ship("Falcon", "win it with gems", false)),
				Group("epic", new Color(1f, 0.6f, 0.1f), true,
					Prefabs.Ship("Nova", "win it with gems", false)),
				Group("ranks", new Color(1f, 0.8f, 0.2f), false,
					Prefabs.Ship("Cadet", "reach rank 5", false),
					Prefabs.Ship("Captain", "reach rank 10", false)),
				Group("secrets", new Color(0.6f, 0.3f, 1f), false,
					Prefabs.Ship("Ghost", "secret", false),
					Prefabs.Ship("Shadow", "secret", false)),
			};
		}

		static TrailsGroup BuildTrails()
		{
			TrailsGroup g = Asset<TrailsGroup>("Trails");
			// Eight trails, one per colour. Trail i uses colour c[i] and the icon "trailIcon" + i.
			Color[] c = { Color.white, new Color(0f, 1f, 1f), new Color(1f, 0f, 1f), new Color(1f, 0.92f, 0.016f), Color.green, Color.red, Color.blue, new Color(1f, 0.5f, 0f) };
			for (int i = 0; i < c.Length; i++)
			{
				// Only trail 1 starts unlocked, and only trail 0 is premium.
				g.list.Add(new TrailsGroup.TrailStruct { trailPrefab = Prefabs.Trail("Trail" + i, c[i]), icon = Tex("trailIcon" + i), unlocked = i == 1, premium = i == 0 });
			}
			return g;
		}

		static void BuildCps(GameObject go)
		{
			CPS cps = go.AddComponent<CPS>();
			cps.maskingObject = Ui("CpsMask", go);
			cps.maskingImage = cps.maskingObject.AddComponent<Image>();
			cps.materialToUse = Mat("cps");
			cps.videoPlayer = go.AddComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
			cps.videoDisplay = Ui<RenderHeads.Media.AVProVideo.DisplayUGUI>("CpsVideo", cps.maskingObject);
			// The promo list server stand-in on 127.0.0.1; the S3 stand-in reads the bucket from its
			// folder beside the build (AmazonS3Client.localBucketFolder).
			cps.cpsUrl = PromoListServer.Start();
			// The list names games by tag ("gi"); this game's own entry is the one with its own tag.
			cps.cpsGameId = cps.cpsGameTag;
		}

		static PlayerController BuildPlayer(GameObject player)
		{
			player.tag = "Player";
			player.transform.position = new Vector3(0, 1.5f, -20);
			player.AddComponent<Rigidbody>();
			// A trigger for gems, gates and markers, and a solid box that hits obstacles.
			Trigger(player, new Vector3(1, 0.5f, 2));
			// Same size as the trigger, so pickups and hits share one outline.
			player.AddComponent<BoxCollider>().size = new Vector3(1, 0.5f, 2);
			GameObject ship = Go("ship", player);
			Go("Mesh", ship);
			Go("Trail", ship);
			GameObject mirror = Go("mirror", player);
			// The mirror hangs 5 below the ship and is flipped on y (scale −1).
			mirror.transform.localPosition = new Vector3(0, -5f, 0);
			mirror.transform.localScale = new Vector3(1, -1, 1);
			Go("Mesh", mirror);
			Go("Trail", mirror);
			PlayerController pc = player.AddComponent<PlayerController>();
			pc.ship = ship.transform;
			pc.mirror = mirror.transform;
			pc.moveInCurve = Curve();
			pc.moveOutCurve = Curve();
			pc.BarrelRollCurve = Curve();
			return pc;
		}

		static void BuildPopups(GameplayCanvasController gcc)
		{
			GameObject Popup(string name)
			{
				GameObject p = Prefabs.MakeUi(name);
				GameObject inner = Ui("Panel", p);
				inner.AddComponent<Image>();
				ChallengeCompleted cc = inner.AddComponent<ChallengeCompleted>();
				cc.description = Text("Description", inner);
				cc.number = Text("Number", inner);
				Prefabs.Tween(inner, "moveIn");
				Prefabs.Tween(inner, "moveOut");
				return p;
			}
			gcc.smallPopUpPrefab = Popup("SmallPopUp");
			// The small pop-up is kept switched off.
			gcc.smallPopUpPrefab.SetActive(false);
			// iPhone X uses the same small pop-up.
			gcc.smallPopUpIphoneXPrefab = gcc.smallPopUpPrefab;
			gcc.bigPopUpPrefab = Popup("BigPopUp");
			gcc.bigPopUpPrefab.SetActive(false);
			gcc.lastChallenge = Ui("LastChallenge", gcc.gameObject, false);
			Text("Text", gcc.lastChallenge, "All challenges done");
			gcc.fadePrefab = Prefabs.MakeUi("Fade");
			gcc.fadePrefab.AddComponent<Image>();
			gcc.fadePrefab.SetActive(false);
			Prefabs.Tween(gcc.fadePrefab, "fadeIn", 0.5f);
			Prefabs.Tween(gcc.fadePrefab, "fadeOut", 0.5f);
		}

		static void BuildRevive(GameObject root)
		{
			ReviveController rc = root.AddComponent<ReviveController>();
			GameObject Screen(string name) { GameObject s = Ui(name, root, false); s.AddComponent<Image>(); return s; }
			rc.videoScreen = Screen("VideoScreen");
			rc.currencyScreen = Screen("CurrencyScreen");
			rc.scoreScreen = Screen("ScoreScreen");
			rc.challengeScreen = Screen("ChallengeScreen");
			rc.countdownObject = Screen("Countdown");
			Text("Text", rc.countdownObject, "3");

			SetChallengeBar challengeBar = rc.challengeScreen.AddComponent<SetChallengeBar>();
			challengeBar.description = Text("Challenge", rc.challengeScreen);
			challengeBar.progress = Slider("ChallengeProgress", rc.challengeScreen);
			// Puts a ReviveObject carrying the given option on the button and returns its
			// changeState for a listener. Here 2 is used for video and pay, 1 for skip.
			UnityAction Revive(Component button, int option) { ReviveObject o = button.gameObject.AddComponent<ReviveObject>(); o.reviveOption = option; return o.changeState; }

			PlayVideoForRevive video = Button("WatchVideo", rc.videoScreen, "Revive").gameObject.AddComponent<PlayVideoForRevive>();
			video.videoIcon = Ui("VideoIcon", video.gameObject);
			video.afterVideoSeen = new UnityEvent();
			// The revive state is set before the screen is hidden; the listeners run in the order
			// they were added.
			video.afterVideoSeen.AddListener(Revive(video, 2));
			video.afterVideoSeen.AddListener(rc.hideScreen);
			Button videoButton = video.GetComponent<Button>();
			videoButton.onClick.AddListener(video.watchVideo);

			// The label takes revivePrice once, at build time. A later change to the price leaves
			// the text as it was.
			PayForRevive pay = Button("Pay", rc.currencyScreen, rc.revivePrice + " gems").gameObject.AddComponent<PayForRevive>();
			pay.onPayed = new UnityEvent();
			pay.onPayed.AddListener(Revive(pay, 2));
			pay.onPayed.AddListener(rc.hideScreen);
			pay.GetComponent<Button>().onClick.AddListener(pay.pay);

			foreach (GameObject s in new[] { rc.videoScreen, rc.currencyScreen })
			{
				Button skip = Button("Skip", s, "No thanks");
				skip.gameObject.AddComponent<ReviveSkipButton>();
				skip.onClick.AddListener(Revive(skip, 1));
				skip.onClick.AddListener(rc.hideScreen);
			}
			foreach (GameObject s in new[] { rc.scoreScreen, rc.challengeScreen })
			{
				ReviveInfo info = s.AddComponent<ReviveInfo>();
				info.score = new[] { Text("Score", s) };
				info.closeToHighscore = Text("CloseToHighscore", s);
				info.raycast = s.AddComponent<GraphicRaycaster>();
			}
			rc.hideScreenEvent = new UnityEvent();
			// Hides every revive screen. This runs through hideScreenEvent, apart from the
			// per-button listeners.
			rc.hideScreenEvent.AddListener(() =>
			{
				rc.videoScreen.SetActive(false);
				rc.currencyScreen.SetActive(false);
				rc.scoreScreen.SetActive(false);
				rc.challengeScreen.SetActive(false);
			});
		}

		static void BuildMenu(GameObject canvas)
		{
			canvas.AddComponent<Canvas>();
			canvas.AddComponent<GraphicRaycaster>();

			// background
			GameObject bg = Ui("Background", canvas);
			bg.AddComponent<Image>();
			bg.AddComponent<BackgroundSet>();

			// pages of the menu, scrolled by the nav bar (menuScreen): 0 trails, 1 ships, 2 main, 3 stats, 4 settings
			GameObject menuObj = Ui("Menu", canvas);
			GameMenu menu = menuObj.AddComponent<GameMenu>();
			menuObj.AddComponent<ShowBanner>();
			GameObject pages = Ui("Pages", menuObj);
			GameObject trailsPage = Ui("Trails", pages);
			GameObject ships = Ui("Ships", pages);
			GameObject main = Ui("Main", pages);
			BuildStatsPage(Ui("Stats", pages));
			BuildSettingsPage(Ui("Settings", pages));

			menu.lastScore = Text("LastScore", main, "0");
			menu.bestScore = Text("BestScore", main, "0");
			Prefabs.Tween(menu.bestScore.gameObject, "bestScore");
			GameObject newBest = Ui("NewBest", menu.bestScore.gameObject, false);
			newBest.AddComponent<ParticleSystem>();
			menu.newBestParticles = newBest;
			menu.fade = Ui("Fade", main, false);
			menu.screenSh = BuildShare(main);

			// challenge panel
			menu.challengePanel = Ui("ChallengePanel", main);
			ChallengePanel panel = menu.challengePanel.AddComponent<ChallengePanel>();
			panel.description = Text("Description", menu.challengePanel);
			panel.number = Text("Number", menu.challengePanel);
			ChallengeProgressBar cpb = menu.challengePanel.AddComponent<ChallengeProgressBar>();
			cpb.challengeProgress = Slider("Progress", menu.challengePanel);
			// The panel slides in (and out on Play, within HideMenu's delay); the bar animates once the move-in has ended.
			AnimateAnchoredUI panelIn = menu.challengePanel.AddComponent<AnimateAnchoredUI>();
			panelIn.startPosition = new Vector3(0, -600, 0);
			panelIn.duration = 0.5f;
			panelIn.useOnComplete = true;
			panelIn.onComplete = new UnityEvent();
			panelIn.onComplete.AddListener(() => cpb.setMoveInEnded(true));
			Button skipChallenge = Button("SkipChallenge", menu.challengePanel, "Skip");
			skipChallenge.onClick.AddListener(menu.progressChallenges);
			// On the panel, which stays active: it shows or hides the button every frame.
			menu.challengePanel.AddComponent<SkipButton>().skipButton = skipChallenge.gameObject;
			menu.doneChallengePanel = Ui("DoneChallengePanel", main, false);
			Text("Text", menu.doneChallengePanel, "All challenges completed");

			// news bar
			GameObject news = Ui("NewsBar", main);
			HideNewsBar hideNews = news.AddComponent<HideNewsBar>();
			NewsSpawn spawn = news.AddComponent<NewsSpawn>();
			BuildNews(spawn, news);

			// play
			HideMenu hide = canvas.AddComponent<HideMenu>();
			Button play = Button("Play", main, "Tap to play");
			play.onClick.AddListener(hide.hide);
			hide.hideNews = hideNews;
			// BuildNews must run first (see above). FindBar returns null when no bar has that
			// type, and GetComponent would then throw.
			hide.openGift = FindBar(spawn, NewsBarBehaviourType.OpenGift).GetComponent<Button>();
			// Play rewinds the challenge panel's slide-in, so it can slide in again.
			hide.animationsToRewind = new[] { panelIn };
			hide.dotweensToRewind = new DOTweenAnimation[0];
			hide.gameObjects = new GameObject[0];

			// ships and trails pages
			BuildShipsPage(ships);
			MenuManager mm = BuildTrailsPage(trailsPage);

			// nav bar
			GameObject nav = Ui("NavBar", menuObj);
			// The bar rests on the main page (2 of 4 steps).
			nav.AddComponent<Scrollbar>().value = 0.5f;
			nav.AddComponent<ScrollViewLocker>().numberOfSteps = 4;
			string[] pageNames = { "Trails", "Ships", "Main", "Stats", "Settings" };
			for (int i = 0; i < pageNames.Length; i++)
			{
				// The lambda needs a copy of i. A for loop has one shared variable, so without the
				// copy every button would scroll to page 5.
				int page = i;
				Button b = Button(pageNames[i] + "Button", nav);
				b.onClick.AddListener(() => ScrollViewLocker.instance.rewriteValue(page));
			}

			// top bar
			GameObject top = Ui("TopBar", canvas);
			TopBar tb = top.AddComponent<TopBar>();
			top.AddComponent<FadeTopBar>();
			GameObject topAnim = Ui("Content", top);
			// The top bar's content gets a canvas of its own.
			topAnim.AddComponent<Canvas>();
			topAnim.AddComponent<TopBarProgressBar>();
			topAnim.AddComponent<AnimateAnchoredUI>();
			PlaySound sweep = topAnim.AddComponent<PlaySound>();
			sweep.trigger = true;
			sweep.soundKey = "menusweep";
			tb.currency = Text("Gems", topAnim, "0");
			tb.gemsIcon = Ui("GemsIcon", topAnim).transform;
			tb.experience = Slider("Experience", topAnim);
			tb.expHandle = Ui("Handle", tb.experience.gameObject).transform;
			// The handle's image is the only one HideHandle switches.
			tb.experience.gameObject.AddComponent<HideHandle>().images = new[] { tb.expHandle.gameObject.AddComponent<Image>() };
			tb.rank = Text("Rank", topAnim, "1");
			tb.progress = Text("Progress", topAnim, "0 / 1000");
			GameObject particles = Ui("ScoreParticles", topAnim);
			particles.AddComponent<ScoreParticleController>();
			ParticleAttractor attractor = Ui("Attractor", particles).AddComponent<ParticleAttractor>();
			attractor.target = tb.expHandle;
			attractor.gameObject.AddComponent<ParticleSystem>();

			// full-screen pop-ups
			GameObject sm = Ui("ScreenManager", canvas);
			Image block = sm.AddComponent<Image>();
			// The blocking image starts hidden.
			block.enabled = false;
			ScreenManager screens = sm.AddComponent<ScreenManager>();
			// The slot is a sibling of ScreenManager on the menu canvas. The gem shop and
			// ScreenManager put screens there.
			screens.fullScreenSlot = Ui("FullScreenSlot", canvas).transform;
			screens.menuManager = mm;
			BuildScreens(screens);
			BuildGemShop(screens, tb);
		}

		static SaveScreenshot BuildShare(GameObject main)
		{
			GameObject share = Ui("Share", main, false);
			// Its own camera (RequireComponent), on only while it renders the share picture.
			SaveScreenshot save = Root("ShareCamera").AddComponent<SaveScreenshot>();
			save.screenshotSlot = Ui<RawImage>("Screenshot", share);
			save.score = Text("Score", share);
			return save;
		}

		static void BuildStatsPage(GameObject page)
		{
			StatsScreen screen = page.AddComponent<StatsScreen>();
			// One text per enum value, so a new StatData member gets a text without any change
			// here.
			foreach (StatsDataToText.StatData d in System.Enum.GetValues(typeof(StatsDataToText.StatData)))
			{
				Text("Stat_" + d, page, "0").gameObject.AddComponent<StatsDataToText>().data = d;
			}
			foreach (SetStatValues.pieChartStats s in System.Enum.GetValues(typeof(SetStatValues.pieChartStats)))
			{
				Text("Pie_" + s, page, "0").gameObject.AddComponent<SetStatValues>().stat = s;
			}
			GameObject graph = Ui("AverageScoreGraph", page);
			screen.averageScoreGraph = graph;
			// LineGraphController spreads the runs over the width by their count less one: it needs two.
			screen.minimalRunsAmountForAverageScoreGraph = 2;
			// The line is 800 × 400; the dots and the average line share the graph object.
			LineGraphController lg = graph.AddComponent<LineGraphController>();
			Ui<UnityEngine.UI.Extensions.UILineRenderer>("Line", graph).rectTransform.sizeDelta = new Vector2(800, 400);
			DotsSpawn dots = Ui<DotsSpawn>("Dots", graph);
			dots.dotPrefab = Prefabs.MakeUi("Dot");
			dots.dotPrefab.AddComponent<Image>();
			lg.highest = dots.highest = Text("Highest", graph);
			lg.avgLine = Ui<Image>("AverageLine", graph).rectTransform;
			lg.avgText = Text("Average", lg.avgLine.gameObject);
			GameObject summary = Ui("Summary", page);
			summary.AddComponent<SummaryProgress>().percent = Text("Percent", summary, "0%");
			Button("Leaderboard", page, "Leaderboard").onClick.AddListener(() => GameMenu.instance.showLeaderboard());
		}

		static void BuildSettingsPage(GameObject page)
		{
			SettingController s = page.AddComponent<SettingController>();
			s.music = Ui<Toggle>("Music", page);
			s.music.isOn = true;
			s.sounds = Ui<Toggle>("Sounds", page);
			s.sounds.isOn = true;
			s.sensitivitySlider = Slider("Sensitivity", page);
			// As the scene holds it: the game's sensitivity range (GameManager.min/maxSensitivity) at 1. Below
			// 0.5, SettingController.Start's minValue would move it and save 0.5 over the saved setting.
			s.sensitivitySlider.maxValue = 1.5f;
			s.sensitivitySlider.minValue = 0.5f;
			// The range goes first, so this value is clamped against the final 0.5 to 1.5 range
			// rather than the slider's default one.
			s.sensitivitySlider.value = 1f;
			// Listeners are added only after isOn and value are set above. Those build-time
			// assignments therefore call none of the handlers.
			s.music.onValueChanged.AddListener(s.toogleMusic);
			s.sounds.onValueChanged.AddListener(s.toogleSound);
			s.sensitivitySlider.onValueChanged.AddListener(s.setSensitivity);
			Button goPremium = Button("GoPremium", page, "Go premium");
			goPremium.onClick.AddListener(() => ScreenManager.instance.showGoPremiumScreen());
			s.goPremiumButton = goPremium.gameObject;
			Button("RestorePurchases", page, "Restore purchases").onClick.AddListener(s.restorePurchases);

			DowngradeGraphicsController graphics = Ui<DowngradeGraphicsController>("Graphics", page);
			graphics.currentText = Text("Text", graphics.gameObject);
			Button("Up", graphics.gameObject, "Up").onClick.AddListener(graphics.upgradeGraphics);
			Button("Down", graphics.gameObject, "Down").onClick.AddListener(graphics.downgradeGraphics);
			// A button for each language of Resources/I2Languages.json.
			GameObject languages = Ui("Language", page);
			foreach (string language in new[] { "English", "German" })
			{
				I2.Loc.SetLanguage set = Button(language, languages, language).gameObject.AddComponent<I2.Loc.SetLanguage>();
				set._Language = language;
				set.GetComponent<Button>().onClick.AddListener(set.ApplyLanguage);
			}
		}

		static void BuildShipsPage(GameObject page)
		{
			ScrollRect scroll = page.AddComponent<ScrollRect>();
			RectTransform viewport = Ui("Viewport", page).GetComponent<RectTransform>();
			viewport.sizeDelta = new Vector2(1080, 1400);
			RectTransform content = Ui("Content", viewport.gameObject).GetComponent<RectTransform>();
			scroll.viewport = viewport;
			scroll.content = content;
			content.gameObject.AddComponent<VerticalLayoutGroup>();
			content.gameObject.AddComponent<ContentSizeFitter>();
			CharacterSelectionManager csm = page.AddComponent<CharacterSelectionManager>();
			scroll.onValueChanged.AddListener(csm.onMoved);
			csm.content = content;
			csm.center = Ui("Center", page).GetComponent<RectTransform>();
			csm.randomToggle = Ui<Toggle>("Random", page);
			csm.randomToggle.onValueChanged.AddListener(csm.setRandom);
			csm.minlocalCharacterScale = 0.6f;
			csm.maxlocalCharacterScale = 1f;
			// the snap reaches half a slot (in the canvas' pixels): the list comes to rest on the nearest ship
			csm.snappingRange = csm.absoluteSnappingRange = 100f;
			csm.shipsCounter = Text("ShipsCounter", page);
			csm.groupName = Text("GroupName", page);
			// Group 1 is "common", which holds the free ship and the like/follow ships.
			csm.firstShipsUnlockOrder = new[] { shipGroups[1] };
			// Index 0 is the "premium" group, because BuildShips puts it first.
			csm.premiumGroupId = 0;

			// buy: the next ship's price; hidden once every buyable ship is owned
			Button buy = Button("Buy", page);
			buy.onClick.AddListener(() => GameMenu.instance.buyCharacter());
			buy.gameObject.AddComponent<PriceUpdater>().price = Text("Price", buy.gameObject);
			buy.gameObject.AddComponent<HideBuyButton>();

			GameObject slot = Prefabs.MakeUi("ShipSlot");
			slot.AddComponent<LayoutElement>().minHeight = 200;
			Text("Caption", slot);
			Ui("SelectionIndicator", slot, false).AddComponent<Image>();
			Button tap = Button("Tap", slot);
			// A tap selects the character that this slot holds.
			tap.onClick.AddListener(tap.gameObject.AddComponent<TapOnCharacter>().selectCharacter);
			csm.slotPrefab = slot;
			GameObject sep = Prefabs.MakeUi("GroupSeparator");
			sep.AddComponent<LayoutElement>().minHeight = 40;
			csm.groupSeparator = sep;
			csm.selectionIndicator = Prefabs.MakeUi("SelectionIndicator");
			csm.likeToUnlock = UnlockOverlay<UnlockByLiking>("LikeToUnlock");
			csm.followToUnlock = UnlockOverlay<UnlockByFollow>("FollowToUnlock");
			csm.premiumUnlock = UnlockOverlay<UnlockByPremium>("PremiumUnlock");
		}

		/// <summary>
		/// A prefab overlay carrying unlock component T. Its "anims" field is given an empty array,
		/// and its button runs the component's OnMouseUp.
		/// </summary>
		static GameObject UnlockOverlay<T>(string name) where T : Component
		{
			GameObject o = Prefabs.MakeUi(name);
			T c = o.AddComponent<T>();
			Set(c, "anims", new DOTweenAnimation[0]);
			Button("Button", o, name).onClick.AddListener(Calls(c, "OnMouseUp"));
			return o;
		}

		static MenuManager BuildTrailsPage(GameObject page)
		{
			MenuManager mm = page.AddComponent<MenuManager>();
			mm.trailScreen = page;
			ScrollRect scroll = Ui<ScrollRect>("Scroll", page);
			RectTransform viewport = Ui("Viewport", scroll.gameObject).GetComponent<RectTransform>();
			viewport.sizeDelta = new Vector2(1080, 1400);
			RectTransform content = Ui("Content", viewport.gameObject).GetComponent<RectTransform>();
			// stretched over the viewport: TrailMaterialSpawner sizes it by its offsets and lays trail i (i + 1) * 210 above its bottom
			content.anchorMin = Vector2.zero;
			content.anchorMax = Vector2.one;
			// Zero offsets make the content exactly the viewport's size until the spawner resizes
			// it.
			content.sizeDelta = Vector2.zero;
			scroll.viewport = viewport;
			scroll.content = content;

			// The preview: its image (child 0, shown with the page) shows what the preview camera renders; the
			// ship sits before that camera, which drifts so the ship's trails stream.
			GameObject previewObj = Ui("Preview", page);
			AttachRender render = Ui<AttachRender>("PreviewImage", previewObj, false);
			TrailPreview preview = render.preview = previewObj.AddComponent<TrailPreview>();
			render.cam = Go("PreviewCamera", previewObj).AddComponent<Camera>();
			preview.camera = render.cam.transform;
			preview.shipSlot = Go("ShipSlot", render.cam.gameObject).transform;
			preview.shipSlot.localPosition = new Vector3(0, -1, 6);
			// The preview camera drifts 40 per second along z.
			preview.movementSpeed = new Vector3(0, 0, 40);

			GameObject template = Prefabs.MakeUi("TrailItem");
			((RectTransform)template.transform).anchorMin = ((RectTransform)template.transform).anchorMax = new Vector2(0.5f, 0f);
			template.AddComponent<LayoutElement>();
			TrailMaterialElement tme = template.AddComponent<TrailMaterialElement>();
			Button button = Button("Button", template);
			button.onClick.AddListener(tme.setThisMaterialButton);
			tme.buttonImage = button.gameObject.AddComponent<RawImage>();
			tme.icon = Ui<RawImage>("Icon", template);
			tme.frame = Ui("Frame", template).GetComponent<RectTransform>();
			tme.rankImage = Ui("RankImage", template);
			tme.rankText = Text("RankText", tme.rankImage);
			tme.premiumPrefab = Prefabs.MakeUi("PremiumBadge");
			tme.premiumGameObject = Ui("Premium", template, false);

			TrailMaterialSpawner tms = content.gameObject.AddComponent<TrailMaterialSpawner>();
			tms.UITemplate = template;
			tms.viewport = viewport;
			tms.trailCounter = Text("TrailCounter", page);
			tms.toggle = Ui<Toggle>("Random", page);
			tms.toggle.onValueChanged.AddListener(tms.switchState);
			tms.preview = preview;
			tms.trailSys = trailSystem;
			tms.scrollview = scroll;
			scroll.onValueChanged.AddListener(tms.setMovement);
			return mm;
		}

		/// <summary>The gem shop: a tap on the top bar's gems puts it in the full-screen slot (Back closes
		/// what is there); its panel's GemScreen takes it away.</summary>
		static void BuildGemShop(ScreenManager sm, TopBar tb)
		{
			GemScreenController shop = Prefabs.Screen<GemScreenController>("GemShop");
			GameObject panel = Ui("Panel", shop.gameObject);
			Prefabs.Tween(panel, "moveIn");
			GemScreen gs = panel.AddComponent<GemScreen>();
			// Five packs. The array length and the loop bound must agree, and pack i buys gem pack
			// i.
			shop.priceText = new Text[5];
			for (int i = 0; i < 5; i++)
			{
				// Copied for the lambda, for the same reason: without it every button would buy
				// pack 5.
				int pack = i;
				Button buy = Button("Pack" + i, panel);
				shop.priceText[i] = Text("Price", buy.gameObject);
				buy.onClick.AddListener(() => IAPPurchaser.instance.BuyGems(pack));
			}
			Button doubleGems = Button("DoubleGems", panel, "Double gems");
			// The shop closes first, then the premium screen opens.
			doubleGems.onClick.AddListener(gs.close);
			doubleGems.onClick.AddListener(() => ScreenManager.instance.showPremiumScreen());
			shop.doubleGemsButton = doubleGems.gameObject;
			shop.doubleGemsCheckmark = Ui<Image>("DoubledGems", panel, false).gameObject;
			Button("Video", panel, "Watch a video").onClick.AddListener(shop.showAd);
			shop.particles = Ui<ParticleAttractor>("Particles", shop.gameObject);
			Button close = Button("Close", panel, "Close");
			close.onClick.AddListener(gs.close);
			CloseAction ca = close.gameObject.AddComponent<CloseAction>();
			ca.closeEvent = new UnityEvent();
			ca.closeEvent.AddListener(gs.close);
			// Each tap puts a fresh copy of the shop into the slot, and GemScreen.close takes that
			// copy away. Passing false keeps the copy's local layout under the slot.
			tb.gemsIcon.gameObject.AddComponent<Button>().onClick.AddListener(() => Object.Instantiate(shop.gameObject, sm.fullScreenSlot, false));
		}

		static void BuildNews(NewsSpawn spawn, GameObject news)
		{
			// Builds one news bar, switched off, and its NewsBarItem. It adds the bar to
			// spawn.bars and returns the item.
			NewsBarItem Item(string name, NewsBarBehaviourType type, NewsBarUnlockType way, int interval, int minRuns)
			{
				NewsBarItem item = Asset<NewsBarItem>(name);
				item.nameOfGameObject = name;
				item.behaviourType = type;
				item.unlockWay = way;
				item.interval = interval;
				item.minimalRunsAmount = minRuns;
				GameObject bar = Ui(name, news, false);
				bar.AddComponent<Image>();
				Button button = bar.AddComponent<Button>();
				Prefabs.Tween(bar, "moveIn");
				ColorNewsBarBackground colorBg = bar.AddComponent<ColorNewsBarBackground>();
				colorBg.bg = Ui<Image>("Background", bar);
				colorBg.gradient = Ui<Image>("Gradient", bar);
				Text("Title", bar, name);
				Text("GiftTimer", bar, "");
				GameObject reward = Ui("Reward", bar);
				Text("Text", reward, "");
				Text timer = Text("Timer", bar, "");
				RawImage image = Ui<RawImage>("Image", bar);
				// The share bar puts the screenshot in its tagged image, the others write in the tagged text.
				(type == NewsBarBehaviourType.ShareBar ? (Component)image : timer).tag = "NewsBarTarget";
				Ui("Particles", bar).AddComponent<ParticleAttractor>();
				NewBarController c = bar.AddComponent<NewBarController>();
				c.item = item;
				button.onClick.AddListener(c.actionOnTap);
				// Every bar built here joins spawn.bars, including CPS and ShareBar. Those two are
				// not in the priority list, so FindBar can still find them.
				spawn.bars.Add(c);
				return item;
			}
			NewsBarPriorityList list = news.AddComponent<NewsBarPriorityList>();
			// The list order is the priority order, with OpenGift first.
			list.priorityList = new List<NewsBarItem>
			{
				Item("OpenGift", NewsBarBehaviourType.OpenGift, NewsBarUnlockType.SpecialTrigger, 0, 0),
				Item("RateUs", NewsBarBehaviourType.RateUs, NewsBarUnlockType.Interval, 5, 5),
				Item("WinASphere", NewsBarBehaviourType.WinASphere, NewsBarUnlockType.SpecialTrigger, 0, 1),
				Item("RewardedVideo", NewsBarBehaviourType.RewardedVideo, NewsBarUnlockType.Interval, 3, 2),
				Item("DoubleGems", NewsBarBehaviourType.DoubleGems, NewsBarUnlockType.Interval, 4, 3),
				Item("RemoveAds", NewsBarBehaviourType.RemoveAds, NewsBarUnlockType.Interval, 6, 4),
				Item("NewSphereProgress", NewsBarBehaviourType.NewSphereProgress, NewsBarUnlockType.Interval, 2, 1),
				Item("GiftTimer", NewsBarBehaviourType.GiftTimer, NewsBarUnlockType.Interval, 0, 0),
			};
			spawn.waterfall = list;
			// The CPS bar is kept out of the priority list; NewsSpawn holds it separately, as does
			// the share bar.
			spawn.cps = Item("CPS", NewsBarBehaviourType.CPS, NewsBarUnlockType.SpecialTrigger, 0, 3);
			// The CPS bar holds the promoted game's animation or video: AttachCPS clones it in when the bar first shows.
			Ui<AttachCPS>("Promo", FindBar(spawn, NewsBarBehaviourType.CPS));
			spawn.sharebar = Item("ShareBar", NewsBarBehaviourType.ShareBar, NewsBarUnlockType.SpecialTrigger, 0, 1);
			// The share bar's tap shares the screenshot it shows (ShareBar.actionOnTap leaves that to the scene).
			FindBar(spawn, NewsBarBehaviourType.ShareBar).GetComponent<Button>().onClick.AddListener(() => GameMenu.instance.sendScreenshot());
		}

		/// <summary>
		/// Returns the first bar with that behaviour type, or null if there is none. The callers
		/// use the result directly.
		/// </summary>
		static GameObject FindBar(NewsSpawn spawn, NewsBarBehaviourType type)
		{
			foreach (NewBarController c in spawn.bars)
			{
				if (c.item.behaviourType == type) return c.gameObject;
			}
			return null;
		}

		static void BuildScreens(ScreenManager sm)
		{
			// A close button: its click and its CloseAction (the back key) run the same calls.
			void Close(GameObject screen, string label, params UnityAction[] calls)
			{
				Button button = Button("Close", screen, label);
				CloseAction ca = button.gameObject.AddComponent<CloseAction>();
				ca.closeEvent = new UnityEvent();
				foreach (UnityAction call in calls)
				{
					ca.closeEvent.AddListener(call);
					button.onClick.AddListener(call);
				}
			}

			// A full-screen prefab with its controller and a close button; closing runs the given calls
			// of the controller ("-": the screen's DestroyWithDelay removes it).
			T Screen<T>(string name, params string[] close) where T : Component
			{
				T c = Prefabs.Screen<T>(name);
				c.gameObject.AddComponent<Image>();
				DestroyWithDelay remove = c.gameObject.AddComponent<DestroyWithDelay>();
				// Left disabled. Closing reaches it only through its destroy call.
				remove.enabled = false;
				// Each name becomes a call on the controller, or on the remover for "-". Close
				// runs them in the order given, so the removal comes last.
				Close(c.gameObject, "Close", System.Array.ConvertAll(close, call => call == "-" ? Calls(remove, "destroy") : Calls(c, call)));
				return c;
			}

			// Closing first fades the ambient back in, then removes the screen.
			RankUpScreenController ruc = Screen<RankUpScreenController>("RankUpScreen", "fadeInAmbient", "-");
			GameObject rank = ruc.gameObject;
			ruc.prevRankImage = Ui<Image>("PrevRankImage", rank);
			ruc.prevRankName = Text("PrevRankName", rank);
			ruc.newRankImage = Ui<Image>("NewRankImage", rank);
			ruc.newRankName = Text("NewRankName", rank);
			ruc.spheresScreen = Ui("Spheres", rank, false);
			ruc.spheresScreen.AddComponent<RankShipPreview>().slot = Ui("Slot", ruc.spheresScreen).transform;
			ruc.roadScreen = Ui("Road", rank, false);
			sm.rankUpScreen = rank;

			PremiumScreen premium = Screen<PremiumScreen>("PremiumScreen", "-");
			Button("Buy", premium.gameObject, "Subscribe").onClick.AddListener(() => IAPPurchaser.instance.BuySubscription());
			sm.premiumScreen = premium.gameObject;

			// The reveal: child 0 is the background the screen switches on; the name list rolls, then
			// the ship turns and its experience flies to the top bar.
			ShipUnlockScreen sus = Prefabs.Screen<ShipUnlockScreen>("ShipUnlockScreen");
			GameObject unlock = sus.gameObject;
			Ui("Background", unlock, false).AddComponent<Image>();
			sus.shipName = Text("ShipName", unlock);
			sus.expAmount = Text("ExpAmount", unlock);
			sus.shipSlot = Ui("ShipSlot", unlock);
			sus.particles = Ui("Particles", unlock).AddComponent<ParticleAttractor>();
			NameList names = Ui<NameList>("NameList", unlock);
			// Three group-name rows, each with an empty text for the list to fill.
			names.groupNames = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				names.groupNames[i] = Prefabs.MakeUi("GroupName" + i);
				Text("Text", names.groupNames[i], "");
			}
			names.duration = 1f;
			names.onComplete = new UnityEvent();
			names.onComplete.AddListener(Calls(sus, "startRotating"));
			names.onComplete.AddListener(Calls(sus, "addExp"));
			// Order matters here: the top-bar check and the ambient fade run before the screen
			// destroys itself.
			Close(unlock, "OK", Calls(sus, "ifShouldShowTopBar"), Calls(sus, "fadeInAmbient"), Calls(sus, "destroy"));
			sm.shipUnlock = unlock;

			GetMoreGemsScreen gmg = Screen<GetMoreGemsScreen>("GetMoreGemsScreen", "moveOut", "-");
			gmg.particles = Ui("Particles", gmg.gameObject).AddComponent<ParticleAttractor>();
			// Close is the button that Screen<T>'s Close helper made on this object. If it were
			// renamed, Find would return null and this line would throw.
			gmg.closeButton = gmg.transform.Find("Close").GetComponent<Button>();
			Button free = Button("GetFree", gmg.gameObject, "Watch a video");
			free.onClick.AddListener(Calls(gmg, "getFree"));
			gmg.getMoreButton = free.gameObject;
			sm.getMoreGems = gmg.gameObject;

			DailyRewardController daily = Screen<DailyRewardController>("DailyScreen", "hideScreen");
			Button("Claim", daily.gameObject, "Claim").onClick.AddListener(Calls(daily, "claim"));
			sm.daily = daily.gameObject;

			RateUsScreen rus = Screen<RateUsScreen>("RateUsScreen", "close");
			rus.runsInterval = 10;
			rus.minimalRequiredRuns = 5;
			// Its close event destroys it, along with the close button's call.
			rus.closeEvent = new UnityEvent();
			rus.closeEvent.AddListener(Calls(rus, "destroy"));
			Button rate = Button("Rate", rus.gameObject, "Rate");
			rate.onClick.AddListener(Calls(rus, "openStore"));
			sm.rateUs = rus.gameObject;

			PremiumMembershipReward pmr = Screen<PremiumMembershipReward>("PremiumRewardScreen", "close");
			pmr.particles = Ui("Particles", pmr.gameObject).AddComponent<ParticleAttractor>();
			pmr.panelAnimations = new DOTweenAnimation[0];
			pmr.particlesToDisable = new ParticleSystem[0];
			sm.premiumReward = pmr.gameObject;

			GoPremiumScreen gps = Screen<GoPremiumScreen>("GoPremiumScreen", "-");
			// Same lookup: it relies on the "Close" name given in BuildScreens' Close helper.
			gps.closeButton = gps.transform.Find("Close").GetComponent<Button>();
			gps.panelCanvas = gps.gameObject.AddComponent<Canvas>();
			gps.buttonParticles = new ParticleSystem[0];
			gps.outAnimations = new DOTweenAnimation[0];
			Button go = Button("GoPremium", gps.gameObject, "Go premium");
			go.onClick.AddListener(Calls(gps, "GoPremium"));
			sm.goPremium = gps.gameObject;
		}
	}
}
