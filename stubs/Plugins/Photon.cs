// Stand-in for Photon PUN classic, the match server: connecting, rooms and RPCs happen here in
// memory and each outward call is printed with "[Photon]". The host plays the opponent through
// the members marked "For the host".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    Others
}

public enum ClientState
{
    Disconnected,
    ConnectedToMaster,
    Joined
}

public enum DisconnectCause
{
}

public class RoomOptions
{
    public int maxPlayers;
}

public class TypedLobby
{
}

public class PhotonPlayer
{
    public string NickName { get; set; } = string.Empty;
    public ExitGames.Client.Photon.Hashtable AllProperties { get; } = new ExitGames.Client.Photon.Hashtable();
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int maxPlayers;

    public string Name { get; internal set; }
    public int PlayerCount => players.Count;
}

public class PhotonView : MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        string args = string.Join(", ", parameters.Select(p => p is Array a ? "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]" : Format(p)));
        Console.WriteLine("[Photon] RPC " + methodName + "(" + args + ") to " + target);
    }

    static string Format(object value)
    {
        return value is float number ? number.ToString("0.####", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

public static class PhotonNetwork
{
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

    public static ClientState connectionStateDetailed { get; private set; } = ClientState.Disconnected;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static Room room { get; private set; }
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }

    public static void ConnectUsingSettings(string gameVersion)
    {
        Console.WriteLine("[Photon] ConnectUsingSettings " + gameVersion);
        connectionStateDetailed = ClientState.ConnectedToMaster;
        Callback("OnConnectedToMaster");
    }

    /// <summary>Joins the named room when it has space, else creates it; a full room fails.</summary>
    public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Console.WriteLine("[Photon] JoinOrCreateRoom " + roomName);
        if (!rooms.TryGetValue(roomName, out Room target))
        {
            target = rooms[roomName] = new Room { Name = roomName, maxPlayers = roomOptions.maxPlayers };
        }
        if (target.PlayerCount >= target.maxPlayers)
        {
            Callback("OnPhotonJoinRoomFailed");
            return;
        }
        target.players.Add(player);
        room = target;
        connectionStateDetailed = ClientState.Joined;
        Callback("OnJoinedRoom");
    }

    /// <summary>Back to the master server; the opponents of that room are gone with it.</summary>
    public static void LeaveRoom(bool becomeInactive = true)
    {
        Console.WriteLine("[Photon] LeaveRoom");
        if (room != null)
        {
            rooms.Remove(room.Name);
            room = null;
            connectionStateDetailed = ClientState.ConnectedToMaster;
        }
    }

    /// <summary>For the host: an opponent waits in that room before we join it.</summary>
    public static void AddWaitingPlayer(string nickName, string roomName)
    {
        if (!rooms.TryGetValue(roomName, out Room target))
        {
            target = rooms[roomName] = new Room { Name = roomName, maxPlayers = 2 };
        }
        target.players.Add(new PhotonPlayer { NickName = nickName });
    }

    /// <summary>For the host: an opponent joins our room (only while we are in one).</summary>
    public static void OpponentJoins(string nickName)
    {
        PhotonPlayer other = new PhotonPlayer { NickName = nickName };
        room.players.Add(other);
        Callback("OnPhotonPlayerConnected", other);
    }

    /// <summary>For the host: the opponent leaves our room (only while we are in one).</summary>
    public static void OpponentLeaves()
    {
        PhotonPlayer other = room.players.FirstOrDefault(p => p != player) ?? new PhotonPlayer();
        room.players.Remove(other);
        Callback("OnPhotonPlayerDisconnected", other);
    }

    /// <summary>For the host: the server's other callbacks.</summary>
    public static void ServerCallback(string name)
    {
        if (name == "OnFailedToConnectToPhoton")
        {
            connectionStateDetailed = ClientState.Disconnected;
            room?.players.Remove(player);
            room = null;
        }
        Callback(name);
    }

    /// <summary>For the host: an opponent's RPC, delivered to the [PunRPC] method of that name on
    /// the PhotonView's object, its arguments converted to the parameter types.</summary>
    public static bool ReceiveRpc(string methodName, string[] args)
    {
        PhotonView view = UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault();
        if (view == null)
        {
            return false;
        }
        foreach (UnityEngine.MonoBehaviour behaviour in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = Engine.FindMethod(behaviour.GetType(), methodName);
            if (method != null && method.GetCustomAttribute<PunRPC>() != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values;
                if (parameters.Length == 1 && parameters[0].ParameterType.IsArray)
                {
                    Type element = parameters[0].ParameterType.GetElementType();
                    Array array = Array.CreateInstance(element, args.Length);
                    for (int i = 0; i < args.Length; i++)
                    {
                        array.SetValue(Convert.ChangeType(args[i], element, CultureInfo.InvariantCulture), i);
                    }
                    values = new object[] { array };
                }
                else
                {
                    values = parameters.Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                }
                Engine.Call(behaviour, method, values);
                return true;
            }
        }
        return false;
    }

    /// <summary>For the host: a new start with no connection and no rooms.</summary>
    public static void Reset()
    {
        rooms.Clear();
        room = null;
        player = new PhotonPlayer();
        connectionStateDetailed = ClientState.Disconnected;
    }

    static void Callback(string name, object argument = null)
    {
        MethodInfo method = typeof(Photon.PunBehaviour).GetMethod(name);
        foreach (Photon.PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
        {
            Engine.Call(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnPhotonMaxCccuReached()
        {
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
        }
    }
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
    }
}
