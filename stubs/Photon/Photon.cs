// Stand-in for Photon (PUN classic's client with the ExitGames client, and the game server): a plain
// in-process stand-in with no network, with only the members that src/ calls. Results come back as
// PUN's callbacks, sent to every script.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] { get { return TryGetValue(key, out var v) ? v : null; } set { base[key] = value; } }
	}
}

public class PhotonPlayer {
	public int ID { get; internal set; }
	public Hashtable customProperties = new Hashtable();

	/// <summary>
	/// Applies at once and sends no property-changed callback; PUN sends the change through the
	/// server and calls OnPhotonPlayerPropertiesChanged.
	/// </summary>
	public void SetCustomProperties(Hashtable properties) => Room.Merge(customProperties, properties);
}

public class RemotePlayer : PhotonPlayer {
	public Room room;
	public List<object> received = new List<object>();

	public void Deliver(object content) {
		if (PhotonNetwork.room == room) PhotonNetwork.OnEventCall?.Invoke(0, content, ID);
	}
}

public class RoomOptions {
	public byte maxPlayers;
	public Hashtable customRoomProperties = new Hashtable();
	public string[] customRoomPropertiesForLobby = new string[0];
}

public class RaiseEventOptions {
	public int[] TargetActors;
}

public class Room {
	public List<PhotonPlayer> players = new List<PhotonPlayer>();
	public int masterClientId;
	public RoomOptions options;
	public Hashtable customProperties => options.customRoomProperties;
	public string[] propertiesListedInLobby => options.customRoomPropertiesForLobby;
	public void SetCustomProperties(Hashtable properties) => Merge(customProperties, properties);

	internal static void Merge(Hashtable target, Hashtable properties) {
		foreach (var pair in properties) {
			if (pair.Value == null) target.Remove(pair.Key);
			else target[pair.Key] = pair.Value;
		}
	}

	internal void Add(PhotonPlayer player) {
		if (players.Count == 0) masterClientId = player.ID;
		players.Add(player);
	}
}

public static class PhotonServer {
	public static List<Room> rooms = new List<Room>();
	internal static int sLastId;

	// A player of the room that is not this client; the room's masterClientId can name it.
	public static RemotePlayer AddRemotePlayer(Room room) {
		var player = new RemotePlayer { ID = ++sLastId, room = room };
		room.Add(player);
		return player;
	}

	public static void Reset() {
		PhotonNetwork.Disconnect();
		rooms.Clear();
	}
}

public static class PhotonNetwork {
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;

	public static bool connectedAndReady { get; private set; }
	public static bool insideLobby { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
	public static bool inRoom => room != null;
	public static bool isMasterClient => inRoom && room.masterClientId == player.ID;
	public static PhotonPlayer[] playerList => inRoom ? room.players.ToArray() : new[] { player };

	static void Callback(string name) {
		foreach (var go in GameObject.sObjects.ToArray()) go.SendMessage(name, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Connects and enters the lobby synchronously, calling OnJoinedLobby before returning; with
	/// PUN the connection and its callbacks come later from the network.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion) {
		player = new PhotonPlayer { ID = ++PhotonServer.sLastId };
		connectedAndReady = insideLobby = true;
		Callback("OnJoinedLobby");
		return true;
	}

	public static void Disconnect() {
		if (room != null) room.players.Remove(player);
		if (room != null && room.players.Count == 0) PhotonServer.rooms.Remove(room);
		else if (room != null && room.masterClientId == player.ID) room.masterClientId = room.players[0].ID;
		room = null;
		connectedAndReady = insideLobby = false;
	}

	/// <summary>
	/// roomName is ignored here; PUN gives the room that name.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions) {
		if (!insideLobby) return false;
		PhotonServer.rooms.Add(new Room { options = roomOptions });
		Join(PhotonServer.rooms.Last());
		return true;
	}

	/// <summary>
	/// A room with maxPlayers 0 never matches here, since players.Count is never below 0; PUN
	/// treats 0 as no player limit.
	/// </summary>
	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers) {
		if (!insideLobby) return false;
		var found = PhotonServer.rooms.FirstOrDefault(r => r.players.Count < r.options.maxPlayers
			&& (expectedMaxPlayers == 0 || r.options.maxPlayers == expectedMaxPlayers)
			&& expectedCustomRoomProperties.All(p => r.propertiesListedInLobby.Contains(p.Key) && Equals(r.customProperties[p.Key], p.Value)));
		if (found == null) Callback("OnPhotonRandomJoinFailed");
		else Join(found);
		return true;
	}

	static void Join(Room target) {
		target.Add(player);
		room = target;
		insideLobby = false;
		Callback("OnJoinedRoom");
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) {
		if (!inRoom) return false;
		foreach (var p in room.players.OfType<RemotePlayer>())
			if (options == null || options.TargetActors == null || options.TargetActors.Contains(p.ID)) p.received.Add(eventContent);
		return true;
	}
}
