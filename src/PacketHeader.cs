/// <summary>
/// What a packet is. The names are the packets' header text.
/// </summary>
public enum PacketHeader {
	StartWait,
	EquipWeapon,
	EquipWeaponCancel,
	MoveAim,
	ShootBullet,
	ChangeWeapon,
	EmoticonChat,
	TurnTimeOut,
	LoadingComplete
}
