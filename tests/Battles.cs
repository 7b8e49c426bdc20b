using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using UnityEngine;
using Xunit;
using static BattleScene;

public class Battles
{
	protected BattleScene scene;
	protected static Battle battle => Battle.Instance;

	// Builds the scene and starts the stage's battle as the host does, until the player is in.
	protected void Begin(int stage = 0, bool firing = false)
	{
		Engine.Reset();
		PhotonServer.Reset();
		GameData.Instance.battleCount = 0;
		scene = Build();
		if (!firing) scene.weapon.bullets = new Weapon.Bullet[0];
		Locator.SharedInstance.ActivateController<BattleController>(new BattleParameter(Stage.Load(stage)));
		Engine.Step(2);
	}

	protected static string Shown(GameObject root) => string.Join(" ", root.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
	protected static object[] Sent(RemotePlayer remote, SyncCommand command) => remote.received.Cast<object[]>().LastOrDefault(c => (int)c[0] == (int)command);

	[Fact]
	public void StartCreatesTheRoomAndSpawnsThePlayer()
	{
		Begin(1);
		Assert.Equal((1, "stage"), (PhotonNetwork.room.customProperties["stage"], PhotonNetwork.room.propertiesListedInLobby[0]));
		Assert.Equal(new Vector3(0, -3), battle.Player.transform.position);
		Assert.Equal(true, PhotonNetwork.player.customProperties["launched"]);
		Assert.Equal("Music/Battle", MusicManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.True(Wipe.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WipeOut"));
		Assert.Equal((1, 9, "Backgrounds/Stage1"), (GameData.Instance.battleCount, DefenseLine.Life, Shown(scene.eye)));
	}

	[Fact]
	public void HudShowsProgressCautionAndCounts()
	{
		Begin();
		battle.IncreaseScore(1500);
		UnitManager.Instance.CreateEnemy("far", EnemyType.Small, new Dictionary<string, object> { { "x", 12 } });
		DefenseLine.IncreaseDamageCount(2);
		Engine.Step();
		Assert.Equal((300, 150, 1, 7), (scene.progressBar.width, scene.progress.Value, scene.players.Value, scene.life.Value));
		Assert.Equal((false, true), (scene.cautionLeft.activeSelf, scene.cautionRight.activeSelf));
	}

	[Fact]
	public void PlayerMovesWithThePadAndTheCameraFollows()
	{
		Begin();
		var camera = Camera.main.transform;
		camera.position = new Vector3(5, 0);
		Engine.Step();
		Assert.Equal(0, camera.position.x);
		Input.mousePosition = RightButton;
		Input.SetMouseButton(true);
		Engine.Step(50);
		float x = battle.Player.transform.position.x;
		Assert.InRange(x, 3.5f, 4f);
		Assert.InRange(camera.position.x, 1, x + 6);
		Engine.Step(500);
		Assert.InRange(camera.position.x, 9.5f, 10);
		battle.battleCamera.Vibrate();
		Assert.True(camera.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"));
	}

	[Fact]
	public void ReachingTheTargetQuitsThreeSecondsLaterUnlessTheNextBattleBegins()
	{
		Begin();
		battle.IncreaseScore(600);
		battle.IncreaseScore(400);
		Engine.Step(148);
		Assert.Equal((1000, false), (scene.score.Value, scene.resultRoot.activeSelf));
		Engine.Step(3);
		Assert.Equal(1000, scene.result.Parameter.Score);
		Begin();
		battle.IncreaseScore(1000);
		battle.Enable(Stage.Load(0));
		Engine.Step(200);
		Assert.Null(scene.result.Parameter);
	}

	[Fact]
	public void EscapeCancelErrorsAndLifeOpenTheResultOnce()
	{
		foreach (var quit in new Action[] { () => Input.PressKey(KeyCode.Escape), () => PhotonManager.Instance.gameObject.SendMessage("OnConnectionFail"),
			() => { Input.mousePosition = CancelButton; Input.SetMouseButton(true); }, () => DefenseLine.IncreaseDamageCount(9) })
		{
			Begin();
			PhotonManager.Instance.ModifyRoomCustomProperty("wave", 2);
			battle.IncreaseScore(300);
			quit();
			Engine.Step(3);
			var result = scene.result.Parameter;
			Engine.Step(3);
			Assert.Same(result, scene.result.Parameter);
			Assert.Equal((0, 300, 3, 0, Camera.main.transform.localPosition), (result.Stage.Id, result.Score, result.WaveCount, result.DropCount, result.CameraPosition));
			Assert.Equal("Backgrounds/Stage0", Shown(scene.resultRoot).Split(' ').Last());
		}
		Begin(2);
		battle.IncreaseScore(3000);
		Input.PressKey(KeyCode.Escape);
		Engine.Step(3);
		Assert.Equal((true, false), (scene.endingRoot.activeSelf, scene.resultRoot.activeSelf));
	}

	[Fact]
	public void DefenseLineDamageVibratesAndTellsTheOthers()
	{
		Begin();
		var remote = PhotonServer.AddRemotePlayer(PhotonNetwork.room);
		DefenseLine.IncreaseDamageCount(2);
		Assert.Equal(7, DefenseLine.Life);
		Assert.True(Camera.main.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"));
		Assert.Single(Sent(remote, SyncCommand.VibrateScreen));
		DefenseLine.Init();
		Assert.Equal(9, DefenseLine.Life);
	}

	[Fact]
	public void JudgeDropShowsFeverAndAwardsCappedDrops()
	{
		Begin(1);
		for (int i = 0; i < 12; i++)
		{
			GameData.Instance.remainJudgeCountForDrop = i == 0 ? 1 : 0;
			battle.JudgeDrop();
		}
		Assert.Equal((9, 9, "Fever Background"), (battle.dropCount, scene.drops.Value, Shown(scene.eye)));
		Engine.Step();
		Assert.Equal("Backgrounds/Stage1", Shown(scene.eye));
		battle.Player.FeverTime = 1;
		Engine.Step();
		Assert.Equal("Fever Background", Shown(scene.eye));
		Engine.Step(52);
		Assert.Equal("Backgrounds/Stage1", Shown(scene.eye));
		PhotonManager.Instance.ModifyRoomCustomProperty("wave", 7);
		Assert.Equal((2, 0), (battle.LoopCount, battle.FlushBombAttackValue));
	}

	[Fact]
	public void LeavingDisconnectsAndTheNextBattleJoinsOrCreatesARoom()
	{
		Begin();
		var room = PhotonNetwork.room;
		PhotonServer.AddRemotePlayer(room);
		Input.PressKey(KeyCode.Escape);
		Engine.Step(3);
		Assert.True(!PhotonNetwork.inRoom && !battle.gameObject.activeSelf && battle.Player == null);
		foreach (var stage in new[] { 0, 1 })
		{
			Locator.SharedInstance.ActivateController<BattleController>(new BattleParameter(Stage.Load(stage)));
			Engine.Step();
			Assert.Equal((stage == 0, stage), (PhotonNetwork.room == room, PhotonNetwork.room.customProperties["stage"]));
			battle.RequestQuit();
			Engine.Step(3);
		}
	}
}
