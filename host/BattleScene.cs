/*
 * Builds the whole Battle scene in code and hands back the objects the host program reads. Build
 * first sets which physics layers collide, then creates the cameras, the battle field, the HUD,
 * the unit prefabs with the UnitManager that spawns them, the managers, and the result and ending
 * screens. Every serialized field is filled by Set, through With, while the scene root is still
 * inactive. The root is activated only at the end, so each component's Awake sees its fields
 * already in place.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds in code what the Battle scene and its prefabs would hold; the UI camera shows a pixel a unit.
public class BattleScene {
	/// <summary>
	/// Screen points over the Left, Right and Cancel buttons. The HUD places these relative to the
	/// screen centre, so with a 1136 by 640 screen, Left's -450,-220 lands at 118,100.
	/// </summary>
	public static readonly Vector3 LeftButton = new Vector3(118, 100), RightButton = new Vector3(268, 100), CancelButton = new Vector3(1068, 580);
	/// <summary>
	/// resultRoot and endingRoot are the hidden children that Result returns; their activeSelf
	/// tells the host which screen is showing.
	/// </summary>
	public GameObject resultRoot, endingRoot, cautionLeft, cautionRight, eye, field;
	public ResultController result, ending;
	public UI2DSpriteNumber score, drops, life, progress, players;
	public UI2DSprite progressBar;
	public Weapon weapon;

	// What the editor does for a scene: sets a serialized field, private ones too.
	public static void Set(object target, string field, object value) {
		// Walks up from the runtime type because GetField with NonPublic does not return private
		// fields declared on a base class. A name that no class in the chain declares runs past
		// object, leaves t null and throws.
		var t = target.GetType();
		while (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) t = t.BaseType;
		t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Adds T, then reads fields as name-value pairs: even slots are names and odd slots are
	/// values, so With&lt;Enemy&gt;(go, "hp", 10) sets hp to 10.
	/// </summary>
	static T With<T>(GameObject go, params object[] fields) where T : Component, new() {
		var c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	/// <summary>
	/// The child takes its parent's layer at creation, so the buttons and displays made after
	/// hud.layer is set stay on the UI layer. x and y are local to the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) {
		var go = new GameObject(name) { layer = parent.layer };
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	/// <summary>
	/// A unit template on the given layer, with a box collider width by height and depth 1. Player
	/// reads its rigidbody to move, so its prefab is made with body true.
	/// </summary>
	static GameObject Prefab(string name, int layer, float width, float height, bool body) {
		var prefab = GameObject.CreatePrefab(name);
		prefab.layer = layer;
		prefab.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		if (body) prefab.AddComponent<Rigidbody>();
		return prefab;
	}

	/// <summary>
	/// Ten sprites named "0" to "9", 25 by 50, shared by every number display.
	/// </summary>
	static readonly Sprite[] digits = Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString(), 25, 50)).ToArray();

	static UI2DSpriteNumber Number(GameObject parent, string name, int length) {
		var go = Child(parent, name);
		go.AddComponent<UI2DSprite>();
		return With<UI2DSpriteNumber>(go, "numberSprites", digits, "length", length, "size", 30);
	}

	/// <summary>
	/// Collider and sprite get the same size, so a click anywhere on the drawn button hits it.
	/// </summary>
	static GameObject Button(GameObject parent, string name, float x, float y, int width, int height) {
		var go = Child(parent, name, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		With<UI2DSprite>(go, "width", width, "height", height);
		return go;
	}

	/// <summary>
	/// Makes the controller object and a "Root" child holding the score (7 digits), waves (3) and
	/// drops (2) displays. It stores the controller in ending or result by its type and returns the
	/// hidden child, which OnAppear activates.
	/// </summary>
	GameObject Result<T>(GameObject root, string name) where T : ResultController, new() {
		var go = Child(root, name);
		var shown = Child(go, name + " Root");
		var c = With<T>(go, "rootObject", shown, "score", Number(shown, "Score", 7), "waveCount", Number(shown, "Waves", 3), "dropCount", Number(shown, "Drops", 2));
		if (c is EndingController) ending = c; else result = c;
		shown.SetActive(false);
		return shown;
	}

	/// <summary>
	/// Creates a BattleScene and fills its fields as it goes, then returns it.
	/// </summary>
	public static BattleScene Build() {
		var s = new BattleScene();
		int ui = LayerMask.NameToLayer("UI"), player = LayerMask.NameToLayer("Player"), shot = LayerMask.NameToLayer("Shot");
		int enemy = LayerMask.NameToLayer("Enemy"), enemyShot = LayerMask.NameToLayer("EnemyShot"), item = LayerMask.NameToLayer("Item");
		// Of the units, only shots with enemies, and the player with items and enemy shots, touch.
		foreach (int a in new[] { player, shot, enemy, enemyShot, item })
			foreach (int b in new[] { player, shot, enemy, enemyShot, item }) Physics.IgnoreLayerCollision(a, b);
		// The loops ignore every pair among the five layers, each layer with itself too, so only
		// these three pairs are turned back on.
		Physics.IgnoreLayerCollision(shot, enemy, false);
		Physics.IgnoreLayerCollision(player, item, false);
		Physics.IgnoreLayerCollision(player, enemyShot, false);

		var root = new GameObject("Scene");
		// While the root is inactive, Awake is deferred for every component added under it, so the
		// Set calls below take effect before any Awake and before singletons such as
		// UnitManager.Instance are assigned.
		root.SetActive(false);
		var camera = Child(root, "Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Child(camera, "Shake").AddComponent<Animator>();
		var battleCamera = camera.AddComponent<BattleCamera>();
		// Placed at y 1000, the height of the HUD, so the UI camera looks at the HUD away from the
		// field around the origin.
		var uiCameraObject = Child(root, "UI Camera", 0, 1000);
		uiCameraObject.layer = ui;
		// Half the screen height as orthographic size gives one unit per pixel, so HUD positions
		// are pixels from the screen centre.
		var uiCamera = With<Camera>(uiCameraObject, "orthographicSize", Screen.height / 2f);
		uiCameraObject.AddComponent<UICamera>();

		var battle = Child(root, "Battle");
		// Battle gets the field as rootObject and UnitManager gets it as unitRoot, so spawned
		// units sit under it.
		var field = s.field = Child(battle, "Field");
		battle.AddComponent<SyncCommandManager>();
		var enemies = Child(field, "Enemies");
		var waves = field.AddComponent<WaveManager>();
		field.AddComponent<EnemyLauncher>();
		// Kept inactive, WaveManager and EnemyLauncher under it neither wake nor update, and
		// EnemyLauncher.Instance stays unset until something activates the field.
		field.SetActive(false);
		With<Battle>(battle, "rootObject", field, "waveManager", waves, "eyeTargetObject", s.eye = Child(battle, "Eye"), "feverBackgroundPrefab", GameObject.CreatePrefab("Fever Background"), "battleCamera", battleCamera);

		var hud = Child(battle, "HUD", 0, 1000);
		hud.layer = ui;
		// The two arrow buttons are 120 square at -450,-220 and -300,-220, the spots LeftButton
		// and RightButton point at.
		var pad = With<Pad>(hud, "left", Button(hud, "Left", -450, -220, 120, 120).AddComponent<ArrowButton>(), "right", Button(hud, "Right", -300, -220, 120, 120).AddComponent<ArrowButton>());
		With<CancelBtn>(Button(hud, "Cancel", 500, 260, 100, 60), "camera", uiCamera);
		var stage = Child(hud, "Stage", 0, 280);
		stage.AddComponent<UI2DSprite>();
		With<UI2DSprites>(stage, "sprites", Enumerable.Range(0, 3).Select(i => new Sprite("Stage" + i, 200, 40)).ToList());
		// A 300-wide bar pivoted at its left end at x -150, so full width spans -150 to 150.
		s.progressBar = With<UI2DSprite>(Child(hud, "Progress Bar", -150, 240), "width", 300, "pivot", UIWidget.Pivot.Left);
		// The displays are also kept on s for the host: score 7 digits, drops 2, life 2, progress
		// 3 and players 1. The caution arrows sit at x 520 and -520.
		With<BattleUI>(hud, "score", s.score = Number(hud, "Score", 7), "stage", stage.GetComponent<UI2DSprites>(),
			"dropCount", s.drops = Number(hud, "Drops", 2), "pad", pad, "defenseLine", s.life = Number(hud, "Life", 2),
			"progressBar", s.progressBar, "progressNumber", s.progress = Number(hud, "Progress", 3),
			"playerCount", s.players = Number(hud, "Players", 1),
			"cautionArrowRight", s.cautionRight = Child(hud, "Caution Right", 520, 0), "cautionArrowLeft", s.cautionLeft = Child(hud, "Caution Left", -520, 0));

		var playerPrefab = Prefab("Player", player, 1, 1, true);
		playerPrefab.AddComponent<Player>();
		// The Weapon sits on the player prefab, so s.weapon is the template's component, not a
		// spawned player's. It allows three attacks 0.15 s apart and reloads in 0.6 s, each attack
		// firing one Bomber.
		s.weapon = With<Weapon>(playerPrefab, "attackCount", 3, "attackInterval", 0.15f, "reloadInterval", 0.6f, "bullets", new[] {
			new Weapon.Bullet { type = ShotType.Bomber, position = new Vector3(0.3f, 0.5f), velocity = 12, autoAim = 3, angleByAttakerMove = 10 } });
		var bomber = Prefab("Bomber", shot, 0.3f, 0.3f, true);
		With<Bomber>(bomber, "blast", ShotType.Blast);
		// CreateShot plays this source when asked to play sound.
		bomber.AddComponent<AudioSource>().clip = new AudioClip();
		bomber.AddComponent<DestroyOnOutOfField>();
		// No body; it is removed when its 0.3 s animation finishes.
		var blast = Prefab("Blast", shot, 1.5f, 1.5f, false);
		blast.AddComponent<Blast>();
		With<Animator>(blast, "stateLength", 0.3f);
		blast.AddComponent<DestroyOnAnimationFinished>();
		var laser = Prefab("Laser", shot, 10, 0.3f, false);
		// Centre at x 5 makes the 10-long box run from the shot's origin to x 10 instead of being
		// centred on it.
		laser.GetComponent<BoxCollider>().center = new Vector3(5, 0);
		laser.AddComponent<Laser>();
		With<Animator>(laser, "stateLength", 0.5f);
		laser.AddComponent<DestroyOnAnimationFinished>();
		var lightning = Prefab("Lightning", shot, 2, 0.3f, true);
		With<Lightning>(lightning, "Renderer", lightning.AddComponent<Renderer>());
		lightning.AddComponent<ParticleSystem>();
		lightning.AddComponent<DestroyOnParticleSystemFinished>();
		// Small keeps Enemy's defaults (hp 3, score 100, speed 1); Large overrides them with hp
		// 10, score 300 and speed 0.5.
		var small = Prefab("Small", enemy, 1, 1, true);
		small.AddComponent<Enemy>();
		var large = Prefab("Large", enemy, 2, 2, true);
		With<Enemy>(large, "hp", 10, "score", 300, "speed", 0.5f);
		var enemyShotPrefab = Prefab("Enemy Shot", enemyShot, 0.3f, 0.3f, true);
		enemyShotPrefab.AddComponent<EnemyShot>();
		var fever = Prefab("Fever", item, 0.6f, 0.6f, false);
		fever.AddComponent<Item>();
		// Each array is in enum order (bomber, blast, laser, lightning for ShotType; small, large
		// for EnemyType), since UnitManager indexes them with (int)type.
		With<UnitManager>(battle, "unitRoot", field, "enemyRoot", enemies, "playerPrefab", playerPrefab,
			"shotPrefabs", new[] { bomber, blast, laser, lightning }, "enemyPrefabs", new[] { small, large },
			"enemyShotPrefabs", new[] { enemyShotPrefab }, "itemPrefabs", new[] { fever },
			"effectPrefabs", new[] { GameObject.CreatePrefab("Enemy Damaged") });

		Child(root, "Photon").AddComponent<PhotonManager>();
		var music = Child(root, "Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicManager>();
		var wipe = Child(root, "Wipe");
		wipe.AddComponent<Animator>();
		wipe.AddComponent<Wipe>();
		With<BattleController>(Child(root, "Battle Controller"), "rootObject", battle);
		s.resultRoot = s.Result<BattleResultController>(root, "Result");
		s.endingRoot = s.Result<EndingController>(root, "Ending");
		// Activation runs the deferred Awake calls with every field already set.
		root.SetActive(true);
		return s;
	}
}
