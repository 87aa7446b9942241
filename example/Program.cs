// The start: plays the engine's part. It builds the scene the scripts are made for, loads it, then
// runs one typed command a line and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The constructor has already sent Awake and Start to every object, so this first status shows the
// opening screen before any command is read.
Scene scene = new Scene();
Console.WriteLine(scene.Status());
string line;
// ReadLine gives null at the end of input, which ends the loop. Each result is printed after the
// command that produced it.
while ((line = Console.ReadLine()) != null)
{
	Console.WriteLine(line + ": " + scene.Run(line));
}

/// <summary>
/// Scene acts as the host engine. It builds every object, keeps references to the scripts so
/// commands and status can reach them, and delivers engine messages itself.
/// </summary>
public class Scene
{
	/// <summary>
	/// Holds every object made through Make, in creation order, and messages reach objects in that
	/// order. Objects made directly with new GameObject, such as the Rock prefab, or through
	/// Object.Instantiate, are not listed, so they never get Awake, Start or frame messages.
	/// </summary>
	public List<GameObject> objects = new List<GameObject>();
	public MainScript main;
	public GameScript game;
	public TerrainBuilder builder;
	public UIViewport viewport;
	public Checkpoint[] checkpoints;
	/// <summary>
	/// Maps a command's button name to two things: the object whose active state and UIButton
	/// decide whether the click is taken, and the action the click runs.
	/// </summary>
	Dictionary<string, (GameObject button, Action click)> buttons;

