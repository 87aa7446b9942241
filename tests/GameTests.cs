/*
 * Drives the Scene host through its typed commands, then checks the preferences, labels, active
 * objects, time scale and terrain data left behind. Before each test the constructor deletes all
 * PlayerPrefs and captures console output, so a test starts from an empty save and can look for
 * printed lines such as sounds and ads. Tests run one at a time because the PlayerPrefs file,
 * Time.timeScale and Camera.main are static and shared by every Scene. Preferences are set before
 * a Scene is built, so they are in place when its constructor sends Awake and Start.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	StringWriter console = new StringWriter();

	public GameTests()
	{
		// DeleteAll also removes the file, so no value carries over from another test or an
		// earlier run.
		PlayerPrefs.DeleteAll();
		// xUnit makes a new instance for each test, so each test captures into its own writer.
		Console.SetOut(console);
	}

	/// <summary>
	/// Reads activeSelf, so each object's own flag is reported even when a parent is hidden.
	/// </summary>
	static bool[] Active(GameObject[] objects)
	{
		return Array.ConvertAll(objects, o => o.activeSelf);
	}

	static Scene Race()
	{
		Scene scene = new Scene();
		scene.Run("click Play");
		return scene;
	}

	[Fact]
	public void MenuOpensWithTheSavedProgress()
	{
		PlayerPrefs.SetInt("MONEY", 250);
		PlayerPrefs.SetInt("AvailableItem_2", 1);
		Scene s = new Scene();
		Assert.Contains("Advertisement.Show", console.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("AvailableItem_0"));
		Assert.True(PlayerPrefs.HasKey("AvailableItem_1"));
		Assert.Equal(0, PlayerPrefs.GetInt("AvailableItem_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("AvailableItem_2"));
		Assert.Equal("250", s.main.labelMoney.text);
		Assert.StartsWith("screen select, model 0,", s.Status());
	}

	[Fact]
	public void BrowsingWrapsAtBothEnds()
	{
		Scene s = new Scene();
		s.Run("click Left");
		// Left from model 0 wraps to model 2, the last of the three.
		Assert.Equal(new[] { false, false, true }, Active(s.main.items));
		s.Run("click Right");
		Assert.Equal(new[] { true, false, false }, Active(s.main.items));
	}

	[Fact]
	public void ShopSellsOnlyWhatTheMoneyCovers()
	{
		PlayerPrefs.SetInt("MONEY", 400);
		Scene s = new Scene();
		// With 400 money, model 2 costs 600, so the Buy button is disabled and Play stays refused
		// behind the lock.
		s.Run("click Left");
		Assert.Equal("600", s.main.labelCost.text);
		Assert.False(s.main.btnBuy.isEnabled);
		s.Run("click Buy");
		s.Run("click Play");
		Assert.Equal(400, s.main.money);
		Assert.True(s.main.selectCont.activeSelf);
		s.Run("click Left");
		Assert.True(s.main.btnBuy.isEnabled && s.main.winLock.activeSelf);
		s.Run("click Buy");
		// Model 1 costs 300, so buying it leaves 400 - 300 = 100.
		Assert.Equal(100, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(1, PlayerPrefs.GetInt("AvailableItem_1"));
		Assert.Equal("null", s.main.labelCost.text);
		Assert.False(s.main.btnBuy.isEnabled || s.main.winLock.activeSelf);
	}

	[Fact]
	public void RaceStartsWithTheChosenCar()
	{
		PlayerPrefs.SetInt("AvailableItem_1", 1);
		Scene s = new Scene();
		Assert.Equal(0f, Time.timeScale);
		s.Run("click Right");
		s.Run("click Play");
		GameScript g = s.game;
		Assert.StartsWith("screen game, model none,", s.Status());
		Assert.Equal(new[] { false, true, false }, Active(g.gameItems));
		Assert.Same(g.gameItems[1].transform, g.VCC.target);
		Assert.True(g.VCC.enabled);
		Assert.Equal("0", g.scoreLabel.text);
		Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(s.checkpoints, c => c.gameObject.activeSelf));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void OnlyThePlayerAtTheCurrentCheckpointScores()
	{
		Scene s = Race();
		Collider car = s.game.curGameItem.GetComponent<Collider>();
		// SendMessage skips Enter's active check, so checkpoint 1 gets the message while inactive.
		// Neither the untagged rock nor the car at the wrong checkpoint may score.
		s.checkpoints[0].gameObject.SendMessage("OnTriggerEnter", new GameObject("Rock").AddComponent<Collider>());
		s.checkpoints[1].gameObject.SendMessage("OnTriggerEnter", car);
		Assert.Equal(0f, s.game.score);
		Assert.DoesNotContain("[sound]", console.ToString());
		s.Run("enter 0");
		Assert.Contains("[sound]", console.ToString());
		Assert.Equal("100", s.game.scoreLabel.text);
		Assert.True(s.checkpoints[1].gameObject.activeSelf && !s.checkpoints[0].gameObject.activeSelf);
		s.Run("enter 1");
		s.Run("enter 2");
		s.Run("enter 3");
		// Each checkpoint is worth 100, so four checkpoints give 400.
		Assert.Equal("Your Score: 400", s.game.endScoreLabel.text);
	}

	[Fact]
	public void TimerCountsDownOrUp()
	{
		Scene s = Race();
		// One 0.1 s frame takes 65.05 to 64.95, shown as 01:04. Counting up, 125.6 becomes 125.7,
		// shown as 02:05.
		s.game.curTime = 65.05f;
		s.Run("wait 0.1");
		Assert.Equal("01:04", s.game.timerLabel.text);
		s = new Scene();
		s.game.isIncreaseTime = true;
		s.Run("click Play");
		Assert.Equal(0f, s.game.curTime);
		s.game.curTime = 125.6f;
		s.Run("wait 0.1");
		Assert.Equal("02:05", s.game.timerLabel.text);
		Assert.True(s.game.isStart);
	}

	[Fact]
	public void ArrowPointsFromTheCarToTheCheckpoint()
	{
		Scene s = Race();
		s.Run("enter 0");
		s.Run("wait 0.1");
		Vector3 way = s.checkpoints[1].transform.position - s.checkpoints[0].transform.position;
		// Compared through ToString, which rounds to two decimals, so small float errors do not
		// matter.
		Assert.Equal(way.normalized.ToString(), s.game.arrow.forward.ToString());
	}

	[Fact]
	public void RaceEndAddsTheScoreToTheSavedMoney()
	{
		PlayerPrefs.SetInt("MONEY", 50);
		Scene s = Race();
		s.Run("enter 0");
		// The remaining 0.05 s runs out in one frame, and the saved 50 plus the score of 100 gives
		// the 150 that a new Scene reads.
		s.game.curTime = 0.05f;
		s.Run("wait 0.1");
		Assert.Equal(0f, Time.timeScale);
		Assert.False(s.game.curGameItem.activeSelf);
		Assert.StartsWith("screen end, model none, end Your Score: 100,", s.Status());
		Assert.Equal(150, new Scene().main.money);
	}

	[Fact]
	public void AdsObjectIsKeptAndTheLinkOpens()
	{
		Scene s = new Scene();
		Assert.True(s.objects.Find(o => o.name == "Ads").keptOnLoad);
		s.Run("click Link");
		Assert.Contains("OpenURL http://localhost/", console.ToString());
	}

	[Fact]
	public void ViewportFollowsItsMarkers()
	{
		Scene s = new Scene();
		s.Run("wait 0.1");
		Camera camera = s.viewport.GetComponent<Camera>();
		// The UI camera sits at the origin with orthographicSize 1 on a 1280 by 720 screen, so one
		// unit is 360 px. The markers at x -0.5 and 0.5 map to 460 and 820 px, giving 460/1280 =
		// 0.359375 and a width of 360/1280 = 0.28125. The y values 180 to 540 give 0.25 and 0.5.
		Assert.Equal(new Rect(0.359375f, 0.25f, 0.28125f, 0.5f), camera.rect);
		Assert.Equal(0.5f, camera.orthographicSize);
		Assert.True(camera.enabled);
		s.Run("click Play");
		s.Run("wait 0.1");
		Assert.False(camera.enabled);
	}

	[Fact]
	public void TerrainToolsShapePaintAndPlant()
	{
		Scene s = new Scene();
		TerrainData d = s.builder.terr.terrainData;
		s.Run("menu ASd");
		Assert.Equal(100, s.builder.transform.childCount);
		Assert.Equal(3342.24f, s.builder.transform.GetChild(99).position.z, 2);
		s.Run("menu Zxc");
		Assert.Equal(20f, d.GetHeight(300, 303), 3);
		Assert.Equal(0f, d.GetHeight(300, 310));
		// Seeds one cell on layer 2, so the checks below can show that Zxc333 leaves it unchanged
		// while its neighbour at x 11 gets layer 0.
		d.SetAlphamaps(10, 400, new float[,,] { { { 0f, 0f, 1f } } });
		s.Run("menu Zxc333");
		Assert.Equal(new[] { 1f, 0f, 0f }, Cell(d, 11, 400));
		Assert.Equal(new[] { 0f, 1f, 0f }, Cell(d, 147, 150));
		Assert.Equal(new[] { 0f, 0f, 1f }, Cell(d, 10, 400));
		s.Run("menu Zxc444");
		Assert.Equal(new[] { 0f, 1f, 0f }, Cell(d, 301, 300));
		Assert.Equal(new[] { 1f, 0f, 0f }, Cell(d, 302, 300));
		s.Run("menu tree");
		Assert.InRange(d.treeInstanceCount, 10000, 16000);
		// Tree positions are fractions of the terrain, so multiplying by 512 gives the alphamap
		// cell. Every tree must stand on a cell fully on layer 0.
		Assert.All(d.treeInstances, t => Assert.Equal(1f, Cell(d, (int)(t.position.x * 512), (int)(t.position.z * 512))[0]));
		s.Run("menu Zxc2");
		Assert.Equal(10f, d.GetHeight(100, 200), 3);
	}

	/// <summary>
	/// GetAlphamaps takes x before y, while the returned array is indexed [y, x, layer]. A 1 by 1
	/// read therefore yields the three layer weights of the single cell at (x, y).
	/// </summary>
	static float[] Cell(TerrainData d, int x, int y)
	{
		float[,,] cell = d.GetAlphamaps(x, y, 1, 1);
		return new[] { cell[0, 0, 0], cell[0, 0, 1], cell[0, 0, 2] };
	}
}
