/// <summary>
/// A message to the rival, sent as JSON. Floats go as text.
/// </summary>
public class Packet {
	/// <summary>
	/// The PacketHeader name as text; NetworkManager parses it to choose which receive function
	/// gets the packet.
	/// </summary>
	public string header;
}

public class Packet_TurnTimeOut : Packet {
}

public class Packet_StartWait : Packet {
	/// <summary>
	/// The wind vector's components, as text like every float here.
	/// </summary>
	public string windX;
	public string windY;
	public string windZ;
}

public class Packet_EquipWeapon : Packet {
}

public class Packet_EquipWeaponCancel : Packet {
}

public class Packet_MoveAim : Packet {
	public string rotX;
	public string rotY;
	public string rotZ;
}

public class Packet_ShootBullet : Packet {
	public string rotX;
	public string rotY;
	public string rotZ;
	/// <summary>
	/// Where the shot hit; the rival's copy turns to the sent aim and fires from there toward this
	/// point.
	/// </summary>
	public string hitX;
	public string hitY;
	public string hitZ;
}

public class Packet_ChangeWeapon : Packet {
	public int bulletIndex;
	public int rifleIndex;
	public int scopeIndex;
	public int armIndex;
}

public class Packet_EmoticonChat : Packet {
	/// <summary>
	/// Shown as the sprite "emoticon_" plus this index.
	/// </summary>
	public int emoticonIndex;
}
