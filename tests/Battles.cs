/*
 * Integration tests for the battle scene, run as the room's host. Begin resets the engine, the
 * fake Photon server and the battle count. It then builds the scene, activates the
 * BattleController for a stage and adds a remote player whose received list records every synced
 * command. All and Sent filter that record by command id, Shown lists child names to see which
 * background or result is displayed, and Args builds the argument dictionaries units take. Time
 * moves only through Engine.Step and input only through the fake Input, so step counts and the
 * order of calls are part of each expectation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using UnityEngine;
using Xunit;
using ExitGames.Client.Photon;
using static BattleScene;

public class Battles {
	/// <summary>
	/// Replaced by every Begin with a freshly built scene.
	/// </summary>
	BattleScene scene;
	/// <summary>
	/// Joins after the controller has created the room, so its received list holds only what is
	/// sent from then on.
	/// </summary>
	RemotePlayer remote;
	static Battle battle => Battle.Instance;
	static UnitManager units => UnitManager.Instance;

	// Starts the stage's battle as the host does, with a remote player in the room to see what is sent.
	void Begin(int stage = 0, bool firing = false) {
		Engine.Reset();
		PhotonServer.Reset();
		GameData.Instance.battleCount = 0;
		scene = Build();
		// An empty bullet list keeps the player's own weapon from adding CreateShot commands;
		// tests that need automatic fire pass firing true.
		if (!firing) scene.weapon.bullets = new Weapon.Bullet[0];
		Locator.SharedInstance.ActivateController<BattleController>(new BattleParameter(Stage.Load(stage)));
		// Must follow the activation, because PhotonNetwork.room only exists once the controller
		// has created the room.
		remote = PhotonServer.AddRemotePlayer(PhotonNetwork.room);
		Engine.Step(2);
	}

	/// <summary>
	/// Pairs keys with the values after them, e.g. Args("angle", 30f, "velocity", 5f) gives {angle:
	/// 30f, velocity: 5f}. Keys must be strings or the cast throws, and an odd trailing item is
	/// dropped.
	/// </summary>
	static Dictionary<string, object> Args(params object[] pairs) => Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => (string)pairs[2 * i], i => pairs[2 * i + 1]);

	/// <summary>
	/// Skip(1) drops the root, because GetComponentsInChildren returns the root's own Transform
	/// first. Inactive children are left out, so the string shows only what is visible.
	/// </summary>
	static string Shown(GameObject root) => string.Join(" ", root.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
	/// <summary>
	/// Each record is an object[] with the command id at index 0, compared as an int because
	/// commands travel as ints.
	/// </summary>
	IEnumerable<object[]> All(SyncCommand command) => remote.received.Cast<object[]>().Where(c => (int)c[0] == (int)command);
	/// <summary>
	/// Gives the latest matching command, or null if none was sent.
	/// </summary>
	object[] Sent(SyncCommand command) => All(command).LastOrDefault();

	[Fact]
	public void StartCreatesTheRoomAndSpawnsThePlayer() {
		Begin(1);
		Assert.Equal((1, "stage"), (PhotonNetwork.room.customProperties["stage"], PhotonNetwork.room.propertiesListedInLobby[0]));
		Assert.Equal(new Vector3(0, -3), battle.Player.transform.position);
		Assert.Equal(true, PhotonNetwork.player.customProperties["launched"]);
		Assert.Equal("Music/Battle", MusicManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.True(Wipe.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WipeOut"));
		// The count starts at 0 in Begin, so 1 means exactly one battle was started. Life starts
		// at 9.
		Assert.Equal((1, 9, "Backgrounds/Stage1"), (GameData.Instance.battleCount, DefenseLine.Life, Shown(scene.eye)));
	}

	[Fact]
	public void HudShowsProgressCautionAndCounts() {
		Begin();
		battle.IncreaseScore(1500);
		units.CreateEnemy("far", EnemyType.Small, Args("x", 12));
		DefenseLine.IncreaseDamageCount(2);
		Engine.Step();
		// A score of 1500 gives progress 150 and a bar width of 300. Damage 2 takes life from 9 to
		// 7, and the player count 2 is the host plus the remote player.
		Assert.Equal((300, 150, 2, 7), (scene.progressBar.width, scene.progress.Value, scene.players.Value, scene.life.Value));
		// The single enemy at x 12 lights only the right caution.
		Assert.Equal((false, true), (scene.cautionLeft.activeSelf, scene.cautionRight.activeSelf));
	}

	[Fact]
	public void PlayerMovesWithThePadAndTheCameraFollows() {
		Begin();
		var camera = Camera.main.transform;
		// Moved off to show that one step brings the camera back to x 0.
		camera.position = new Vector3(5, 0);
		Engine.Step();
		Assert.Equal(0, camera.position.x);
		Input.mousePosition = RightButton;
		Input.SetMouseButton(true);
		Engine.Step(50);
		float x = battle.Player.transform.position.x;
		// Holding the right button for 50 steps moves the player to x 3.5 to 4. The camera trails
		// behind, between 1 and six units past the player.
		Assert.InRange(x, 3.5f, 4f);
		Assert.InRange(camera.position.x, 1, x + 6);
		Engine.Step(500);
		// After a long hold the camera settles between 9.5 and 10.
		Assert.InRange(camera.position.x, 9.5f, 10);
		battle.battleCamera.Vibrate();
		Assert.True(camera.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"));
	}

	[Fact]
	public void ReachingTheTargetQuitsThreeSecondsLaterUnlessTheNextBattleBegins() {
		Begin();
		// Two increments of 600 and 400 reach 1000, the stage 0 total this test treats as the
		// target.
		battle.IncreaseScore(600);
		battle.IncreaseScore(400);
		Engine.Step(148);
		Assert.Equal((1000, false), (scene.score.Value, scene.resultRoot.activeSelf));
		// Nothing is shown after 148 steps, but 3 more steps open the result with the full score.
		Engine.Step(3);
		Assert.Equal(1000, scene.result.Parameter.Score);
		Begin();
		battle.IncreaseScore(1000);
		// Enabling the next stage before the delay runs out cancels the pending quit, so no result
		// appears even after 200 steps.
		battle.Enable(Stage.Load(0));
		Engine.Step(200);
		Assert.Null(scene.result.Parameter);
	}

	[Fact]
	public void EscapeCancelErrorsAndLifeOpenTheResultOnce() {
		// Four ways out are tried, each after a fresh Begin: Escape, a connection failure, the
		// cancel button, and damage of 9, which empties the starting life of 9.
		foreach (var quit in new Action[] { () => Input.PressKey(KeyCode.Escape), () => PhotonManager.Instance.gameObject.SendMessage("OnConnectionFail"),
			() => { Input.mousePosition = CancelButton; Input.SetMouseButton(true); }, () => DefenseLine.IncreaseDamageCount(9) }) {
			Begin();
			// The room's wave 2 is expected to show up as a WaveCount of 3 in the result.
			PhotonManager.Instance.ModifyRoomCustomProperty("wave", 2);
			battle.IncreaseScore(300);
			quit();
			Engine.Step(3);
			var result = scene.result.Parameter;
			Engine.Step(3);
			// Stepping further must keep the same result object, so each trigger opens the result
			// only once.
			Assert.Same(result, scene.result.Parameter);
			Assert.Equal((0, 300, 3, 0, Camera.main.transform.localPosition), (result.Stage.Id, result.Score, result.WaveCount, result.DropCount, result.CameraPosition));
			Assert.Equal("Backgrounds/Stage0", Shown(scene.resultRoot).Split(' ').Last());
		}
		// On stage 2 with a score of 3000, Escape opens the ending instead of the result.
		Begin(2);
		battle.IncreaseScore(3000);
		Input.PressKey(KeyCode.Escape);
		Engine.Step(3);
		Assert.Equal((true, false), (scene.endingRoot.activeSelf, scene.resultRoot.activeSelf));
	}

	[Fact]
	public void DefenseLineDamageVibratesAndTellsTheOthers() {
		Begin();
		DefenseLine.IncreaseDamageCount(2);
		// Captured before Init, because Init puts life back to 9. A VibrateScreen length of 1
		// means the command carries only its id.
		var seen = (DefenseLine.Life, Camera.main.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"), Sent(SyncCommand.VibrateScreen).Length);
		DefenseLine.Init();
		Assert.Equal((7, true, 1, 9), (seen.Item1, seen.Item2, seen.Item3, DefenseLine.Life));
	}

	[Fact]
	public void JudgeDropShowsFeverAndAwardsCappedDrops() {
		Begin(1);
		for (int i = 0; i < 12; i++) {
			// Only the first call has a judge count left. Twelve calls still stop at 9 drops,
			// which the assertion below expects as the cap.
			GameData.Instance.remainJudgeCountForDrop = i == 0 ? 1 : 0;
			battle.JudgeDrop();
		}
		Assert.Equal((9, 9, "Fever Background"), (battle.dropCount, scene.drops.Value, Shown(scene.eye)));
		// One step ends the fever background while FeverTime is not set.
		Engine.Step();
		Assert.Equal("Backgrounds/Stage1", Shown(scene.eye));
		battle.Player.FeverTime = 1;
		Engine.Step();
		Assert.Equal("Fever Background", Shown(scene.eye));
		// FeverTime 1 shows fever again, and 52 more steps expire it.
		Engine.Step(52);
		Assert.Equal("Backgrounds/Stage1", Shown(scene.eye));
		PhotonManager.Instance.ModifyRoomCustomProperty("wave", 7);
		// The room's wave 7 is expected to give loop count 2 and a flush bomb value of 0.
		Assert.Equal((2, 0), (battle.LoopCount, battle.FlushBombAttackValue));
	}

	[Fact]
	public void LeavingDisconnectsAndTheNextBattleJoinsOrCreatesARoom() {
		Begin();
		var room = PhotonNetwork.room;
		// Rejoining for stage 1 destroys the player. After a step a new room for stage 1 replaces
		// the stage 0 room.
		Rejoin(1);
		Assert.True(battle.Player == null);
		Engine.Step();
		Assert.Equal((false, 1), (PhotonNetwork.room == room, PhotonNetwork.room.customProperties["stage"]));
		// The test expects rejoining for stage 0 to join the original room, where the remote
		// player still is.
		Rejoin();
		Assert.Same(room, PhotonNetwork.room);
	}

	[Fact]
	public void UserWeaponFiresBurstsAimsAndReloads() {
		Begin();
		Engine.Step(2);
		var weapon = new GameObject().AddComponent<Weapon>();
		(weapon.attackCount, weapon.attackInterval, weapon.reloadInterval) = (2, 0.11f, 0.51f);
		// Burst 2 sends the first bullet twice, then the lightning, so each attack adds three
		// CreateShot commands and shots[2] is the first lightning.
		weapon.bullets = new[] { new Weapon.Bullet { burst = 2, autoAim = 3, angleByAttakerMove = 10, position = new Vector3(0.3f, 0.5f) },
			new Weapon.Bullet { type = ShotType.Lightning, requireDistanceToTarget = true, followAttacker = true } };
		var user = new UserWeapon(battle.Player) { Weapon = weapon };
		var fired = new List<int>();
		// Each 0.02 update is followed by an attack attempt. The counts record how many shots had
		// been sent after each update.
		for (int i = 0; i < 34; i++) {
			user.Update(0.02f);
			user.TryAttack(2, battle.Player.transform.position, 0, true, 1);
			fired.Add(All(SyncCommand.CreateShot).Count());
		}
		// The second attack follows (6 shots after update 7). Reloading then holds the count at 6
		// until update 33 starts a new round.
		Assert.Equal("3 6 6 9", $"{fired[5]} {fired[6]} {fired[31]} {fired[32]}");
		var shots = All(SyncCommand.CreateShot).ToArray();
		var (bomber, lightning) = ((Dictionary<string, object>)shots[0][5], (Dictionary<string, object>)shots[2][5]);
		Assert.Equal(2, shots[0][4]);
		Assert.InRange((float)bomber["angle"], 81, 83);
		Assert.Equal((90f, battle.Player.ID()), (lightning["angle"], lightning["playerID"]));
		Assert.InRange((float)lightning["length"], 8.5f, 8.6f);
		Assert.Equal("TFTFTF", string.Concat(battle.GetComponentsInChildren<AudioSource>().Select(a => a.isPlaying ? "T" : "F")));
	}

	static string At<T>() where T : Shot {
		var shot = UnityEngine.Object.FindObjectOfType<T>();
		// Two-decimal x and y of the first shot of that type found, or "gone" once none exists.
		return shot == null ? "gone" : $"{shot.transform.position.x:F2} {shot.transform.position.y:F2}";
	}

	[Fact]
	public void ShotsFlyHitAndGo() {
		Begin();
		Engine.Step(2);
		// A Bomber at (10, 0) with angle 30 and velocity 5 is expected at 10.87, 0.50 after 10
		// steps and gone after 140 more.
		units.CreateShot(null, ShotType.Bomber, new Vector3(10, 0), 1, Args("angle", 30f, "velocity", 5f), false);
		Engine.Step(10);
		var seen = new List<string> { At<Bomber>() };
		Engine.Step(140);
		seen.Add(At<Bomber>());
		units.CreateEnemy("a", EnemyType.Large, Args("x", 10));
		units.CreateEnemy("b", EnemyType.Large, Args("x", 10));
		units.CreateShot(null, ShotType.Bomber, new Vector3(10, 6), 1, Args("angle", 0, "velocity", 0), false);
		// Only the first of the two zero-velocity bombers above the two large enemies is made to
		// pierce.
		Set(UnityEngine.Object.FindObjectOfType<Bomber>(), "Pierce", true);
		units.CreateShot(null, ShotType.Bomber, new Vector3(10, 6), 1, Args("angle", 0, "velocity", 0), false);
		Engine.Step();
		// Records Blast creations, every DestroyShot so far, then the positions of the remaining
		// Bomber and Blast. The expected "2 1 10.00 6.00 10.00 6.00" keeps one bomber and one
		// blast at (10, 6).
		seen.Add($"{All(SyncCommand.CreateShot).Count(c => (ShotType)c[2] == ShotType.Blast)} {All(SyncCommand.DestroyShot).Count()} {At<Bomber>()} {At<Blast>()}");
		Engine.Step(17);
		seen.Add(At<Blast>());
		units.CreateShot(null, ShotType.Laser, battle.Player.transform.position, 1, Args("playerID", battle.Player.ID(), "angle", 90), false);
		// Moving the player after creating the laser shows the laser following to (0.2, -3) and an
		// EnemyDamaged effect sent at (0.2, 2.6).
		battle.Player.transform.position = new Vector3(0.2f, -3);
		Engine.Step();
		var effect = Sent(SyncCommand.CreateEffect);
		seen.Add($"{At<Laser>()} {effect[1]} {(Vector3)effect[2]}");
		Engine.Step(25);
		seen.Add(At<Laser>());
		units.CreateShot(null, ShotType.Lightning, new Vector3(-10, -2), 1, Args("angle", 90, "velocity", 1, "length", 4), false);
		var lightning = UnityEngine.Object.FindObjectOfType<Lightning>();
		Engine.Step(25);
		// After 25 steps the lightning from (-10, -2) with velocity 1 and length 4 is expected at
		// (-10, -1.5), with x scale and texture scale 2. It is gone 25 steps later.
		seen.Add($"{At<Lightning>()} {lightning.transform.localScale.x} {lightning.GetComponent<Renderer>().material.mainTextureScale.x}");
		Engine.Step(25);
		seen.Add(At<Lightning>());
		Assert.Equal("10.87 0.50,gone,2 1 10.00 6.00 10.00 6.00,gone,0.20 -3.00 EnemyDamaged (0.2, 2.6, 0.0),gone,-10.00 -1.50 2 2,gone", string.Join(",", seen));
	}

	[Fact]
	public void ClearingTheFieldSendsTheNextWave() {
		Begin();
		var seen = new List<string>();
		for (int i = 0; i < 4; i++) {
			Engine.Step(2);
			// All is cumulative, so ids holds every enemy sent so far (3, 6, 9, 12) and earlier
			// ids are destroyed again on each pass.
			var ids = All(SyncCommand.CreateEnemy).Select(c => (string)c[1]).ToList();
			seen.Add($"{UnityEngine.Object.FindObjectOfType<WaveManager>().wave} {battle.LoopCount} {ids.Count} {PhotonManager.Instance.RoomCustomProperties()["enemyCount"]}");
			foreach (var id in ids) units.DestroyEnemy(id, false);
		}
		// Clearing three enemies sends the next wave of three. The loop count turns 1 at wave 3.
		Assert.Equal("0 0 3 3,1 0 6 3,2 0 9 3,3 1 12 3", string.Join(",", seen));
		Assert.Equal(1, All(SyncCommand.CreateEnemy).Count(c => ((Dictionary<string, object>)c[3]).ContainsKey("item")));
		battle.RequestQuit();
		Engine.Step(2);
		// Four waves were reached, so the result reports 4.
		Assert.Equal(4, scene.result.Parameter.WaveCount);
	}

	[Fact]
	public void ShotsKillEnemiesForScoreAndCrossingEnemiesCostLife() {
		Begin(0, true);
		Engine.Step(150);
		// With automatic fire, 150 steps kill three enemies for a score of 300 with no life lost.
		Assert.Equal((300, 3, 9), (battle.score, All(SyncCommand.DestroyEnemy).Count(), DefenseLine.Life));
		// Each destroyed enemy's damage commands must add up to 3.
		Assert.All(All(SyncCommand.DestroyEnemy), d => Assert.Equal(3, All(SyncCommand.IncreaseEnemyDamageCount).Where(c => c[1] == d[1]).Sum(c => (int)c[2])));
		units.CreateEnemy("low", EnemyType.Small, Args("x", -12));
		// Placed low at y -3.9 on the left so it crosses the defense line within the next 10
		// steps.
		units.ModifyEnemyState("low", false, new object[] { new Vector3(-12, -3.9f) });
		Engine.Step();
		var seen = $"{scene.cautionLeft.activeSelf} ";
		Engine.Step(10);
		// The left caution shows while the enemy is on the field. Its crossing then costs one life
		// (9 to 8) and clears the caution.
		Assert.Equal("True 8 False", seen + DefenseLine.Life + " " + scene.cautionLeft.activeSelf);
		Engine.Step(2200);
		// Left running for 2200 steps, the battle ends with a score between 1000 and 1500.
		Assert.InRange(scene.result.Parameter.Score, 1000, 1500);
	}

	[Fact]
	public void KilledEnemyDropsItsItemAndThePlayerTakesItForFever() {
		Begin();
		battle.Player.transform.position = new Vector3(8, -3);
		units.CreateEnemy("carrier", EnemyType.Large, Args("x", 8, "item", 0));
		GameData.Instance.remainJudgeCountForDrop = 0;
		// A damage of 100 kills the carrier in one hit, with the judge count already used up.
		units.CreateShot(null, ShotType.Bomber, new Vector3(8, 6), 100, Args("angle", 0, "velocity", 0), false);
		Engine.Step();
		// Index 3 of CreateItem is the position, where the carrier was hit.
		Assert.Equal(new Vector3(8, 6), Sent(SyncCommand.CreateItem)[3]);
		Engine.Step(250);
		Assert.NotNull(Sent(SyncCommand.DestroyItem));
		// The player stands at x 8 under the item, so within 250 steps it takes the item, gets one
		// drop and enters fever.
		Assert.Equal((1, "Fever Background"), (battle.dropCount, Shown(scene.eye)));
		Assert.InRange(battle.Player.FeverTime, 5, 10);
	}

	[Fact]
	public void CommandsFromAnotherPlayerAreApplied()
	{
		Begin();
		// Making the remote player master turns this client into a receiver of the commands below.
		PhotonNetwork.room.masterClientId = remote.ID;
		units.DestroyAll();
		var seen = new List<string>();
		// Collects log output so an unknown command shows up in seen as an error entry.
		Application.logMessageReceived = (message, stack, type) => seen.Add(type + " " + message);
		void Deliver(params object[] command)
		{
			// Enum ids are converted to int, the form commands are matched by.
			command[0] = Convert.ToInt32(command[0]);
			remote.Deliver(command);
			Engine.Step();
			// Snapshots the field as name plus rounded x plus enemy damage count. Skip(2) drops
			// the field and its first descendant, and inactive objects are not listed.
			seen.Add(string.Join(" ", scene.field.GetComponentsInChildren<Transform>().Skip(2).Select(t => t.name + t.position.x.ToString("F0") + t.GetComponent<Enemy>()?.damageCount)));
		}
		Deliver(SyncCommand.MoveUnit, remote.ID, new Vector3(5, -3), Vector3.one);
		Deliver(SyncCommand.CreateShot, "r1", ShotType.Bomber, new Vector3(7, 0), 1, Args("angle", 0, "velocity", 0));
		Deliver(SyncCommand.DestroyShot, "r1");
		Deliver(SyncCommand.CreateEnemy, "r2", EnemyType.Small, Args("x", 9));
		Deliver(SyncCommand.IncreaseEnemyDamageCount, "r2", 2);
		Deliver(SyncCommand.ModifyEnemyState, "r2", new object[] { new Vector3(8, 0) });
		// Disabling the enemy root gives the empty entry in the expected string, and enabling it
		// restores Small82.
		Deliver(SyncCommand.EnableEnemyRoot, false);
		Deliver(SyncCommand.EnableEnemyRoot, true);
		Deliver(SyncCommand.DestroyEnemy, "r2");
		Deliver(SyncCommand.CreateEnemyShot, "r3", EnemyShotType.Normal, new Vector3(6, 0), Vector3.one, Vector3.zero, 1);
		Deliver(SyncCommand.DestroyEnemyShot, "r3");
		Deliver(SyncCommand.CreateItem, "r4", ItemType.Fever, new Vector3(4, 0));
		Deliver(SyncCommand.DestroyItem, "r4");
		Deliver(SyncCommand.CreateEffect, EffectType.EnemyDamaged, new Vector3(3, 0));
		Deliver(SyncCommand.VibrateScreen);
		Deliver(99);
		// Delivered without a step and followed by a disconnect. The expected string holds only
		// one error, so this command produces no log.
		remote.Deliver(new object[] { 99 });
		PhotonNetwork.Disconnect();
		Engine.Step();
		Assert.Equal("Player5,Player5 Bomber7,Player5,Small90 Player5,Small92 Player5,Small82 Player5,,Small82 Player5,Player5,Player5 Enemy Shot6,Player5,"
			+ "Player5 Fever4,Player5,Player5 Enemy Damaged3,Player5 Enemy Damaged3,Error wrong command,Player5 Enemy Damaged3", string.Join(",", seen));
		Assert.NotNull(PhotonManager.Instance.receiveRPC());
		Assert.True(Camera.main.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vibrate"));
	}

	// Leaves (the battle hidden, out of the room), then begins the stage's battle again.
	void Rejoin(int stage = 0) {
		battle.RequestQuit();
		Engine.Step(3);
		// Leaving must take this client out of the room and hide the battle before the next
		// activation.
		Assert.False(PhotonNetwork.inRoom || battle.gameObject.activeSelf);
		Locator.SharedInstance.ActivateController<BattleController>(new BattleParameter(Stage.Load(stage)));
	}

	[Fact]
	public void WhatThisClientSendsTheOthersRead() {
		// Runs with fire on, so the record holds shots as well as moves.
		Begin(0, true);
		Engine.Step();
		Input.mousePosition = RightButton;
		Input.SetMouseButton(true);
		Engine.Step(20);
		Input.SetMouseButton(false);
		Engine.Step(130);
		Assert.Equal(3, All(SyncCommand.MoveUnit).Count());
		var sent = remote.received.ToArray();
		units.DestroyAll();
		// Replays everything this client sent as if it came from the remote player, after clearing
		// all units.
		foreach (var content in sent) remote.Deliver(content);
		Engine.Step();
		// Units rebuilt from the replayed commands must not belong to this client.
		Assert.False(units.FindPlayer(PhotonNetwork.player.ID).GetComponent<Player>().isMine || UnityEngine.Object.FindObjectOfType<Bomber>().isMine);
	}

	[Fact]
	public void AJoinerAsksForThePlayersStatesAndOnlyItIsAnswered() {
		Begin();
		Engine.Step();
		var asker = PhotonServer.AddRemotePlayer(PhotonNetwork.room);
		// The asker names itself as the one to answer.
		asker.Deliver(new object[] { (int)SyncCommand.RequestPlayerState, asker });
		Engine.Step();
		// Single asserts that the asker received exactly one command, the answer.
		var answer = (object[])asker.received.Single();
		remote.Deliver(answer);
		Engine.Step();
		Assert.Equal((battle.Player.ID(), 1), (answer[1], All(SyncCommand.MoveUnit).Count()));
		Rejoin();
		Engine.Step();
		// After rejoining, this client asks for states itself, passing its own player.
		Assert.Same(PhotonNetwork.player, Sent(SyncCommand.RequestPlayerState)[1]);
	}

	[Fact]
	public void AJoinerWaitsForTheWaveAndAMasterStartsFreshOnlyIfNobodyLaunched() {
		Begin();
		var room = PhotonNetwork.room;
		// The remote player counts as launched until its property is cleared below.
		remote.SetCustomProperties(new Hashtable { { "launched", true } });
		var seen = new List<string>();
		foreach (var master in new[] { false, true }) {
			// Each round rejoins: the first as a joiner, the second as master.
			Rejoin();
			(room.customProperties["wave"], room.customProperties["enemyCount"]) = (5, 3);
			if (master) room.masterClientId = PhotonNetwork.player.ID;
			Engine.Step(3);
			seen.Add(battle.doneStart + "");
			if (master) remote.SetCustomProperties(new Hashtable { { "launched", null } });
			else room.customProperties["enemyCount"] = 0;
			Engine.Step(2);
			seen.Add($"{battle.doneStart} {room.customProperties["wave"]} {scene.players.Value}");
		}
		Assert.Equal("False,True 5 2,False,True 0 2", string.Join(",", seen));
	}
}
