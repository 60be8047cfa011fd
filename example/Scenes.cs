/*
 * Builds the objects of each scene for the example host. Register maps scene names to builder
 * methods, and Engine runs the matching builder when a scene loads. Each builder creates objects
 * with Make, adds components with Add, and reaches non-public serialized fields through Set. The
 * names, parents and child order are what the scripts and the host's slash paths find; for
 * example, "click Login/Button" reaches the login button. The login scene puts DoNotDestroy on
 * PainServiceIntegration and SoundManager, and init does the same for its Canvas. The main scene
 * relies on PainServiceIntegration.instance and on the "SoundManager" object that Collectable
 * finds by name.
 */
using System.Linq;
using System.Reflection;
using AlveVan.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes the game loads, built as Unity's loader would: each object with the names, child
/// order, components and serialized fields the scripts look up. Art is blank.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// The Ground object in the main scene is put on layer 8, so its layer number goes with
		// this name.
		LayerMask.layerNames[8] = "Ground";
		Engine.AddScene("login", LoginScene);
		Engine.AddScene("init", InitScene);
		// LevelManager loads "preload" at game over, and that scene builds nothing.
		Engine.AddScene("preload", () => { });
		Engine.AddScene("main", MainScene);
	}

	/// <summary>
	/// SetParent with false keeps the local transform, so a new child sits at its parent's origin
	/// and does not keep a world position.
	/// </summary>
	static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Returns the component, not the object, so callers reach the object through gameObject or
	/// transform.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// Sets a [SerializeField] field the scripts keep private or protected.
	static void Set(object target, string field, object value)
	{
		// GetField searches the runtime type, so a private field declared on a base class is not
		// found. A misspelt name makes GetField return null and SetValue then throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static Sprite[] Sprites(int count)
	{
		// Each entry is a new 1 by 1 sprite. Ten of them give one per character index, 0 to 9.
		return Enumerable.Range(0, count).Select(i => Sprite.Create(new Vector2(1, 1))).ToArray();
	}

	static void Trigger(GameObject go)
	{
		// A trigger lets colliders pass through and raises OnTriggerEnter2D, which Collectable and
		// ObstaclePart handle.
		go.AddComponent<Collider2D>().isTrigger = true;
	}

	/// A level object with its trigger at x: it scrolls at the level's speed and goes back to its
	/// pool past the bounds, as the level's spawner hands it out.
	static GameObject Moving<T>(string name, float x) where T : Component
	{
		var go = Add<T>(name).gameObject;
		go.transform.position = new Vector3(x, 0, 0);
		Trigger(go);
		go.AddComponent<MovingObject>().Speed = 10;
		go.AddComponent<OutOfBoundsRecycle>();
		return go;
	}

	static void LoginScene()
	{
		// LevelManager.Start in the main scene reads PainServiceIntegration.instance. Collectable
		// needs the exact name "SoundManager", or it makes a bare fallback object.
		Add<PainServiceIntegration>("PainServiceIntegration").gameObject.AddComponent<DoNotDestroy>();
		var sound = Add<SoundManager>("SoundManager");
		sound.gameObject.AddComponent<DoNotDestroy>();
		sound.music = Add<AudioSource>("Music", sound.transform);
		sound.effects = Add<AudioSource>("Effects", sound.transform);
		// The clip fields get empty AudioClips rather than null.
		sound.pickup = new AudioClip();
		sound.shieldHit = new AudioClip();
		sound.characterDestroy = new AudioClip();

		var login = Make("Login").transform;
		Add<Text>("TextMessage", login);
		Add<Button>("Button", login);
		login.gameObject.AddComponent<LoginErrorHandler>();
	}

	/// A screen's "View" with the Header whose two texts BaseManager.Start fills. Start runs after
	/// OnAwake has hidden child 0, so the View comes after it and stays active.
	static Transform View(Component screen)
	{
		var view = Make("View", screen.transform).transform;
		var header = Make("Header", view).transform;
		Add<Text>("UserName", header);
		Add<Text>("UserNameShadow", header);
		return view;
	}

	/// Info with Level, Name and Slider/ValueText, as CharScreen and the game over screen read it.
	static Transform Info(Transform parent)
	{
		var info = Make("Info", parent).transform;
		Add<Text>("Level", info);
		Add<Text>("Name", info);
		Add<Text>("ValueText", Add<Slider>("Slider", info).transform);
		return info;
	}

	/// Leaderboard rows: position text at child 0, name and score texts under child 1.
	static GameObject[] Rows(Transform parent)
	{
		// Each call builds a new set of ten rows, Row0 to Row9, so each leaderboard owns its own.
		// The Animator sits on the row object itself.
		return Enumerable.Range(0, 10).Select(i =>
		{
			var row = Add<Animator>("Row" + i, parent).transform;
			Add<Text>("Position", row);
			var entry = Make("Entry", row).transform;
			Add<Text>("Name", entry);
			Add<Text>("Score", entry);
			return row.gameObject;
		}).ToArray();
	}

	static void InitScene()
	{
		Add<SettingsManager>("SettingsManager");
		var canvas = Make("Canvas");
		canvas.AddComponent<DoNotDestroy>();
		var c = canvas.transform;

		// GuiManager is the menu type, not the HUD's GUIManager in the main scene. Main holds the
		// menu buttons and then the selector buttons, and Loading comes after Main.
		var gui = Add<GuiManager>("GuiManager", c);
		gui.gameObject.AddComponent<Animator>();
		var main = Make("Main", gui.transform).transform;
		foreach (var name in "GoBackButton ButtomCreditButton ButtomSettingsButton ButtomLeaderBoardButton ButtomAchievements ManageSave".Split(' '))
			Add<Button>(name, main);
		// SelectUnicorn0 to SelectUnicorn9 give one selector per character index.
		for (int i = 0; i < 10; i++)
			Add<Button>("SelectUnicorn" + i, main).gameObject.AddComponent<Animator>();
		Make("Loading", gui.transform);

		// Child 0 the panel Show opens, with the buttons in hierarchy order: back2, back, play, buy.
		var chars = Add<CharScreen>("CharScreen", c);
		// portraits is not public, so it goes through Set.
		Set(chars, "portraits", Sprites(10));
		var panel = Make("Panel", chars.transform).transform;
		foreach (var name in "Back2Button BackButton PlayButton BuyButton".Split(' '))
			Add<Button>(name, panel);
		var view = View(chars);
		var stats = Make("Stats", view).transform;
		foreach (var name in "Lives Shield MagnetRadius MagnetDuration GunDuration ScoreMultiplier".Split(' '))
		{
			// Each stat row has Icon as child 0 and the Value text as child 1.
			var row = Make(name, stats).transform;
			Make("Icon", row);
			Add<Text>("Value", row);
		}
		Info(view);
		var buyInfo = Make("BuyInfo", view).transform;
		Add<Image>("Portraits", buyInfo);
		Add<Text>("Name", buyInfo);
		Add<Text>("Info", buyInfo);
		Add<Text>("Crystals", buyInfo);
		var perks = Make("PerkInfo", view).transform;
		// The perk entries are empty objects; only their names and order are present.
		foreach (var name in "PerkGun PerkMagnetDuration PerkShieldIncrease PerkShieldSpawn PerkLiveIncrease PerkMagnetRadius PerkMagnetSpawn PerkGunSpawn CatMagnetSpawn CatGunnerSpawn CatScalerSpawn CatRandomSpawn".Split(' '))
			Make(name, perks);

		var settings = Add<SettingsScreen>("SettingsScreen", c);
		// As in CharScreen, Panel is child 0 and View comes after it.
		Add<Button>("BackButton", Make("Panel", settings.transform).transform);
		view = View(settings);
		var group = Make("VGroup", view).transform;
		foreach (var name in "Music Sound FPS Blood".Split(' '))
			Add<Toggle>("Toggle", Make("SettingsItem" + name, group).transform);
		var slider = Add<Slider>("Slider", Make("Container", Make("SettingsItemRender", group).transform).transform);
		// The render slider takes whole values up to 5, and its ValueText starts as 50%.
		slider.maxValue = 5;
		slider.wholeNumbers = true;
		Add<Text>("ValueText", slider.transform).text = "50%";

		var dialog = Add<DialogManager>("DialogManager", c);
		dialog.neutralSprite = Sprite.Create(new Vector2(1, 1));
		dialog.neutralColor = Color.white;
		dialog.negativeSprite = Sprite.Create(new Vector2(1, 1));
		dialog.negativeColor = Color.red;
		// panel is reused for the dialog: Message, BackHolo, CanvasFrontShine/HeaderShine, then
		// Yes, No and Close in that order.
		panel = Make("Panel", dialog.transform).transform;
		Add<Text>("Message", panel);
		Add<Image>("BackHolo", panel);
		Add<Image>("HeaderShine", Make("CanvasFrontShine", panel).transform);
		foreach (var name in "Yes No Close".Split(' '))
			Add<Button>(name, panel);

		Add<Button>("Close", Make("Panel", Add<CreditManager>("CreditManager", c).transform).transform);

		var board = Add<LeaderBoardManager>("LeaderBoardManager", c);
		board.showScoreOnOpen = true;
		panel = Make("Panel", board.transform).transform;
		Add<Button>("Close", panel);
		Add<Animator>("Wifi", panel);
		// scoreItems gets the ten rows placed under Panel, after Close and Wifi.
		Set(board, "scoreItems", Rows(panel));

		Add<Button>("Close", Make("Panel", Add<StoreScreen>("StoreScreen", c).transform).transform);
		// MainMenuStore's Icon button hangs directly on it, with no Panel.
		Add<Button>("Icon", Add<MainMenuStore>("MainMenuStore", c).transform);

		var cover = Add<CoverManager>("CoverManager", c);
		cover.tuts = Make("Tuts", Make("Cover", cover.transform).transform);
		cover.text = Add<Text>("Text", cover.tuts.transform);
	}

	/// <summary>
	/// Like Add, but the object comes from Engine.Prefab, and the object is returned, not the
	/// component.
	/// </summary>
	static GameObject Prefab<T>(string name) where T : Component
	{
		var prefab = Engine.Prefab(name);
		prefab.AddComponent<T>();
		return prefab;
	}

	/// A sidekick: its CatGunner arm (shoulder/hand) and head (neck/head), and its trigger.
	static GameObject Cat<T>(string name) where T : CatGunner
	{
		var cat = Prefab<T>(name);
		Trigger(cat);
		var gunner = cat.GetComponent<T>();
		gunner.rightShoulder = Make("Shoulder", cat.transform).transform;
		gunner.rightHand = Add<Animator>("Hand", gunner.rightShoulder).transform;
		gunner.neck = Make("Neck", cat.transform).transform;
		gunner.head = Make("Head", gunner.neck).transform;
		return cat;
	}

	static void MainScene()
	{
		Add<GameManager>("GameManager");
		var level = Add<LevelManager>("LevelManager");
		// StartingPosition is a child of LevelManager. LevelManager.StartRun instantiates the
		// chosen prefab at its position.
		level.StartingPosition = Make("StartingPosition", level.transform).transform;

		var character = Engine.Prefab("Character");
		character.AddComponent<RigidbodyInterface>();
		// Rigidbody2D backs RigidbodyInterface.Velocity. The collider is not a trigger, so the
		// level's triggers receive it and find PlayableCharacter on the same object.
		character.AddComponent<Rigidbody2D>();
		character.AddComponent<Animator>();
		character.AddComponent<Collider2D>();
		var loader = character.AddComponent<ActiveLoader>();
		// Each field name must match the loader's field exactly as spelt.
		Set(loader, "shield", Prefab<Animator>("Shield"));
		Set(loader, "magnet", Engine.Prefab("Magnet"));
		Set(loader, "gun", Prefab<Animator>("Gun"));
		Set(loader, "gun1", Prefab<Animator>("Gun1"));
		Set(loader, "gun2", Prefab<Animator>("Gun2"));
		Set(loader, "gunnerCat", Cat<CatWithPistol>("GunnerCat"));
		Set(loader, "hoookerCat", Cat<CatWithGrappplingHook>("HookerCat"));
		Set(loader, "scalerCat", Cat<CatWithScaleGun>("ScalerCat"));
		Set(loader, "healerCat", Cat<CatWithHealingGun>("HealerCat"));
		// All six scale fields get Vector3.one, the unscaled size.
		foreach (var name in "shieldScale magnetScale gunScale gunScale1 gunScale2 gunnerCatScale".Split(' '))
			Set(loader, name, Vector3.one);
		var player = character.AddComponent<PlayableCharacter>();
		player.BloodExplosionObjects = Prefab<Animator>("BloodExplosion");
		player.VeganExplosionObject = Engine.Prefab("VeganExplosion");
		// The same object fills all ten slots. For example, a save whose lastSlectedCharIndex is 7
		// gets this character from CharacterPrefabs[7].
		level.CharacterPrefabs = Enumerable.Repeat(character, 10).ToArray();

		// Its fields are public, so they are wired directly here without Set.
		var hud = Add<GUIManager>("HUD");
		var h = hud.transform;
		hud.HeartsText = Add<Text>("Hearts", h);
		hud.PointsText = Add<Text>("Points", h);
		hud.DiamondsText = Add<Text>("Diamonds", h);
		hud.CountdownText = Add<Text>("Countdown", h);
		hud.Portrait = Add<Image>("Portrait", h);
		hud.ShieldTime = Add<Image>("ShieldTime", h);
		hud.MagnetTime = Add<Image>("MagnetTime", h);
		hud.GunTime = Add<Image>("GunTime", h);
		hud.CatTime = Add<Image>("CatTime", h);
		hud.SlowMoTime = Add<Image>("SlowMoTime", h);
		hud.statIncrease = Add<Animator>("StatIncrease", h);
		hud.StatBonusImage = Add<Image>("Icon", hud.statIncrease.transform);
		hud.StatBonusText = Add<Text>("Text", hud.statIncrease.transform);
		// Ten portraits, one per character index.
		hud.Portraits = Sprites(10);
		hud.StatIcons = Sprites(6);
		hud.InputCanvas = Make("InputCanvas", h);
		hud.PauseScreen = Make("PauseScreen", h);
		// The resume button calls GameManager.Pause again, which restores the status saved before
		// the pause and sets timeScale back to 1. PauseScreen starts inactive, and until it is
		// shown the host reports the button as not active.
		Add<Button>("ResumeButton", hud.PauseScreen.transform).onClick.AddListener(() => GameManager.Instance.Pause());
		hud.PauseScreen.SetActive(false);

		// Child 0 the leaderboard, child 1 the results that SetGameOverScreen and ShowExp read.
		hud.GameOverScreen = Make("GameOverScreen", h);
		var list = Add<LeaderBoardList>("LeaderBoardList", hud.GameOverScreen.transform);
		// The game over leaderboard gets its own ten rows, with Status/Wifi after them.
		Set(list, "scoreItems", Rows(Make("Rows", list.transform).transform));
		Add<Animator>("Wifi", Make("Status", list.transform).transform);
		var result = Make("Result", hud.GameOverScreen.transform).transform;
		Info(result);
		var stats = Make("Stats", result).transform;
		foreach (var name in "Exp Score Crystals ResultScore".Split(' '))
		{
			// Each result stat holds Value and then Mult.
			var stat = Make(name, stats).transform;
			Add<Text>("Value", stat);
			Add<Text>("Mult", stat);
		}
		hud.ScorePortrait = Add<Image>("ScorePortrait", stats);
		hud.MultPortrait = Add<Image>("MultPortrait", stats);
		hud.speedUpButton = Add<CustomButton>("SpeedUpButton", hud.GameOverScreen.transform);
		// HurryUp is wired in code; CustomButton adds nothing to Button.
		hud.speedUpButton.onClick.AddListener(hud.HurryUp);
		// LevelManager.KillCharacter shows this screen through SetGameOverScreen(true, false) once
		// CurrentLives falls to 0 or below.
		hud.GameOverScreen.SetActive(false);
		hud.gameOverParticles = Make("GameOverParticles", h);
		hud.gameOverParticles.SetActive(false);
		hud.Fader = Add<Image>("Fader", h);

		Add<InputManager>("InputManager");

		Add<Collider2D>("Ground").gameObject.layer = 8;
		// After the 3 s countdown the pickup, the obstacle and the diamond reach the character in turn.
		Moving<Magnet>("MagnetPickup", 35).GetComponent<PoolableObject>().LifeTime = 5;
		// A hit with shieldCharges 1 spends the charge and takes the obstacle out. With 0 charges,
		// LevelManager.KillCharacter takes a life.
		var obstacle = Moving<ObstaclePart>("Obstacle", 40);
		obstacle.tag = "Shark";
		obstacle.GetComponent<OutOfBoundsRecycle>().IsObstalce = true;
		// The three items are 5 units apart at the same speed, so at 10 units a second they arrive
		// 0.5 s apart.
		var diamond = Moving<Diamond>("Diamond", 45).transform;
		Trigger(Add<MagnetGuidance>("MagnetGuidance", diamond).gameObject);
		// Rock starts 5 units past the diamond and moves at the same speed, but it has no
		// collider.
		var rock = Add<OutOfBoundsDestroy>("Rock").transform;
		rock.position = new Vector3(50, 0, 0);
		rock.gameObject.AddComponent<MovingObject>().Speed = 10;
		Trigger(Add<LaserCollider>("Laser").gameObject);
		// EyeCow.Awake needs the Animator added here for EyeExplode's SetBool. Its 100 health is
		// gone after damage totalling 100, for example four hits of 25.
		var eye = Add<EyeCow>("Eye").gameObject;
		eye.tag = "Eye";
		eye.AddComponent<Animator>();
		eye.AddComponent<Collider2D>();

		var background = Add<SpriteCycle>("Background");
		for (int i = 0; i < 2; i++)
		{
			var sprite = Add<SpriteRenderer>("Sprite" + i, background.transform);
			sprite.sprite = Sprite.Create(new Vector2(4, 4));
			// Two 4 by 4 renderers go into spriteRenderers in child order.
			background.spriteRenderers.Add(sprite);
		}
		var unityChan = Add<CharacterMotion>("UnityChan");
		unityChan.gameObject.AddComponent<Animator>();
		Add<UnityChan.SpringCollider>("SpringCollider", unityChan.transform);
		var camera = Add<Follow>("Camera");
		// The camera follows UnityChan, not the spawned playable character, with offset (0, 1,
		// -10).
		camera.target = unityChan.transform;
		camera.offset = new Vector3(0, 1, -10);
		// AudioChecker mutes the sounds at the start, SoundCheck follows the setting's later changes.
		var sounds = Add<AudioChecker>("Sounds");
		sounds.gameObject.AddComponent<SoundCheck>();
		Add<AudioSource>("Audio", sounds.transform);
	}
}
