/*
 * Connects to Photon and matches two players by joining or creating two-player rooms named "room"
 * plus a number, moving to the next number when a join fails. A player alone in a room sees a wait
 * screen with a 30-second timer. When the second player arrives, the player already in the room
 * picks a random ball position, sends its name, that position and its ball type by RPC, and starts
 * its own side through StaticScript. After that, the Send methods forward local input as RPCs, and
 * the matching [PunRPC] methods pass received input to the same StaticScript, which is cached in
 * OnEnable before any network callback uses it.
 */
using System;
using System.Globalization;
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using Firebase.Analytics;

public class MultiScript : Photon.PunBehaviour {

    /// <summary>
    /// Suffix of every room name tried; as an int field it starts at 0.
    /// </summary>
    int roomNumber; //if create room fail create another room.
    public Text txt; //debug
    public Text txt2; //debug
    StaticScript staticScript;
    public Text txtTime;
    public Text txtNotification;
    public GameObject cvMultiWait;
    /// <summary>
    /// Seconds spent on the wait screen; BeginMultiTime resets it and TimeMulti adds one per
    /// second.
    /// </summary>
    int time;

    private void OnEnable ()
    {
        // Looked up on this same game object; every Photon callback and RPC below goes through it.
        staticScript = GetComponent <StaticScript> ();
    }

    // Use this for initialization
    void Start () {
        // Only clients that connect with this same version string are matched together, so change
        // it here and in ButtonMultiPlayer together.
        PhotonNetwork.ConnectUsingSettings ("basketball1.0"); //Connect to server
	}

    //-------------------------Network-------------------------

    public override void OnFailedToConnectToPhoton (DisconnectCause cause) {
    }

    public override void OnConnectedToMaster()
    {
        // Falls back to the device name when no player name is set; OnPhotonPlayerConnected
        // repeats this fallback before sending the name.
        if (staticScript.name == string.Empty) {
            staticScript.name = SystemInfo.deviceName;
        }
        PhotonNetwork.playerName = staticScript.name;
        // Clears the local player's custom properties each time the master server connection is
        // made.
        PhotonNetwork.player.AllProperties.Clear ();
    }

    /// <summary>
    /// Joining fails when the room is full, for example. Move on to the next room name. roomNumber
    /// is never reset, so later joins begin at the last room number tried.
    /// </summary>
    public override void OnPhotonJoinRoomFailed (object[] codeAndMsg) {
        roomNumber++;
        PhotonNetwork.JoinOrCreateRoom ("room" + roomNumber, new RoomOptions () { maxPlayers = 2 }, null);
    }

    public override void OnJoinedRoom()
    {
        // With two players, this client joined as the second one, so it only sends its ball type
        // and then waits for OnOnStartClient. Otherwise it is alone and starts the wait timer.
        if (PhotonNetwork.room.PlayerCount == 2)
        {
            photonView.RPC ("SetBallType", PhotonTargets.Others, StaticScript.selectedBall);
        }
        else 
        {
            staticScript.cvGameLoading.SetActive (false);
            BeginMultiTime ();
            cvMultiWait.SetActive (true);
        }
    }

    public override void OnPhotonMaxCccuReached () {
        PhotonNetwork.LeaveRoom (true);
        staticScript.cvGameLoading.SetActive (false);
        // Stops the wait timer so a later tick cannot leave a room or show its own notice.
        CancelInvoke ("TimeMulti");
        cvMultiWait.SetActive (false);
        txtNotification.text = "Sever too busy! Please try again later!";
        txtNotification.gameObject.SetActive (true);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        CancelInvoke ("TimeMulti");
        cvMultiWait.SetActive (false);

        // For example, Range gives 3.4567 and Round makes 3.46; both this side and the receiver
        // start from the same rounded values.
        double posX = UnityEngine.Random.Range (3f, 4.8f);
        posX = System.Math.Round (posX, 2);
        double posY = UnityEngine.Random.Range (-1.7f, 1f);
        posY = System.Math.Round (posY, 2);

        // Tells the newcomer this side's ball type; the newcomer sends its own from OnJoinedRoom.
        photonView.RPC ("SetBallType", PhotonTargets.Others, StaticScript.selectedBall);

        staticScript.OnStartMaster (newPlayer.NickName, (float)posX, (float)posY);
        if (staticScript.name == string.Empty)
        {
            staticScript.name = SystemInfo.deviceName;
        }
        // Order is name, x, y, ball; invariant formatting lets OnOnStartClient parse the numbers
        // whatever the receiver's locale.
        string[] _strList = {staticScript.name, posX.ToString(CultureInfo.InvariantCulture), posY.ToString(CultureInfo.InvariantCulture), StaticScript.selectedBall.ToString()};
        // The cast makes Photon send the array as a single argument instead of treating it as the
        // whole parameter list.
        photonView.RPC ("OnOnStartClient", PhotonTargets.Others, (object)_strList);
    }

