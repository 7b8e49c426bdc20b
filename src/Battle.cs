/*
 * Runs one networked battle. Enable resets the per-battle state, spawns the stage background and
 * creates or joins a Photon room tagged with the stage id. Update then moves through three phases
 * each frame: it waits to be in a room, waits until the battle may start, and then runs the
 * battle. While running, it pushes progress, enemy bounds, player count and fever state to
 * BattleUI. It calls RequestQuit on Escape, on a network error, or when defense life reaches zero.
 * RequestQuit hands the score and the background object to an ending or result controller, and
 * acts once per Enable because isQuiting guards it.
 */
using System.Collections.Generic;
using GameKit;
using QuailLib;
using UnityEngine;

public class Battle : MonoBehaviour
{
    [SerializeField]
    private GameObject rootObject = null;
    [SerializeField]
    private GameObject playerPivot;
    [SerializeField]
    private WaveManager waveManager;
    [SerializeField]
    private GameObject eyeTargetObject;
    [SerializeField]
    private GameObject feverBackgroundPrefab;
    /// <summary>
    /// Stage background made in Enable. OnDisable destroys it unless RequestQuit has already
    /// cleared this field after passing the object on in the result parameter.
    /// </summary>
    private GameObject backgroundObject;
    private GameObject feverBackgroundObject;
    public BattleCamera battleCamera;

    /// <summary>
    /// Static handle for the first Battle to wake. Later instances leave it untouched, and
    /// OnDestroy clears it only while it still points to the object being destroyed.
    /// </summary>
    public static Battle Instance { get; private set; }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public Stage Stage { get; private set; }
    public Player Player { get; private set; }
    /// <summary>
    /// doneJoin and doneStart are the phase flags that Update tests in order. Enable resets both,
    /// so each battle goes through joining and starting again.
    /// </summary>
    public bool doneJoin { get; private set; }
    public bool doneStart { get; private set; }

    public int score { get; private set; }

    public int dropCount { get; private set; }

    public bool isQuiting { get; private set; }

    /// <summary>
    /// Call this before the battle can advance, because Update reads Stage and the flags this
    /// method resets.
    /// </summary>
    public void Enable(Stage stage)
    {
        gameObject.SetActive(true);
        doneStart = false;
        doneJoin = false;
        score = 0;
        dropCount = 0;
        isQuiting = false;
        this.Stage = stage;
        // The root stays hidden until Update sees that this client is inside a room.
        rootObject.SetActive(false);
        backgroundObject = (GameObject)GameObject.Instantiate(stage.BackgroundPrefab);
        backgroundObject.transform.parent = eyeTargetObject.transform;
        // Assigning parent keeps the world pose, so the prefab's local position, scale and
        // rotation are copied back to place the background relative to eyeTargetObject as the
        // prefab defines it.
        backgroundObject.transform.localPosition = stage.BackgroundPrefab.transform.localPosition;
        backgroundObject.transform.localScale = stage.BackgroundPrefab.transform.localScale;
        backgroundObject.transform.localRotation = stage.BackgroundPrefab.transform.localRotation;
        // Hides any leftover fever background and makes sure the new normal background is the one
        // shown.
        Fever(false);

        // The first battle of the session creates a room. Every later one tries to join a room
        // with the same stage property, because battleCount is incremented further down.
        if (GameData.Instance.battleCount == 0)
        {
            PhotonManager.Instance.CreateRoom(new Dictionary<string, object>() { { "stage", Stage.Id } }, 9);
        }
        else
        {
            PhotonManager.Instance.TryJoinRoom(new Dictionary<string, object>() { { "stage", Stage.Id } }, 9, 5);
        }
        BattleUI.Instance.SetScore(0);
        BattleUI.Instance.SetDropCount(0);
        BattleUI.Instance.SetDefenseLine(DefenseLine.Life);
        BattleUI.Instance.SetProgress(0);
        GameData.Instance.battleCount++;
        // Drops a delayed RequestQuit that IncreaseScore may have scheduled in an earlier battle.
        CancelInvoke();
    }

    private void OnDisable()
    {
        // This is null when RequestQuit handed the background to the result parameter, so that
        // object is not destroyed here.
        if (backgroundObject != null)
        {
            GameObject.Destroy(backgroundObject);
            backgroundObject = null;
        }
    }

