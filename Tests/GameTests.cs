/*
 * Drives the game scene through the Host as typed lines and checks live objects and printed
 * screens: riding before and after the first tap, camera and parallax, level layout and recycling,
 * pick-ups and damage. Run turns off the level's own colliders after the first tap, so only items
 * placed ahead of the player by Place and PlaceObstacle can touch it. Player is looked up on each
 * use rather than stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests
{
	static PlayerController Player => One<PlayerController>();

	/// <summary>A clone of one of the islands' bonus prefabs (0 gift, 1 life, 2 magnet, 3 shield) ahead of the player.</summary>
	static GameObject Place(int bonus, float ahead, float y = 1) => UnityEngine.Object.Instantiate(One<IslandGenerator>().bonusPrefabs[bonus],
		Player.transform.position + new Vector3(ahead, y - 1, 0), Quaternion.identity);

	/// <summary>
	/// Clones index 1 of the rocks, the IceBlock, at the player's height.
	/// </summary>
	static GameObject PlaceObstacle(float ahead) => UnityEngine.Object.Instantiate(One<IslandGenerator>().obstaclePrefabs[1],
		Player.transform.position + Vector3.right * ahead, Quaternion.identity);

	/// <summary>Starts the run with the level's own obstacles and items switched off, so only placed ones count.</summary>
	static Host Run()
	{
		Host host = Game();
		host.Do("tap");
		// Only the road and colliders under the player, such as the Head sensor, stay on. Items
		// placed later are cloned after this, so they stay enabled.
		foreach (Collider c in Engine.Live().OfType<Collider>().Where(c => c.tag != "Road" && c.transform.root != Player.transform))
			c.enabled = false;
		return host;
	}

	[Fact]
	public void NothingMovesBeforeTheFirstTap()
	{
		Host host = Menu();
		Assert.Contains("sound: GameMusic", host.Do("MainMenu.PlayButtonEvent") + host.Do("wait 1"));
		Assert.Contains("Distance: Distance: 0", host.Do("wait 1"));
		Assert.Equal(0, Player.transform.position.x);
		Assert.Equal(10, Engine.Find("FingerTrail").GetComponent<TrailRenderer>().time);
		host.Do("tap");
		Assert.False(Engine.Find("TapText").activeSelf || Engine.Find("Finger").activeSelf);
		Assert.Equal(0, Engine.Find("FingerTrail").GetComponent<TrailRenderer>().time);
		Assert.True(Engine.Find("Trail").activeSelf);
		// One second of riding after the tap reads 10.
		Assert.Contains("Distance: Distance: 10", host.Do("wait 1"));
	}

	[Fact]
	public void RideMovesCameraParallaxAndDistanceOnlyGrows()
	{
		Host host = Game();
		host.Do("tap");
		Player.health = 100000;
		Transform camera = Camera.main.transform, bg1 = Engine.Find("Background1").transform, bg2 = Engine.Find("Background2").transform;
		float offset = camera.position.x - Player.transform.position.x;
		host.Do("wait 2");
		// The camera may trail the player by up to 0.2 more than at the start, but never gets
		// ahead of that offset.
		Assert.InRange(camera.position.x - Player.transform.position.x, offset - 0.2f, offset);
		Assert.True(One<ParallaxBackground>().GetComponent<Rigidbody>().velocity.x > 0 && bg1.position.x < bg2.position.x);
		// Pushing the player back 15 after two seconds leaves the shown distance at 20, since it
		// only grows.
		Player.transform.position -= Vector3.right * 15;
		Assert.Contains("Distance: Distance: 20", host.Do("wait 0"));
		host.Do("wait 8");
		Assert.True(bg1.position.x > bg2.position.x);
	}

	[Fact]
	public void LevelLaysRecyclesAndClearsIslands()
	{
		bool clearedAnObstacle = false;
		// Layout is random, so at least four runs are made, and up to twenty until the first
		// island has held an obstacle that the player rode through.
		for (int run = 0; run < 4 || !clearedAnObstacle && run < 20; run++)
		{
			Host host = Game();
			float[] ice = Engine.Live().OfType<IceObstacle>().Select(i => i.iceTop.position.x).OrderBy(x => x).ToArray();
			Assert.Equal(10, ice.Length);
			Assert.Equal(30, ice[0], 3);
			Assert.All(ice.Zip(ice.Skip(1)), p => Assert.InRange(p.Second - p.First, 15, 25));
			Assert.All(Engine.Live().Where(c => c.name == "SmallIce(Clone)" || c.name == "Icicle(Clone)"), c => Assert.InRange(c.transform.position.x, 34, ice[9] + 25));
			foreach (IslandGenerator island in Engine.Live().OfType<IslandGenerator>())
			{
				Assert.Single(island.GetComponentsInChildren<Renderer>().Select(r => r.material.mainTexture).Distinct());
				// Each point is 0 when empty, 1 for an obstacle and 2 for a bonus. A neighbour sum
				// of 3 or more rules out an obstacle next to a bonus and two bonuses side by side,
				// while two obstacles (sum 2) pass.
				int[] kinds = island.obstaclePoints.Select(p => Engine.Live().OfType<Collider>().Where(c => Mathf.Abs(c.transform.position.x - p.position.x) < 0.01f)
					.Select(c => c.tag == "Obstacle" ? 1 : 2).FirstOrDefault()).ToArray();
				for (int i = 1; i < kinds.Length; i++)
					Assert.False(kinds[i] + kinds[i - 1] >= 3, string.Join(",", kinds));
			}
			host.Do("tap");
			Player.health = 100000;
			IceObstacle pair = Engine.Live().OfType<IceObstacle>().OrderBy(i => i.iceTop.position.x).First();
			IslandGenerator island1 = Engine.Live().OfType<IslandGenerator>().OrderBy(i => i.transform.position.x).First();
			// Root colliders at or below y 1 within 6 of x 55 are the first island's items.
			GameObject[] placed = Engine.Live().Where(c => c is Collider && c.transform.parent == null && c.transform.position.y <= 1 && Mathf.Abs(c.transform.position.x - 55) < 6).Select(c => c.gameObject).ToArray();
			clearedAnObstacle |= placed.Any(g => g.tag == "Obstacle");
			host.Do("wait 8");
			// After eight seconds the first pair has moved 15 to 25 beyond the last one, and the
			// first island and its items are destroyed.
			Assert.InRange(pair.iceTop.position.x, ice[9] + 15, ice[9] + 25);
			Assert.False(island1);
			Assert.All(placed, g => Assert.False(g));
		}
	}

	[Fact]
	public void PickUpsGiveTheirRewards()
	{
		Host host = Run();
		Place(0, 2);
		string screen = host.Do("wait 0.3");
		Assert.Contains("Score: 5", screen);
		Assert.Contains("sound: Gift", screen);
		Assert.NotNull(One<CFX_AutoRotate>());
		host.Do("wait 2");
		Assert.Null(One<CFX_AutoRotate>());

		// 35 damage leaves 65, one life bonus gives 90, and a second one stops at 100.
		Player.AddDamage(35);
		Place(1, 2);
		Assert.Contains("+25HP", host.Do("wait 0.3"));
		Assert.Equal(90, Player.health);
		Place(1, 2);
		host.Do("wait 0.3");
		Assert.Equal(100, Player.health);

		Place(2, 2);
		Assert.Contains("Magnet Bonus +5sec", host.Do("wait 0.3"));
		Assert.Contains("Score: 6", Host.Show());
		// y 8 puts the gift 7 above the player and 20 ahead, so only the magnet pulls it in, for
		// +5; once the magnet's five seconds are over, a new one stays.
		GameObject pulled = Place(0, 20, 8);
		Assert.Contains("Score: 11", host.Do("wait 1"));
		Assert.False(pulled);
		host.Do("wait 4");
		GameObject left = Place(0, 20, 8);
		host.Do("wait 1");
		Assert.True(left);

		// With the shield the obstacle neither hurts nor has its collider turned off.
		Place(3, 2);
		Assert.Contains("Shield Bonus +5sec", host.Do("wait 0.3"));
		GameObject obstacle = PlaceObstacle(2);
		host.Do("wait 0.3");
		Assert.Equal(100, Player.health);
		Assert.True(obstacle.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void ObstaclesHeadAndOutDamage()
	{
		Host host = Run();
		// A hit costs 35 of 100, the life thumb shows 0.65 and the obstacle's collider goes off;
		// the player's colour changes and is back after half a second.
		GameObject obstacle = PlaceObstacle(2);
		string screen = host.Do("wait 0.3");
		Assert.Equal(65, Player.health);
		Assert.Contains("LifeThumb fill 0.65", screen);
		Assert.Contains("sound: Hit", screen);
		Assert.False(obstacle.GetComponent<Collider>().enabled);
		Assert.NotEqual(1, Player.GetComponent<Renderer>().material.color.g);
		// Riding over the same, now disabled, obstacle again does no harm.
		Player.transform.position -= Vector3.right * 4;
		host.Do("wait 0.5");
		Assert.Equal(65, Player.health);
		Assert.Equal(1, Player.GetComponent<Renderer>().material.color.g);

		Player.transform.position += Vector3.down * 0.7f;
		host.Do("wait 0.1");
		Assert.Equal(65, Player.health);
		// Lowering the body alone did nothing, but dropping the head sensor 1.2 below the player
		// sets health to 65 − 1000 = −935.
		Engine.Find("Head").transform.localPosition = Vector3.down * 1.2f;
		host.Do("wait 0.1");
		Assert.Equal(-935, Player.health);

		host = Game();
		host.Do("tap");
		// x 385 is 5 short of the Out trigger, which the player reaches within the one-second
		// wait.
		Player.transform.position = new Vector3(385, 1, 0);
		Assert.Contains("sound: Loose", host.Do("wait 1"));
	}
}
