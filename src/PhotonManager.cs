/*
 * Connects to Photon, finds or creates a room, and sends and receives game commands. TryJoinRoom
 * saves its properties, player count and tries, so the random-join failure callback can try again
 * and then create the room. Outgoing commands go out with RaiseEvent as an object array whose
 * first element is the command's int. OnEvent queues each incoming array, and receiveRPC hands
 * them out one at a time in arrival order.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

// Wraps PhotonNetwork: the connection, the room, its properties and the RPCs between clients.
public class PhotonManager : MonoBehaviour
{
	private Queue<object[]> mReceived = new Queue<object[]>();
	private Dictionary<string, object> mJoinProperties;
	private int mMaxPlayers;
	private int mRemainTries;

	public static PhotonManager Instance { get; private set; }

	// Set by a failure callback, until the next TryConnect.
	public bool IsError { get; private set; }

	private void Awake()
	{
		// Only the first instance is kept, but each one still queues incoming events.
		if (Instance == null) {
			Instance = this;
		}
		PhotonNetwork.OnEventCall += OnEvent;
	}

	private void OnDestroy()
	{
		PhotonNetwork.OnEventCall -= OnEvent;
		if (Instance == this) {
			Instance = null;
		}
	}

	private void OnEvent(byte eventCode, object content, int senderId)
	{
		// The cast expects an object array, which is what serveRPC and serveRPCToOne send.
		mReceived.Enqueue((object[])content);
	}

	public void TryConnect()
	{
		IsError = false;
		if (!PhotonNetwork.connectedAndReady) {
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
	}

	public bool IsReadyToJoinRoom()
	{
		return PhotonNetwork.insideLobby;
	}

	// The room's properties are listed in the lobby, so JoinRandomRoom can match them.
	public void CreateRoom(Dictionary<string, object> properties, int maxPlayers)
	{
		// A null name lets the server pick one.
		PhotonNetwork.CreateRoom(null, new RoomOptions() {
			maxPlayers = (byte)maxPlayers,
			customRoomProperties = ToHashtable(properties),
			customRoomPropertiesForLobby = new List<string>(properties.Keys).ToArray()
		});
	}

	// Joins a random room with the properties; after that many failed tries it creates one.
	public void TryJoinRoom(Dictionary<string, object> properties, int maxPlayers, int tries)
	{
		mJoinProperties = properties;
		mMaxPlayers = maxPlayers;
		mRemainTries = tries;
		PhotonNetwork.JoinRandomRoom(ToHashtable(properties), (byte)maxPlayers);
	}

	private void OnPhotonRandomJoinFailed()
	{
		// The counter drops before the check, so tries 3 gives three joins and then a create;
		// tries 0 or 1 creates after the first failure.
		if (--mRemainTries > 0) {
			PhotonNetwork.JoinRandomRoom(ToHashtable(mJoinProperties), (byte)mMaxPlayers);
		} else {
			CreateRoom(mJoinProperties, mMaxPlayers);
		}
	}

	private void OnConnectionFail()
	{
		IsError = true;
	}

	public void serveRPC(SyncCommand command, params object[] args)
	{
		// For example, serveRPC(MoveUnit, id, position, velocity) sends four elements, with
		// (int)MoveUnit first.
		object[] content = new object[args.Length + 1];
		content[0] = (int)command;
		args.CopyTo(content, 1);
		PhotonNetwork.RaiseEvent(0, content, true, null);
	}

	public void serveRPCToOne(PhotonPlayer player, object[] content)
	{
		// The content must already start with the command, since it is passed as it is.
		PhotonNetwork.RaiseEvent(0, content, true, new RaiseEventOptions() { TargetActors = new int[] { player.ID } });
	}

	public object[] receiveRPC()
	{
		// Gives null when nothing is waiting, so callers can poll until null.
		return mReceived.Count > 0 ? mReceived.Dequeue() : null;
	}

	public Hashtable RoomCustomProperties()
	{
		// Outside a room an empty table is returned, so a lookup such as "wave" gives null.
		return PhotonNetwork.inRoom ? PhotonNetwork.room.customProperties : new Hashtable();
	}

	// Removes the battle's properties; those listed in the lobby stay, so the room can still be found.
	public void ClearRoomCustomProperties()
	{
		Hashtable cleared = new Hashtable();
		foreach (object key in RoomCustomProperties().Keys) {
			if (System.Array.IndexOf(PhotonNetwork.room.propertiesListedInLobby, key) < 0) {
				// A null value removes the key from the room.
				cleared[key] = null;
			}
		}
		PhotonNetwork.room.SetCustomProperties(cleared);
	}

	public void ModifyRoomCustomProperty(string key, object value)
	{
		PhotonNetwork.room.SetCustomProperties(new Hashtable() { { key, value } });
	}

	public void ModifyPlayerCustomProperty(string key, object value)
	{
		PhotonNetwork.player.SetCustomProperties(new Hashtable() { { key, value } });
	}

	private static Hashtable ToHashtable(Dictionary<string, object> properties)
	{
		Hashtable table = new Hashtable();
		foreach (var pair in properties) {
			table[pair.Key] = pair.Value;
		}
		return table;
	}
}
