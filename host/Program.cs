/*
 * After the start, each input line is one command. A number steps that many frames. "mouse x y"
 * moves the pointer, and an optional fourth word sets the button down only if it is "down";
 * neither steps a frame. Any other word is parsed as a KeyCode name, ignoring case, and pressed
 * for one frame.
 */
using System;
using GameKit;
using UnityEngine;

// The start: builds the battle scene, activates BattleController with the stage, then steps frames
// on the input lines that the README describes.
int stage = args.Length > 0 ? int.Parse(args[0]) : 0;
var scene = BattleScene.Build();
Locator.SharedInstance.ActivateController<BattleController>(new BattleParameter(Stage.Load(stage)));
string line;
while ((line = Console.ReadLine()) != null) {
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	int frames = 0;
	if (words.Length == 0) continue;
	if (words[0] == "mouse") {
		Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
		if (words.Length > 3) Input.SetMouseButton(words[3] == "down");
	} else if (!int.TryParse(words[0], out frames)) {
		Input.PressKey(Enum.Parse<KeyCode>(words[0], true));
		frames = 1;
	}
	for (int i = 0; i < frames; i++) {
		Engine.Step();
		var battle = Battle.Instance;
		if (Time.frameCount % 50 == 0 && battle.Stage != null) {
			var room = PhotonManager.Instance.RoomCustomProperties();
			var player = battle.Player;
			// Progress is integer percent of the target: score 250 on a 1000 target prints 25%.
			Console.WriteLine($"{Time.time:F0}s score {battle.score} progress {battle.score * 100 / battle.Stage.TargetScore}% life {DefenseLine.Life} wave {room["wave"] ?? "-"} enemies {room["enemyCount"] ?? "-"} "
				+ $"player {(player == null ? "-" : player.transform.position.x.ToString("F1"))} camera {Camera.main.transform.position.x:F1} fever {(player == null ? 0 : player.FeverTime):F1} drops {battle.dropCount}");
		}
		// The result or ending root becomes active only in OnAppear, so a parameter shows up here
		// once a screen has fully appeared; the program then prints it and exits.
		var shown = scene.resultRoot.activeSelf ? scene.result : scene.endingRoot.activeSelf ? scene.ending : null;
		var p = shown?.Parameter;
		if (p == null) continue;
		Console.WriteLine($"{(shown == scene.ending ? "ending" : "result")}: stage {p.Stage.Id} score {p.Score} waves {p.WaveCount} drops {p.DropCount} camera {p.CameraPosition}");
		return;
	}
}