    private void Update()
    {
        if (doneJoin == false)
        {
            if (PhotonNetwork.inRoom)
            {
                rootObject.SetActive(true);
                // A client that is not master asks for the current player state over RPC when it
                // joins.
                if (PhotonNetwork.isMasterClient == false)
                {
                    PhotonManager.Instance.serveRPC(
                            SyncCommand.RequestPlayerState,
                            PhotonNetwork.player
                    );
                }
                BattleUI.Instance.SetStage(Stage);
                doneJoin = true;
            }
        }
        else if (doneStart == false)
        {
            // The battle may start when the room's enemyCount property exists and equals 0.
            bool go = false;
            if (PhotonManager.Instance.RoomCustomProperties().ContainsKey("enemyCount") && System.Convert.ToInt32(PhotonManager.Instance.RoomCustomProperties()["enemyCount"]) == 0)
            {
                go = true;
            }
            // Otherwise only the master can start it, and only when no player carries "launched".
            // For example, a master alone in a fresh room finds no flag, clears the room
            // properties, destroys all units and starts.
            if (go == false && PhotonNetwork.isMasterClient)
            {
                bool launchFlag = true;
                foreach (var player in PhotonNetwork.playerList)
                {
                    if (player.customProperties.ContainsKey("launched"))
                    {
                        launchFlag = false;
                        break;
                    }
                }
                if (launchFlag)
                {
                    PhotonManager.Instance.ClearRoomCustomProperties();
                    UnitManager.Instance.DestroyAll();
                    go = true;
                }
            }
            if (go)
            {
                waveManager.SetBeginWave();
                Player = UnitManager.Instance.CreatePlayer(GameConsts.PlayerSpawnPosition);
                // Marks this player as launched, so a later master does not wipe the room while
                // this battle is running.
                PhotonManager.Instance.ModifyPlayerCustomProperty("launched", true);
                Wipe.WipeOut();
                MusicManager.Play("Battle", true);
                DefenseLine.Init();
                doneStart = true;
            }
        }
        else
        {
            // Integer percent: score 250 with TargetScore 1000 gives 25.
            BattleUI.Instance.SetProgress(score * 100 / this.Stage.TargetScore);
            float left, right;
            UnitManager.Instance.ComputeEnemyHorizontalBound(out left, out right);
            // Enemy bounds are passed relative to the camera's x position.
            BattleUI.Instance.RefreshCautionArrow(left - battleCamera.transform.position.x, right - battleCamera.transform.position.x);
            BattleUI.Instance.SetPlayerCount(PhotonNetwork.playerList.Length);
            // Player is assigned in the start phase, which always runs before this branch.
            Fever(Player.FeverTime > 0);
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                RequestQuit();
            }
            if (PhotonManager.Instance.IsError)
            {
                RequestQuit();
            }
            if (DefenseLine.Life <= 0)
            {
                RequestQuit();
            }
        }
    }

    /// <summary>
    /// Calls after the first one do nothing until Enable resets isQuiting, so the several quit
    /// triggers in Update can overlap harmlessly.
    /// </summary>
    public void RequestQuit()
    {
        if (isQuiting == false)
        {
            isQuiting = true;
            var param = new BattleResultParameter(Stage, score, waveManager.IncreasedWaveCount, dropCount, backgroundObject, Camera.main.transform.localPosition);
            // Only a final stage with the target score reached goes to the ending. Every other
            // quit, including defeat, goes to the result screen.
            if (Stage.IsFinalStage && score >= Stage.TargetScore)
            {
                Locator.SharedInstance.ActivateController<EndingController>(param);
            }
            else
            {
                Locator.SharedInstance.ActivateController<BattleResultController>(param);
            }
            // Clearing the field keeps OnDisable from destroying the background that was passed to
            // the next controller.
            backgroundObject = null;
        }
    }

    public void IncreaseScore(int value)
    {
        score += value;
        BattleUI.Instance.SetScore(score);
        // Once the score reaches the target, RequestQuit is scheduled 3 seconds later. The
        // IsInvoking check stops a second schedule being stacked by later score gains.
        if (IsInvoking() == false && score >= Stage.TargetScore)
        {
            Invoke("RequestQuit", 3);

        }
    }

    /// <summary>
    /// Turns fever on, then counts down a shared counter while the drop cap is not reached. The cap
    /// is 10, or 9 when the stage has a complete reward. When the counter drops below zero,
    /// dropCount rises and the counter is reset to a random value from 0 to 49. For example,
    /// counter 0 becomes -1, a drop is counted, and the counter is reset to, say, 12, so the next
    /// drop needs 13 more calls.
    /// </summary>
    public void JudgeDrop()
    {
        Fever(true);
        int maxDropCount = 10;
        if (Stage.completeReward != null)
        {
            maxDropCount -= 1;
        }
        if (dropCount < maxDropCount)
        {
            GameData.Instance.remainJudgeCountForDrop--;
            if (GameData.Instance.remainJudgeCountForDrop < 0)
            {
                BattleUI.Instance.SetDropCount(++dropCount);
                GameData.Instance.remainJudgeCountForDrop = UnityEngine.Random.Range(0, 50);

            }
        }
    }

    /// <summary>
    /// 周回数
    /// </summary>
    /// <value>
    /// The loopcount.
    /// </value>
    public int LoopCount
    {
        get
        {
            // Integer division: wave 7 with 3 waves per stage gives loop 2.
            return waveManager.wave / this.Stage.waves.Length;
        }
    }

    /// <summary>
    /// 爆弾の攻撃値
    /// </summary>
    public int FlushBombAttackValue
    {
        get
        {
			// Truncated half of EnemyHPBoost: 5 gives 2.
			return (int)(this.Stage.EnemyHPBoost / 2f);
		}
	}

    /// <summary>
    /// The fever background is instantiated once, on first use, and is only toggled after that. The
    /// normal background is shown exactly when fever is off.
    /// </summary>
    public void Fever(bool o)
    {
        if (o)
        {
            if (feverBackgroundObject == null)
            {
                feverBackgroundObject = (GameObject)GameObject.Instantiate(feverBackgroundPrefab);
                feverBackgroundObject.transform.parent = eyeTargetObject.transform;
                feverBackgroundObject.transform.localPosition = feverBackgroundPrefab.transform.localPosition;
                feverBackgroundObject.transform.localScale = feverBackgroundPrefab.transform.localScale;
                feverBackgroundObject.transform.localRotation = feverBackgroundPrefab.transform.localRotation;
            }
            feverBackgroundObject.SetActive(true);

        }
        else
        {
            if (feverBackgroundObject != null)
            {
                feverBackgroundObject.SetActive(false);
            }
        }
        if (backgroundObject != null)
        {
            backgroundObject.SetActive(!o);
        }
    }
}
