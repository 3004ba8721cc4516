// The start: plays the Unity player's part. It registers the builders of scene 0 (menu) and scene 1
// (game), which create the objects the scripts use with the fields a scene would set, loads scene 0,
// runs frames and takes typed lines (see README), printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds both scenes in code and turns typed lines into input, method calls and frames. Each
/// public entry point ends by running at least one frame and returning Show's text, so callers
/// always get the screen as it stands after their action.
/// </summary>
public class Host
{
	/// <summary>
	/// Width and height become Screen.width and Screen.height, and tests pass 2400 by 1080 to get
	/// the wide layout. Engine.Reset runs before the builders are registered, so each new Host
	/// starts from Engine.Reset's state. The array index is the build index: 0 is the menu and 1 is
	/// the game.
	/// </summary>
	public Host(int width = 1280, int height = 720)
	{
		// Invariant culture makes float.Parse, Convert.ChangeType and the "0.00" fill format use a
		// dot whatever the machine's locale, so "wait 0.3" parses and fills print as 0.33 rather
		// than 0,33.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		Engine.scenes = new Action[] { BuildMenu, BuildGame };
	}

	public static void Main(string[] args)
	{
		// Exactly two arguments are read as width and height; any other count keeps the 1280 by
		// 720 default.
		Host host = args.Length == 2 ? new Host(int.Parse(args[0]), int.Parse(args[1])) : new Host();
		Console.Write(host.Start());
		string line;
		// Reading stops when a called method sets Engine.quit, when input ends and ReadLine
		// returns null, or on a line that is "quit" once trimmed.
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(host.Do(line));
	}

	/// <summary>Loads scene 0 and returns the first screen.</summary>
	public string Start()
	{
		SceneManager.LoadScene(0);
		Engine.Frame();
		Engine.Frame();
		return Show();
	}

