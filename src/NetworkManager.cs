using System;
using System.Collections.Generic;
using Assets.Scripts.Util;
using LitJson;

/// <summary>
/// The two-player session: whose turn it is, the scores, sets and shoot-off that InGameManager keeps here,
/// and the packets to and from the rival through the multiplayer service. Each received packet goes to the
/// function set for its header.
/// </summary>
public class NetworkManager : SA.Common.Pattern.Singleton<NetworkManager> {
	public Action OnDisconnectedRival;
	public Action OnDisconnected;

	public Participant myPlayer;
	public Participant rivalPlayer;

	public bool isFirstPlayer = true;
	public bool isMyTurn;
	public bool isMyWin;
	public bool isDeathMatch;
	public bool isRivalLoadingComplete;
	public int myScore;
	public int rivalScore;
	public int setTurn;
	/// <summary>Each shot adds half a turn.</summary>
	public float turnCount;
	/// <summary>Each set's winner: 0 the player, 1 the rival, 2 a draw; -1 not played.</summary>
	public int[] turnWinInfo;
	/// <summary>The shoot-off shots' distances from the centre; float.MaxValue for a miss.</summary>
	public float mainPlayerDMDist;
	public float rivalPlayerDMDist;

	private Dictionary<PacketHeader, Action<string>> recvFunctions = new Dictionary<PacketHeader, Action<string>>();

	public bool isConnected {
		get { return MultiplayerService.isInRoom; }
	}

	void Awake () {
		ResetBattleInfo();
		MultiplayerService.OnMessageReceived = OnRecvPacket;
		MultiplayerService.OnParticipantLeft = () => OnDisconnectedRival();
		MultiplayerService.OnRoomDisconnected = () => OnDisconnected();
	}

	public void SetEventRecvFunction(PacketHeader header, Action<string> recvFunction)
	{
		recvFunctions[header] = recvFunction;
	}

	public void SendPacket(Packet packet)
	{
		MultiplayerService.SendMessage(JsonMapper.ToJson(packet));
	}

	private void OnRecvPacket(string packetText)
	{
		PacketHeader header = EnumUtil<PacketHeader>.Parse((string)JsonMapper.ToObject(packetText)["header"]);
		Action<string> recvFunction;
		if (PacketHeader.LoadingComplete == header) {
			isRivalLoadingComplete = true;
		} else if (recvFunctions.TryGetValue(header, out recvFunction)) {
			recvFunction(packetText);
		}
	}

	/// <summary>
	/// Tells the rival this side has loaded the game.
	/// </summary>
	public void SendLoadingComplete()
	{
		Packet packet = new Packet();
		packet.header = PacketHeader.LoadingComplete.ToString();
		SendPacket(packet);
	}

	public void LeaveRoom()
	{
		MultiplayerService.LeaveRoom();
	}

	/// <summary>
	/// A new game's turns, scores, sets and shoot-off.
	/// </summary>
	public void ResetBattleInfo()
	{
		isMyTurn = false;
		isMyWin = false;
		isDeathMatch = false;
		isRivalLoadingComplete = false;
		ResetScore();
		setTurn = 0;
		turnCount = 0f;
		turnWinInfo = new int[] { -1, -1, -1 };
		mainPlayerDMDist = rivalPlayerDMDist = float.MaxValue;
	}

	/// <summary>
	/// A new set's scores.
	/// </summary>
	public void ResetScore()
	{
		myScore = 0;
		rivalScore = 0;
	}
}
