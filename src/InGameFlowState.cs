/// <summary>
/// The game scene's states. Single modes go Initilaize, Start, then FlyBullet, ReachedBullet and Wait for
/// each shot, then End; the two-player modes wait for each turn in Network_Wait and end in Network_End.
/// </summary>
public enum InGameFlowState {
	Initilaize,
	Start,
	Network_Wait,
	Network_TurnTimeOut,
	Wait,
	FlyBullet,
	ReachedBullet,
	Network_End,
	End
}
