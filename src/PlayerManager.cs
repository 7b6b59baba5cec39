using System.Collections;
using UnityEngine;

/// <summary>
/// A shooter. The player in control aims by dragging, raises the scope by pressing fire, and fires on release
/// or at once with OnShoot; the scope drops when its time runs out. In an offline battle both players share
/// the controls, which the main player hands to the one whose turn it is. A rival's copy replays the rival's
/// actions from its packets.
/// </summary>
public class PlayerManager : MonoBehaviour {
	/// <summary>The degrees the aim turns for a drag of one point.</summary>
	public const float AimSpeed = 0.02f;

	public UserInfo userInfo;
	public bool isPlayerControl;
	public bool isTouchDragStart;
	public GameObject audioListener;
	public GunController equipGunController;
	public float zoomTime = 5f;
	public float remainZoomTime;
	public Vector3 shootLastHitRotation;

	private bool isZoom;

	public void Initialize()
	{
		equipGunController = GetComponentInChildren<GunController>();
		if (this == Common.InGameManager.mainPlayer) {
			UIEventListener.Get(Common.InGameManager.contButton.gameObject).onDrag = OnDragAim;
		}
		ResetPlayerItem();
		SetWaitPosition();
	}

	/// <summary>
	/// Takes the equipped items: the scope's zoom in the sight.
	/// </summary>
	public void ResetPlayerItem()
	{
		equipGunController.sightCamera.fieldOfView = Common.defaultZoomValue - userInfo.GetEquipScopeData().zoom;
	}

	/// <summary>
	/// The scope down, with its full time.
	/// </summary>
	public void SetWaitPosition()
	{
		isZoom = false;
		isTouchDragStart = false;
		remainZoomTime = zoomTime;
	}

	public void ResetPlayer(int bulletCount)
	{
		equipGunController.remainBulletCount = bulletCount;
		SetWaitPosition();
	}

	/// <summary>
	/// The player takes position before the stage starts.
	/// </summary>
	public IEnumerator StartDirection()
	{
		SetWaitPosition();
		yield return new WaitForSeconds(1f);
	}

	void Update () {
		if (isZoom && isPlayerControl) {
			remainZoomTime -= Time.deltaTime;
			if (0f >= remainZoomTime) {
				DropScope();
			}
		}
	}

	public void OnContiShoot(bool isPress)
	{
		PlayerManager player = GetControlPlayer();
		if (!player.isPlayerControl) {
			return;
		}
		if (isPress) {
			player.RaiseScope();
		} else if (player.isZoom) {
			player.Fire();
		}
	}

	public void OnShoot()
	{
		PlayerManager player = GetControlPlayer();
		if (player.isPlayerControl) {
			player.Fire();
		}
	}

	private void OnDragAim(GameObject sender, Vector2 delta)
	{
		PlayerManager player = GetControlPlayer();
		if (!player.isPlayerControl) {
			return;
		}
		player.isTouchDragStart = true;
		Vector3 euler = player.transform.localRotation.eulerAngles;
		player.transform.localRotation = Quaternion.Euler(euler.x - delta.y * AimSpeed, euler.y + delta.x * AimSpeed, euler.z);
		ShowTutorial(Common.InGameManager.tutorial_2_Aim_Desc, Common.InGameManager.tutorial_3_Shot_Desc);
		if (NetworkManager.Instance.isConnected) {
			Common.InGameManager.SendMoveAim(player.transform.localRotation.eulerAngles);
		}
	}

	private PlayerManager GetControlPlayer()
	{
		if (!isPlayerControl && GamePlayMode.OfflineBattle == GameManager.Instance.gamePlayMode) {
			return Common.InGameManager.rivalPlayer;
		}
		return this;
	}

	private void RaiseScope()
	{
		isZoom = true;
		remainZoomTime = zoomTime;
		Common.InGameManager.remainScopeTimeGameZoomUI.gameObject.SetActive(true);
		ShowTutorial(Common.InGameManager.tutorial_1_EquipRifle_Desc, Common.InGameManager.tutorial_2_Aim_Desc);
		if (NetworkManager.Instance.isConnected) {
			Common.InGameManager.SendEquipWeapon();
		}
	}

	private void DropScope()
	{
		SetWaitPosition();
		Common.InGameManager.remainScopeTimeGameZoomUI.gameObject.SetActive(false);
		if (NetworkManager.Instance.isConnected) {
			Common.InGameManager.SendEquipWeaponCancel();
		}
	}

	private void Fire()
	{
		Fire(BulletController.PathStep(transform.rotation * Vector3.forward, Common.InGameManager.windVector, userInfo));
	}

	private void Fire(Vector3 step)
	{
		isZoom = false;
		shootLastHitRotation = transform.localRotation.eulerAngles;
		ShowTutorial(Common.InGameManager.tutorial_3_Shot_Desc, null);
		equipGunController.Shoot(this, step);
		Common.InGameManager.StartCoroutine(Common.InGameManager.SetGameState(InGameFlowState.FlyBullet));
	}

	/// <summary>
	/// The tutorial stage's hints follow each other: raise the scope, aim, shoot.
	/// </summary>
	private void ShowTutorial(GameObject shown, GameObject next)
	{
		if (shown.activeSelf) {
			shown.SetActive(false);
			if (null != next) {
				next.SetActive(true);
			}
		}
	}

	public IEnumerator ForceEquipWeaponDirection()
	{
		isZoom = true;
		yield return null;
	}

	public void ForceEquipWeaponCancelDirection()
	{
		SetWaitPosition();
	}

	public void ForcePlayerRotation(Vector3 rotation)
	{
		transform.localRotation = Quaternion.Euler(rotation);
	}

	/// <summary>
	/// The rival's shot, which went from its aim to where it hit.
	/// </summary>
	public void ForceShoot(Vector3 rotation, Vector3 hitPosition)
	{
		ForcePlayerRotation(rotation);
		Vector3 toHit = hitPosition - transform.position;
		Fire(toHit * (1f / toHit.magnitude));
	}
}