	/// <summary>Runs one typed line and returns the screen after it.</summary>
	public string Do(string line)
	{
		// The line is split into at most two words, so everything after the first space stays one
		// argument; "ShopMenu.OnSkinDrag 40" gives the target and "40".
		string[] words = line.Trim().Split(' ', 2);
		switch (words[0])
		{
			case "tap":
				Input.Press(KeyCode.Mouse0);
				break;
			case "rclick":
				Input.Press(KeyCode.Mouse1);
				break;
			case "wait":
				// Seconds become frames at 60 per second, and the loop stops one short because the
				// frame after the switch adds the last one. "wait 0.3" is 18 frames, 17 here plus
				// 1 below, while "wait 0" still runs that single frame. A quit ends the wait
				// early.
				for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 1 && !Engine.quit; i--)
					Engine.Frame();
				break;
			case "network":
				// Only the exact word "on" turns the network on; any other word turns it off.
				Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			default:
				// Anything else is taken as OBJECT.METHOD with an optional argument, which is null
				// when none was typed.
				Call(words[0], words.Length > 1 ? words[1] : null);
				break;
		}
		// Every command, even one whose call was not found, ends with one frame so the returned
		// screen shows its effect.
		Engine.Frame();
		return Show();
	}

	/// <summary>OBJECT.METHOD [ARG], as a UI button, an event trigger or the editor's context menu would call it.</summary>
	static void Call(string target, string arg)
	{
		// The target must split into exactly two parts at dots; otherwise go stays null and the
		// call is logged as not found.
		string[] parts = target.Split('.');
		GameObject go = parts.Length == 2 ? Engine.Find(parts[0]) : null;
		MethodInfo method = null;
		// Components of the object and its children are tried in order, public methods or not. The
		// lambda stores the found method in method as a side effect, so method belongs to the
		// first component that has it; Player.AddDamage finds PlayerController on Player.
		Component component = go?.GetComponentsInChildren<Component>().FirstOrDefault(c => (method = c.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) != null);
		if (component == null)
		{
			Engine.Log("no " + target + " here");
			return;
		}
		// Each parameter gets its value from the one typed argument. An event-data parameter gets
		// a PointerEventData whose horizontal delta is the argument, as a drag would; any other
		// type is converted from the text, so "false" becomes a bool and "1000" a number. A method
		// with no parameters ignores the argument.
		object[] values = method.GetParameters().Select(p => p.ParameterType == typeof(BaseEventData)
			? new PointerEventData { delta = new Vector2(float.Parse(arg), 0) }
			: Convert.ChangeType(arg, p.ParameterType)).ToArray();
		// Only exceptions thrown inside the called method are caught and logged; an argument that
		// can't be converted fails above, outside this try.
		try
		{
			method.Invoke(component, values);
		}
		catch (TargetInvocationException e)
		{
			Engine.Log("error in " + target + ": " + e.InnerException);
		}
	}

	/// <summary>Visible panels, active texts, image fills below 1, and what was logged since.</summary>
	public static string Show()
	{
		// The live set is taken once into an array because it is filtered three times below.
		Component[] live = Engine.Live().ToArray();
		StringBuilder screen = new StringBuilder("--- panels: ");
		// A panel is listed when its own alpha is above zero, even if a parent group is faded.
		screen.AppendLine(string.Join(", ", live.OfType<CanvasGroup>().Where(g => g.alpha > 0).Select(g => g.name)));
		foreach (Text t in live.OfType<Text>().Where(Seen))
			screen.AppendLine("  " + t.name + ": " + t.text);
		// Images at full fill are left out, so only partly filled bars such as the loading bar or
		// the life thumb show, as in "LifeThumb fill 0.65".
		foreach (Image i in live.OfType<Image>().Where(i => i.fillAmount < 1 && Seen(i)))
			screen.AppendLine("  " + i.name + " fill " + i.fillAmount.ToString("0.00"));
		foreach (string line in Engine.log)
			screen.AppendLine("  > " + line);
		// The log is cleared after printing, so each screen shows only what was logged since the
		// previous Show; tests look here for lines such as "sound: Click".
		Engine.log.Clear();
		return screen.ToString();
	}

	/// <summary>Not inside a panel faded out.</summary>
	static bool Seen(Component c)
	{
		// Walks from the component's own object up to the root; any group on the way with alpha at
		// or below zero hides it.
		for (Transform t = c.transform; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0)
				return false;
		return true;
	}

	/// <summary>
	/// The object is parented first and then positioned, so x, y and z are relative to the parent,
	/// or world coordinates when there is none.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Ui(string name, Component parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// Raycasts are blocked only by visible panels, so a hidden panel doesn't catch input. When T
	/// is already on the object the existing component is returned, so Panel&lt;CanvasGroup&gt;
	/// hands back the group just added instead of adding a second one.
	/// </summary>
	static T Panel<T>(string name, Component parent, float alpha) where T : Component
	{
		GameObject go = Ui(name, parent);
		CanvasGroup group = go.AddComponent<CanvasGroup>();
		group.alpha = alpha;
		group.blocksRaycasts = alpha > 0;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static Text Label(string name, Component parent, string text)
	{
		Text label = Ui(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Button(string name, Component parent, Sprite sprite)
	{
		GameObject go = Ui(name, parent);
		Button button = go.AddComponent<Button>();
		button.image = go.AddComponent<Image>();
		button.image.sprite = sprite;
		return button;
	}

	static AudioSource Sound(string name, Component parent) => Obj(name, parent.transform).AddComponent<AudioSource>();

	/// <summary>
	/// Puts the tag, a collider of the given size and trigger flag, and a renderer of the same size
	/// on the one object.
	/// </summary>
	static Collider Box(GameObject go, Vector3 size, bool trigger, string tag)
	{
		go.tag = tag;
		Collider box = go.AddComponent<Collider>();
		box.size = size;
		box.isTrigger = trigger;
		go.AddComponent<Renderer>().size = size;
		return box;
	}

	/// <summary>The skins, inactive, in the same order in the shop and on the player.</summary>
	static GameObject[] Skins(Transform parent) => Enumerable.Range(0, 4).Select(i =>
	{
		// The skins are named Skin0 to Skin3. Index i is the same skin in the shop preview, in
		// skinPrices and on the player.
		GameObject skin = Obj("Skin" + i, parent);
		skin.SetActive(false);
		return skin;
	}).ToArray();

	static Sprite Sprite(string name) => new Sprite { name = name };

	/// <summary>
	/// Builds the menu scene: camera, menu sounds, the canvas with its background, the main menu
	/// (the only panel visible at start), the wallet label, the shop, notification, rewards and
	/// loading panels, and a decor bird. The main and shop menus hold references to each other.
	/// </summary>
	static void BuildMenu()
	{
		Obj("Main Camera", null, 0, 1, -10).AddComponent<Camera>();
		MenuSoundManager sounds = Obj("MenuSoundManager").AddComponent<MenuSoundManager>();
		sounds.clickSound = Sound("Click", sounds);
		sounds.purchaseSound = Sound("Purchase", sounds);
		sounds.lockedSound = Sound("Locked", sounds);
		sounds.music = Sound("MenuMusic", sounds);
		CanvasScaler canvas = Obj("Canvas").AddComponent<CanvasScaler>();
		GameObject background = Ui("Background", canvas);
		background.AddComponent<Image>();

		MainMenu main = Panel<MainMenu>("MainMenu", canvas, 1);
		main.uiCanvas = canvas;
		main.bgImage = background.transform;
		main.soundOnSprite = Sprite("SoundOn");
		main.soundOffSprite = Sprite("SoundOff");
		main.musicOnSprite = Sprite("MusicOn");
		main.musicOffSprite = Sprite("MusicOff");
		main.soundButton = Button("SoundButton", main, main.soundOnSprite);
		main.musicButton = Button("MusicButton", main, main.musicOnSprite);
		GameObject play = Ui("PlayButton", main);
		play.AddComponent<Image>();
		// The play button's image alpha and the purchase button's outline alpha are animated; a
		// test reads 0.75 on both after half a second.
		play.AddComponent<AnimateUIObject>().type = AnimateUIObject.AnimationType.ImageAlpha;

		Obj("Wallet").AddComponent<Wallet>().moneyLabel = Label("Money", canvas, "0");

		ShopMenu shop = Panel<ShopMenu>("ShopMenu", canvas, 0);
		GameObject preview = Obj("SkinPreview");
		// The preview is yawed 180 degrees; in the shop test a drag of 40 brings it to 160, and
		// Back restores 180.
		preview.transform.rotation = Quaternion.Euler(0, 180, 0);
		shop.skins = Skins(preview.transform);
		// Prices line up with the skins by index, so skin 0 is free and skin 1 costs 1500.
		shop.skinPrices = new[] { 0, 1500, 3000, 5000 };
		shop.priceTab = Ui("PriceTab", shop);
		// The price label lives inside the tab and is hidden with it until the shop shows a price.
		Label("Price", shop.priceTab.transform, "");
		shop.priceTab.SetActive(false);
		shop.purchaseButton = Ui("PurchaseButton", shop);
		shop.purchaseButton.AddComponent<Outline>();
		shop.purchaseButton.AddComponent<AnimateUIObject>().type = AnimateUIObject.AnimationType.OutlineAlpha;
		shop.selectButton = Ui("SelectButton", shop);
		shop.notificationMenu = Panel<BaseMenu>("NotificationMenu", canvas, 0);
		shop.rewardsMenu = Panel<BaseMenu>("RewardsMenu", canvas, 0);
		shop.mainMenu = main;
		main.shopMenu = shop;

		LoadingMenu loading = Panel<LoadingMenu>("LoadingMenu", canvas, 0);
		loading.loadingBar = Ui("LoadingBar", loading).AddComponent<Image>();
		loading.loadingBar.fillAmount = 0;
		main.loadingMenu = loading;

		// Starts at x -5 facing along +x, yaw 90.
		GameObject bird = Obj("Bird", null, -5, 4, 5);
		bird.transform.rotation = Quaternion.Euler(0, 90, 0);
		bird.AddComponent<Bird>();
	}

	/// <summary>
	/// Builds the game scene: the player with its head sensor, the road and an end trigger, the
	/// following camera, sounds, HUD panels and the life bar. It also builds the pick-up effect,
	/// the generators with the objects they clone, three islands, the parallax background and a few
	/// effect objects.
	/// </summary>
	static void BuildGame()
	{
		GameObject player = Obj("Player", null, 0, 1, 0);
		player.AddComponent<Rigidbody>();
		// The player's collider is solid. The Head child below carries its own solid box tagged
		// Head, along with the HeadTrigger.
		Box(player, Vector3.one, false, "Player");
		PlayerController controller = player.AddComponent<PlayerController>();
		controller.trailEffect = Obj("Trail", player.transform);
		controller.trailEffect.AddComponent<TrailRenderer>();
		controller.trailEffect.SetActive(false);
		controller.magnetEffect = Obj("MagnetEffect", player.transform);
		controller.magnetEffect.AddComponent<ParticleSystem>().loop = true;
		controller.shieldEffect = Obj("ShieldEffect", player.transform);
		controller.shieldEffect.AddComponent<ParticleSystem>().loop = true;
		controller.skins = Skins(player.transform);
		Box(Obj("Head", player.transform, 0, 0.75f, 0), Vector3.one * 0.4f, false, "Head").gameObject.AddComponent<HeadTrigger>();
		// The road is 400 wide and centred at x 190, so it spans -10 to 390; the Out trigger, 10
		// wide at 395, fills 390 to 400 just past its end.
		Box(Obj("Road", null, 190, -0.5f, 0), new Vector3(400, 1, 4), false, "Road");
		Box(Obj("Out", null, 395, 5, 0), new Vector3(10, 20, 10), true, "Out");

		GameObject camera = Obj("Main Camera", null, 0, 2, -10);
		camera.AddComponent<Camera>();
		CameraFollow follow = camera.AddComponent<CameraFollow>();
		follow.target = player.transform;
		// The start bound sits 3 units behind the player's starting x.
		follow.startLeftBound = Obj("StartBound", null, -3, 0, 0).transform;

		GameSoundManager sounds = Obj("GameSoundManager").AddComponent<GameSoundManager>();
		sounds.music = Sound("GameMusic", sounds);
		sounds.clickSound = Sound("Click", sounds);
		sounds.pickGiftSound = Sound("Gift", sounds);
		sounds.pickMagnetSound = Sound("Magnet", sounds);
		sounds.pickShieldSound = Sound("Shield", sounds);
		sounds.pickLifeSound = Sound("Life", sounds);
		sounds.hitSound = Sound("Hit", sounds);
		sounds.looseSound = Sound("Loose", sounds);

		CanvasScaler canvas = Obj("Canvas").AddComponent<CanvasScaler>();
		Gameplay gameplay = Obj("Gameplay").AddComponent<Gameplay>();
		gameplay.player = player.transform;
		gameplay.ingamePanel = Panel<CanvasGroup>("IngamePanel", canvas, 1);
		gameplay.scoreLabel = Label("Score", gameplay.ingamePanel, "0");
		gameplay.distanceLabel = Label("Distance", gameplay.ingamePanel, "Distance: 0");
		gameplay.bonusLabel = Label("BonusText", gameplay.ingamePanel, "");
		gameplay.pausePanel = Panel<CanvasGroup>("PausePanel", canvas, 0);
		gameplay.gameOverPanel = Panel<CanvasGroup>("GameOverPanel", canvas, 0);
		// Built as a BaseMenu panel, but Gameplay keeps only its CanvasGroup.
		gameplay.rewardContinuePanel = Panel<BaseMenu>("ContinuePanel", canvas, 0).GetComponent<CanvasGroup>();
		gameplay.continueCounterText = Label("ContinueCounter", gameplay.rewardContinuePanel, "");
		gameplay.continueText = Label("ContinueText", gameplay.rewardContinuePanel, "CONTINUE?");
		GameObject finger = Ui("Finger", canvas);
		finger.AddComponent<Animator>().behaviours = new StateMachineBehaviour[] { new FingerAnimationBehaviour() };
		Obj("FingerTrail", finger.transform).AddComponent<TrailRenderer>();
		// The tap text and the finger, whose trail a test checks, are the objects the first tap
		// hides.
		gameplay.startUIObjects = new[] { Label("TapText", canvas, "TAP TO START").gameObject, finger };
		Obj("LifeBar").AddComponent<LifeBar>().thumb = Ui("LifeThumb", canvas).AddComponent<Image>();

		GameObject effect = Obj("PickUpEffect");
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<CFX_AutoDestructShuriken>();
		effect.AddComponent<CFX_ShurikenThreadFix>();
		effect.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 90, 0);
		// KeepOut is applied to each object built only to be cloned: this effect, the ice pair,
		// the obstacles and the pick-up items.
		Engine.KeepOut(effect);

		ObstacleGenerator generator = Obj("ObstacleGenerator").AddComponent<ObstacleGenerator>();
		GameObject pair = Obj("IcePair");
		IceObstacle ice = pair.AddComponent<IceObstacle>();
		ice.iceTop = IcePiece("IceTop", ice, new Vector3(1, 2, 1));
		ice.iceBottom = IcePiece("IceBottom", ice, Vector3.one);
		ice.iceTopMinY = 3.5f;
		ice.minOffsetY = 4;
		ice.iceTopMaxY = 4.5f;
		ice.maxOffsetY = 5;
		generator.iceObstaclePrefab = Engine.KeepOut(pair);
		generator.smallObstaclePrefabs = new[] { Obstacle("SmallIce", 0, 1), Obstacle("Icicle", 180, 1) };
		// Ice pairs start at x 30 with gaps of 15 to 25, which a test checks over the ten pairs it
		// finds.
		generator.startX = 30;
		generator.minXOffset = 15;
		generator.maxXOffset = 25;
		generator.stepXMin = 4;
		generator.stepXMax = 8;
		generator.heightMin = 2.5f;
		generator.heightMax = 5;

		// Order matters: index 0 is the gift, 1 a life bonus worth 25, 2 a magnet of 5 and 3 a
		// shield of 5. Tests pick them by index.
		GameObject[] bonuses = { Item<Gift>("Gift", "Gift", effect).gameObject, BonusItem(global::Bonus.BonusType.Life, 25, effect),
			BonusItem(global::Bonus.BonusType.Magnet, 5, effect), BonusItem(global::Bonus.BonusType.Shield, 5, effect) };
		// Index 1, the 1.2-high IceBlock, is what tests place as an obstacle.
		GameObject[] rocks = { Obstacle("Rock", 180, 1.2f), Obstacle("IceBlock", 0, 1.2f) };
		Texture[] textures = { new Texture { name = "Snow" }, new Texture { name = "Ice" }, new Texture { name = "Rock" } };
		// There are three islands, at x 55, 110 and 170. Each has four points at local x -4.5,
		// -1.5, 1.5 and 4.5 (3 × i − 4.5), and all share the same rocks, bonuses and three
		// textures.
		foreach (float x in new[] { 55f, 110f, 170f })
		{
			GameObject island = Obj("Island", null, x, 0, 0);
			island.AddComponent<Renderer>().size = new Vector3(12, 1, 1);
			IslandGenerator islandGenerator = island.AddComponent<IslandGenerator>();
			islandGenerator.obstaclePoints = Enumerable.Range(0, 4).Select(i => Obj("Point" + i, island.transform, 3 * i - 4.5f)).ToArray()
				.Select(p => { p.AddComponent<Renderer>(); return p.transform; }).ToArray();
			islandGenerator.obstaclePrefabs = rocks;
			islandGenerator.bonusPrefabs = bonuses;
			islandGenerator.bonusHeight = 1;
			islandGenerator.islandTextures = textures;
		}

		CFX_InspectorHelp help = Obj("EffectsHelp").AddComponent<CFX_InspectorHelp>();
		// Starts locked; a test unlocks it through EffectsHelp.Unlock.
		help.Locked = true;
		help.Title = "Effects";
		// Placed at z 20 behind the play area, with two 30 by 25 backgrounds under one rigidbody.
		GameObject parallax = Obj("Parallax", null, 0, 0, 20);
		parallax.AddComponent<Rigidbody>();
		ParallaxBackground background = parallax.AddComponent<ParallaxBackground>();
		background.background1 = Obj("Background1", parallax.transform).AddComponent<SpriteRenderer>();
		background.background2 = Obj("Background2", parallax.transform).AddComponent<SpriteRenderer>();
		background.background1.size = background.background2.size = new Vector3(30, 25, 1);
		Label("FPS", canvas, "").gameObject.AddComponent<HUDFPS>();
		Obj("ScreenMaker").AddComponent<ScreenMaker>();
		GameObject line = Obj("Line", null, 2, 0, 0);
		line.AddComponent<Renderer>().size = new Vector3(2, 0.1f, 1);
		line.AddComponent<LineDestroyer>();
		// An effects holder with one sparkle child already playing; a test expects both it and
		// Line to be gone within about two seconds.
		GameObject holder = Obj("Effects", null, 5, 2, 0);
		holder.AddComponent<CFX_AutodestructWhenNoChildren>();
		GameObject sparkle = Obj("Sparkle", holder.transform);
		sparkle.AddComponent<ParticleSystem>().Play();
		sparkle.AddComponent<CFX_AutoDestructShuriken>();
	}

	/// <summary>
	/// Each ice piece is a trigger tagged Obstacle whose SetObstaclePosition points back at its
	/// pair.
	/// </summary>
	static Transform IcePiece(string name, IceObstacle pair, Vector3 size)
	{
		GameObject piece = Obj(name, pair.transform);
		Box(piece, size, true, "Obstacle");
		piece.AddComponent<SetObstaclePosition>().root = pair;
		return piece.transform;
	}

	/// <summary>
	/// Yaw turns the obstacle about y and height sets its box, as with 180 and 1.2 for Rock.
	/// </summary>
	static GameObject Obstacle(string name, float yaw, float height)
	{
		GameObject obstacle = Obj(name);
		obstacle.transform.rotation = Quaternion.Euler(0, yaw, 0);
		Box(obstacle, new Vector3(1, height, 1), true, "Obstacle");
		return Engine.KeepOut(obstacle);
	}

	/// <summary>
	/// The tag is passed in (Gift for the gift, Bonus for the bonuses), the layer is the named
	/// Bonus layer, and each item carries the shared pick-up effect.
	/// </summary>
	static T Item<T>(string name, string tag, GameObject effect) where T : PickUpItem
	{
		GameObject item = Obj(name);
		Box(item, Vector3.one, true, tag);
		item.layer = LayerMask.NameToLayer("Bonus");
		T pickUp = item.AddComponent<T>();
		pickUp.effectPrefab = effect;
		Engine.KeepOut(item);
		return pickUp;
	}

	/// <summary>
	/// Named after its type, as in BonusLife, and tagged Bonus like the other bonuses.
	/// </summary>
	static GameObject BonusItem(Bonus.BonusType type, float value, GameObject effect)
	{
		Bonus bonus = Item<Bonus>("Bonus" + type, "Bonus", effect);
		bonus.type = type;
		bonus.value = value;
		return bonus.gameObject;
	}
}
