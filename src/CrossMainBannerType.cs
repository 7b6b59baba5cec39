/// <summary>
/// The cross-promotion banners. The first four have data and are keyed 0 to 3; DDiDiDDong has none.
/// </summary>
public enum CrossMainBannerType {
	Military,
	SlingShot,
	Archery,
	ShootingKing,
	DDiDiDDong
}