    public override void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer) {
        // StaticScript is told only when the leaving player's name differs from the local name.
        if (otherPlayer.NickName !=  staticScript.name) {
            staticScript.OnPeersDisconnected ();
        }
        StaticScript.multi.CancelInvoking ();
    }

    //------------------Button------------------
    public void ButtonMultiPlayer()
    {
        StaticScript.AddSound (1);
        FirebaseAnalytics.LogEvent ("MultiClick");
        // Rooms are joined only from the master server; in any other state it shows an error and
        // starts a new connection attempt.
        if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster) {
            staticScript.cvGameLoading.SetActive (true);
            PhotonNetwork.JoinOrCreateRoom ("room" + roomNumber, new RoomOptions () { maxPlayers = 2 }, null);
        } else {
            txtNotification.text = "Network error! Please check your network and try again later!";
            txtNotification.gameObject.SetActive (true);
            PhotonNetwork.ConnectUsingSettings ("basketball1.0");
        }
    }

    public void ButtonMultiClose()
    {
        CancelInvoke ("TimeMulti");
        cvMultiWait.SetActive (false);
        PhotonNetwork.LeaveRoom (true);
    }

    /// <summary>
    /// Each Send method passes its floats to the other player, whose [PunRPC] method of the same
    /// name hands them to StaticScript.
    /// </summary>
    public void MouseDownSend(float _x, float _y)
    {
        photonView.RPC("MouseDown", PhotonTargets.Others, new float[]{_x, _y});
    }

    public void MouseDragSend(float _x, float _y, float _distance)
    {
        photonView.RPC ("MouseDrag", PhotonTargets.Others, new float[]{_x, _y, _distance});
    }

    public void MouseUpSend (float _x, float _y, float _distance)
    {
        photonView.RPC ("MouseUp", PhotonTargets.Others, new float[]{_x, _y, _distance});
    }

    public void ShotSend (float _x, float _y)
    {
        photonView.RPC ("Shot", PhotonTargets.Others, new float[]{_x, _y});
    }

    public void ReplaySend ()
    {
        photonView.RPC ("Replay", PhotonTargets.Others);
    }

    public void YesSend (float _x, float _y)
    {
        photonView.RPC ("Yes", PhotonTargets.Others, new float[]{_x, _y});
    }

    public void NoSend ()
    {
        photonView.RPC ("No", PhotonTargets.Others);
    }

    //--------------------Send--------------------

    //--------------------Receive--------------------
    [PunRPC]
    void OnOnStartClient (string[] _str)
    {
        // Reads the array from OnPhotonPlayerConnected: index 0 is the sender's name, and indexes
        // 1 and 2 are its positions.
        staticScript.OnStartClient (_str[0], float.Parse(_str[1], CultureInfo.InvariantCulture), float.Parse(_str[2], CultureInfo.InvariantCulture));
    }

    [PunRPC]
    void SetBallType (int ball)
    {
        // Stores the opponent's ball type through the static StaticScript.multi reference.
        StaticScript.multi.typeOutBall = ball;
    }

    [PunRPC]
    void MouseDown(float[] _fl)
    {
        staticScript.MouseDown(_fl);
    }

    [PunRPC]
    void MouseDrag(float[] _fl)
    {
        staticScript.MouseDrag (_fl);
    }

    [PunRPC]
    void MouseUp(float[] _fl)
    {
        staticScript.MouseUp (_fl);
    }

    [PunRPC]
    void Shot(float[] _fl)
    {
        staticScript.Shot (_fl);
    }

    [PunRPC]
    void Replay ()
    {
        staticScript.Replay ();
    }

    [PunRPC]
    void Yes (float[] _fl)
    {
        staticScript.Yes (_fl);
    }

    [PunRPC]
    void No ()
    {
        staticScript.No ();
    }
    //--------------------Receive--------------------

    //---WhatIDidWhenIwasOldAndDidNotKnowAnything
    public void Button1()
    {
        PhotonNetwork.JoinOrCreateRoom ("room" + roomNumber, new RoomOptions () { maxPlayers = 2 }, null); //If the room is not created create this room
    }

    public void Button2()
    {
    }

    public void BeginMultiTime ()
    {
        // Shows 00:00 at once, then TimeMulti ticks once per second.
        time = 0;
        TimeSpan t = TimeSpan.FromSeconds (time);
        txtTime.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        Invoke ("TimeMulti", 1f);
    }

    void TimeMulti ()
    {
        time++;
        TimeSpan t = TimeSpan.FromSeconds (time);
        txtTime.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        // On the 31st tick the display reads 00:31 and the search ends. Otherwise the next tick is
        // scheduled, so the chain stops only here or through CancelInvoke.
        if (time > 30)
        {
            PhotonNetwork.LeaveRoom (true);
            cvMultiWait.SetActive (false);
            txtNotification.text = "Can not find the opponent! Please try again later!";
            txtNotification.gameObject.SetActive (true);
        } else
        {
            Invoke ("TimeMulti", 1f);
        }
    }
}