	/// <summary>
	/// With a null parent the object is a root. The position is stored as a world position, because
	/// the stub Transform never offsets children by their parent.
	/// </summary>
	GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.transform.position = new Vector3(x, y, z);
		objects.Add(go);
		return go;
	}

	/// <summary>
	/// Gives a new named object one component of type T besides its Transform, and returns that
	/// component.
	/// </summary>
	T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	public Scene()
	{
		main = Add<MainScript>("Main");
		// The chained assignments make select and ui the same objects as main.selectCont and
		// main.gameCont. Status names the screen from their activeSelf.
		GameObject select = main.selectCont = Make("Select"), ui = main.gameCont = Make("Game");
		main.endGameCont = Make("End");
		main.labelMoney = Add<UILabel>("money", select);
		main.labelCost = Add<UILabel>("cost", select);
		main.btnBuy = Add<UIButton>("Buy", select);
		main.winLock = Make("Lock", select);
		main.select3d = Make("Showroom");
		// The three models sit under Showroom, so hiding Showroom makes Status report model none,
		// since it checks activeInHierarchy.
		main.items = new[] { Make("Model0", main.select3d), Make("Model1", main.select3d), Make("Model2", main.select3d) };
		// Costs line up by index with items and with game.gameItems. For example, model 2 costs
		// 600.
		main.costs = new[] { 0, 300, 600 };

		game = Add<GameScript>("Race");
		game.gameItems = new[] { Make("Car0"), Make("Car1"), Make("Car2") };
		// Each car gets the Player tag and the Collider that Enter passes to a checkpoint's
		// trigger. All cars start hidden.
		foreach (GameObject car in game.gameItems)
		{
			car.tag = "Player";
			car.AddComponent<Collider>();
			car.SetActive(false);
		}
		game.timerLabel = Add<UILabel>("timer", ui);
		game.scoreLabel = Add<UILabel>("score", ui);
		game.endScoreLabel = Add<UILabel>("end", main.endGameCont);
		game.maxTime = 60f;
		// The array index of each checkpoint is the number that the enter command takes, from 0 to
		// 3.
		checkpoints = new[] { Make("Checkpoint0", null, 0f, 0f, 100f), Make("Checkpoint1", null, 100f, 0f, 200f), Make("Checkpoint2", null, 0f, 0f, 300f), Make("Checkpoint3", null, -100f, 0f, 300f) }.Select(c => c.AddComponent<Checkpoint>()).ToArray();
		game.checkpoints = checkpoints.ToList();
		game.arrow = Make("Arrow", ui, 0f, 0.8f).transform;
		game.soundCheckpoint = Add<AudioSource>("CheckpointSound");
		game.VCC = Add<EVP.VehicleCameraController>("VehicleCamera");
		// Starts disabled, so SendMessage skips it until something enables it.
		game.VCC.enabled = false;

		Add<ADS>("Ads");
		UrlOpen link = Add<UrlOpen>("Link", select);
		link.url = "http://localhost/";

		builder = Add<TerrainBuilder>("TerrainBuilder");
		builder.prefab = new GameObject("Rock");
		builder.terr = Add<Terrain>("Terrain");
		// The heightmap is 1025 by 1025, with 3 alphamap layers of 512 by 512 over a 1000 by 100
		// by 1000 area. TerrainStatus reads the full 512 by 512 alphamap.
		builder.terr.terrainData = new TerrainData(1025, 512, 3, new Vector3(1000f, 100f, 1000f));
		builder.terr.terrainData.treePrototypes = new[] { new TreePrototype(), new TreePrototype() };
		builder.SlopeThreshold = 0.9f;

		// Set before Awake and Start are sent, so scripts can find Camera.main during them.
		Camera.main = Add<Camera>("UICamera");
		GameObject viewportCamera = Make("ViewportCamera");
		viewportCamera.AddComponent<Camera>();
		viewport = viewportCamera.AddComponent<UIViewport>();
		viewport.topLeft = Make("TopLeft", select, -0.5f, 0.5f).transform;
		viewport.bottomRight = Make("BottomRight", select, 0.5f, -0.5f).transform;

		buttons = new Dictionary<string, (GameObject, Action)>
		{
			{ "Left", (Make("Left", select), main.BtnLeft) },
			{ "Right", (Make("Right", select), main.BtnRight) },
			{ "Buy", (main.btnBuy.gameObject, main.BtnBuy) },
			{ "Play", (Make("Play", select), main.StartGame) },
			{ "Link", (link.gameObject, () => link.gameObject.SendMessage("OnClick")) },
		};

		// Every object gets Awake before any object gets Start.
		objects.ForEach(o => o.SendMessage("Awake"));
		objects.ForEach(o => o.SendMessage("Start"));
	}

	/// <summary>
	/// Only two-word commands are recognised. Any other word count switches on null and gives
	/// "unknown command". For example, "click Play" runs Click("Play"), and "wait" alone is
	/// unknown.
	/// </summary>
	public string Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length == 2 ? words[1] : null;
		switch (words.Length == 2 ? words[0] : null)
		{
			case "click":
				return buttons.ContainsKey(arg) ? Click(arg) : "no button " + arg;
			case "enter":
				// For example, "enter 4" or "enter x" gives "no checkpoint" followed by the
				// argument.
				return int.TryParse(arg, out int n) && n >= 0 && n < checkpoints.Length ? Enter(checkpoints[n]) : "no checkpoint " + arg;
			case "wait":
				return float.TryParse(arg, out float seconds) ? Wait(seconds) : "not a number of seconds: " + arg;
			case "menu":
				// Looks among the public methods of TerrainBuilder for one whose ContextMenu label
				// equals the argument; "menu tree" finds the method marked "tree". It then calls
				// that method by name through SendMessage.
				MethodInfo item = typeof(TerrainBuilder).GetMethods().FirstOrDefault(m => m.GetCustomAttribute<ContextMenuAttribute>()?.menuItem == arg);
				if (item == null) return "no menu item " + arg;
				builder.gameObject.SendMessage(item.Name);
				return TerrainStatus();
		}
		return "unknown command";
	}

	// As in NGUI, hidden and disabled buttons take no click, and the lock window lies over Play.
	string Click(string name)
	{
		(GameObject target, Action click) = buttons[name];
		// Left, Right, Play and Link have no UIButton, so only their active state gates the click.
		UIButton button = target.GetComponent<UIButton>();
		// Play is refused while the lock window is shown, even though Play itself is active.
		if (target.activeInHierarchy && (button == null || button.isEnabled) && !(name == "Play" && main.winLock.activeInHierarchy))
		{
			click();
		}
		return Status();
	}

	// Physics: the car moves onto the checkpoint, whose trigger fires if it is active.
	string Enter(Checkpoint checkpoint)
	{
		GameObject car = game.curGameItem;
		// Fails when no car has been chosen, or when the chosen car is hidden.
		if (car == null || !car.activeInHierarchy) return "no car in a race";
		// The car is moved first, so the trigger and later frames see it at the checkpoint.
		car.transform.position = checkpoint.transform.position;
		// An inactive checkpoint is passed over silently, as a disabled trigger would be.
		if (checkpoint.gameObject.activeInHierarchy)
		{
			checkpoint.gameObject.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
		}
		return Status();
	}

	string Wait(float seconds)
	{
		// The frame count is seconds / 0.1, rounded with banker's rounding. "wait 0.1" runs one
		// frame, and "wait 0.25" runs two. Frames use unscaledDeltaTime, so they still run while
		// timeScale is 0.
		for (int i = 0; i < Math.Round(seconds / Time.unscaledDeltaTime); i++)
		{
			Frame("Update");
			Frame("LateUpdate");
		}
		return Status();
	}

	void Frame(string message)
	{
		// The list of active objects is taken once, before any message is sent. An object hidden
		// earlier in the same frame still gets the message, and one shown during the frame does
		// not.
		objects.Where(o => o.activeInHierarchy).ToList().ForEach(o => o.SendMessage(message));
	}

	public string Status()
	{
		// The screen is "end" whenever neither selectCont nor gameCont is active, whatever the
		// state of endGameCont.
		string screen = main.selectCont.activeSelf ? "select" : main.gameCont.activeSelf ? "game" : "end";
		int model = Array.FindIndex(main.items, i => i.activeInHierarchy);
		string s = "screen " + screen + ", model " + (model < 0 ? "none" : model.ToString());
		foreach (UILabel label in new[] { main.labelMoney, main.labelCost, game.timerLabel, game.scoreLabel, game.endScoreLabel })
		{
			// Only labels that can be seen are listed, under their object names, for example "end
			// Your Score: 100".
			if (label.gameObject.activeInHierarchy) s += ", " + label.gameObject.name + " " + label.text;
		}
		Camera camera = viewport.GetComponent<Camera>();
		return s + ", buy " + main.btnBuy.isEnabled + ", lock " + main.winLock.activeSelf + ", arrow " + game.arrow.forward + ", viewport " + camera.rect + " " + camera.enabled;
	}

	string TerrainStatus()
	{
		Transform t = builder.transform;
		TerrainData data = builder.terr.terrainData;
		int[] layers = new int[3];
		int cell = 0;
		// Iterating a [y, x, layer] array walks row by row with the layer changing fastest. The
		// running cell count modulo 3 is therefore the layer, and each layer counts its cells with
		// a non-zero weight.
		foreach (float weight in data.GetAlphamaps(0, 0, 512, 512))
		{
			layers[cell++ % 3] += weight > 0f ? 1 : 0;
		}
		return "objects " + t.childCount + (t.childCount > 0 ? " the last at " + t.GetChild(t.childCount - 1).position : "") + ", heights at (10,10) (300,303) (100,200) (511,511) "
			+ string.Join(" ", new[] { data.GetHeight(10, 10), data.GetHeight(300, 303), data.GetHeight(100, 200), data.GetHeight(511, 511) }) + ", cells of layers 0 1 2 " + string.Join(" ", layers) + ", trees " + data.treeInstanceCount;
	}
}
