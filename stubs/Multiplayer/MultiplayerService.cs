// Stand-in for the platform's real-time multiplayer service (two-player rooms), which can't be reached here:
// no room is ever joined, and what is sent is printed. A test's own call can deliver a message from the
// rival, or report that the rival left or that the connection was lost.
using System;
using UnityEngine;

/// <summary>A player in a room.</summary>
public class Participant
{
	public string DisplayName;
}

public static class MultiplayerService
{
	public static bool isInRoom;
	public static Action<string> OnMessageReceived;
	public static Action OnParticipantLeft;
	public static Action OnRoomDisconnected;

	public static void SendMessage(string data)
	{
		Debug.Log("Multiplayer " + (isInRoom ? "sends " : "(no room) sends ") + data);
	}

	public static void LeaveRoom()
	{
		isInRoom = false;
		Debug.Log("Multiplayer: left the room.");
	}

	/// <summary>A test's own delivery of a message from the rival.</summary>
	public static void Deliver(string data)
	{
		OnMessageReceived(data);
	}

	/// <summary>A test's own report that the rival left.</summary>
	public static void RivalLeft()
	{
		OnParticipantLeft();
	}

	/// <summary>A test's own report that the connection was lost.</summary>
	public static void ConnectionLost()
	{
		OnRoomDisconnected();
	}
}
