/*
 * Applies commands received over Photon while in a room, handling every message that receiveRPC
 * returns in the same frame. Each message is an object array whose element 0 is a SyncCommand
 * code; the other elements are read by position, in a layout that differs per command. Most
 * commands are forwarded to UnitManager, enemy creation goes to EnemyLauncher, screen shake goes
 * to the battle camera, and a player state request is answered directly to the asking player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class SyncCommandManager : MonoBehaviour
{
    void Update()
    {
        // Outside a room no messages are read or dispatched this frame.
        if (!PhotonNetwork.inRoom)
        {
			return;
        }
        object[] response = PhotonManager.Instance.receiveRPC();
        // A null result ends the loop; each pass handles one message, so everything receiveRPC
        // hands back is processed before the frame ends.
        while (response != null)
        {
            // statusを見て処理
            SyncCommand syncCommand = (SyncCommand)(int)response[0];
            switch (syncCommand)
            {
                case SyncCommand.MoveUnit:
                    {
                        // Layout: [1] player id, [2] position, [3] velocity, the same layout the
                        // RequestPlayerState reply below sends.
                        int playerID = Convert.ToInt32(response[1]);
                        Vector3 position = (Vector3)response[2];
                        Vector3 velocity = (Vector3)response[3];
                        // 情報更新
                        UnitManager.Instance.ModifyPlayerState(playerID, position, velocity);
                    }
                    break;
                case SyncCommand.CreateShot:
					{
						// Layout: [1] shot id, [2] shot type, [3] position, [5] argument
						// dictionary; shots created from received commands get an attack of 0.
						string currentId = Convert.ToString(response[1]);
						ShotType st = (ShotType)response[2];
						Vector3 position = (Vector3)response[3];
						int attack = 0;
						UnitManager.Instance.CreateShot(currentId, st, position, attack, (Dictionary<string, object>)response[5], true);
                    }
                    break;
                case SyncCommand.DestroyShot:
					{
						string currentId = Convert.ToString(response[1]);
						UnitManager.Instance.DestroyShot(currentId, false);
                    }
                    break;
                case SyncCommand.CreateEnemy:
					{
						string currentId = Convert.ToString(response[1]);
                        // Layout: [1] enemy id, [2] enemy type, [3] argument dictionary, handed to
                        // EnemyLauncher.Push instead of UnitManager.
                        EnemyType enemyType = (EnemyType)response[2];
                        Dictionary<string, object> args = (Dictionary<string, object>)response[3];
                        EnemyLauncher.Instance.Push(currentId, enemyType, args);
                    }
                    break;
                case SyncCommand.DestroyEnemy:
					{
						string currentId = Convert.ToString(response[1]);
                        UnitManager.Instance.DestroyEnemy(currentId, false);
                    }
                    break;
                case SyncCommand.CreateEnemyShot:
					{
						string currentId = Convert.ToString(response[1]);
                        // Layout: [1] id, [2] enemy shot type, [3] position, [4] direction, [5]
                        // angular velocity, [6] attack.
                        EnemyShotType st = (EnemyShotType)response[2];
                        Vector3 position = (Vector3)response[3];
                        Vector3 direction = (Vector3)response[4];
						Vector3 angularVelocity = (Vector3)response[5];
						int attack = Convert.ToInt32(response[6]);
						UnitManager.Instance.CreateEnemyShot(false, currentId, st, position, direction, angularVelocity, attack);
                    }
                    break;
                case SyncCommand.DestroyEnemyShot:
					{
						string currentId = Convert.ToString(response[1]);
                        UnitManager.Instance.DestroyEnemyShot(currentId, false);
                    }
                    break;
                case SyncCommand.CreateEffect:
					{
                        EffectType effectType = (EffectType)response[1];
						Vector3 position = (Vector3)response[2];
                        UnitManager.Instance.CreateEffect(effectType, position, false);
                    }
                    break;
                case SyncCommand.IncreaseEnemyDamageCount:
					{
						string currentId = Convert.ToString(response[1]);
						// Layout: [1] enemy id, [2] amount to add to its damage count.
						int num = Convert.ToInt32(response[2]);
                        UnitManager.Instance.IncreaseEnemyDamageCount(currentId, num);
						
					}
                    break;
                case SyncCommand.ModifyEnemyState:
					{
						string currentId = Convert.ToString(response[1]);
						// 情報更新
						UnitManager.Instance.ModifyEnemyState(currentId, false, (object[])response[2]); 
                    }
                    break;

                case SyncCommand.RequestPlayerState:
                    {
                        // Answered only when a local player exists; the reply is a MoveUnit
                        // message in the layout this switch reads, sent only to the PhotonPlayer
                        // in element 1.
                        if (Battle.Instance.Player != null)
                        {
                            PhotonPlayer photonPlayer = (PhotonPlayer)response[1];
                            PhotonManager.Instance.serveRPCToOne(photonPlayer, new object[] { SyncCommand.MoveUnit,
													Battle.Instance.Player.ID(),
                                                    Battle.Instance.Player.transform.position,
                                                    Battle.Instance.Player.rigidbody.velocity
                                                });
                        }
                    }
                    break;

                case SyncCommand.CreateItem:
					{
						string currentId = Convert.ToString(response[1]);
						ItemType type = (ItemType)response[2];
						Vector3 pos = (Vector3)response[3];
						// Layout: [1] item id, [2] item type, [3] position.
						UnitManager.Instance.CreateItem(currentId, type, pos);
					}
                    break;
                case SyncCommand.DestroyItem:
					{
						string currentId = Convert.ToString(response[1]);
						UnitManager.Instance.DestroyItem(currentId, false);
					}
                    break;

				case SyncCommand.EnableEnemyRoot:
					{
						bool enable = Convert.ToBoolean(response[1]);
						// Element 1 carries the on or off flag for the enemy root.
						UnitManager.Instance.EnableEnemyRoot(enable, false);
					}
					break;

				case SyncCommand.VibrateScreen:
					{
						// Carries no payload beyond the command code.
						Battle.Instance.battleCamera.Vibrate();
					}
					break;

                default:
                    // An unknown code is logged and skipped; the loop still moves on to the next
                    // message.
                    Debug.LogError("wrong command");
                    break;
            }
            // 再取得
            response = PhotonManager.Instance.receiveRPC();
        }
    }
}
