using UnityEngine;

/// <summary>
/// A player's gun: the bullets left in the stage, the sight's camera, and the shot.
/// </summary>
public class GunController : MonoBehaviour {
	public int remainBulletCount;
	public Camera sightCamera;

	/// <summary>
	/// Spends a bullet (a bought one, while any is left; then the standard one is loaded) and some of the
	/// rifle's durability, then fires a bullet that goes along the path step.
	/// </summary>
	public void Shoot(PlayerManager shooter, Vector3 step)
	{
		UserInfo userInfo = shooter.userInfo;
		remainBulletCount--;

		int bulletIndex = userInfo.currentBulletIndex;
		if (0 < bulletIndex && 0 >= --userInfo.bulletCount[bulletIndex]) {
			userInfo.currentBulletIndex = 0;
			if (userInfo == Common.mainUserInfo) {
				Common.InGameManager.isChangeDefaltBullet = true;
			}
		}

		RifleData rifle = userInfo.GetEquipRifleData();
		if (-1 != rifle.durability) {
			userInfo.riffleDurability[(int)rifle.index] = Mathf.Max(0, userInfo.riffleDurability[(int)rifle.index] - rifle.useDurability);
		}
		if (userInfo == Common.mainUserInfo) {
			Common.InGameManager.RefreshBulletRemainCount();
		}
		SoundManager.Instance.PlaySFX(rifle.shotSoundName);

		GameObject bullet = new GameObject("Bullet");
		bullet.AddComponent<BulletController>().Fly(shooter.transform.position, step, BulletController.Speed * (1f + userInfo.GetAddBulletSpeed()));
	}
}
