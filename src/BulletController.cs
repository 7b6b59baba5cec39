using System.Collections;
using UnityEngine;

/// <summary>
/// A fired bullet. It flies along the shooter's aim, carried by the wind, and hits the first bonus target or
/// the target board its path passes through; then it reports to InGameManager.ReachedBullet.
/// </summary>
public class BulletController : MonoBehaviour {
	public const float Speed = 150f;
	public const float MaxDistance = 300f;
	public const float BonusTargetRadius = 0.5f;
	public const int BonusGold = 100;
	public const int BonusCash = 5;

	public Vector3 lastHitPosition;
	public Vector3 hittedPosition;
	[System.NonSerialized]
	public GameObject beforeHitObject;

	/// <summary>
	/// Where a shot aimed along the direction goes for each meter it flies: the wind carries it, less the
	/// part its bullet is spared, and less the faster it flies.
	/// </summary>
	public static Vector3 PathStep(Vector3 direction, Vector3 wind, UserInfo shooter)
	{
		return direction + wind * ((1f - shooter.GetDecreaseWindPower()) * Common.windPowerAdjustValue / (1f + shooter.GetAddBulletSpeed()));
	}

	/// <summary>
	/// The aim (Euler angles) that puts the shooter's bullet on the point in this wind.
	/// </summary>
	public static Vector3 AimAt(UserInfo shooter, Vector3 from, Vector3 point, Vector3 wind)
	{
		Vector3 toPoint = point - from;
		Vector3 direction = toPoint * (1f / toPoint.magnitude) - PathStep(Vector3.zero, wind, shooter);
		direction = direction * (1f / direction.magnitude);
		return new Vector3(-Mathf.Asin(direction.y) * Mathf.Rad2Deg, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0f);
	}

	/// <summary>
	/// Flies from the point along the path step (meters a meter flown) and reports what it hit.
	/// </summary>
	public void Fly(Vector3 from, Vector3 step, float speed)
	{
		transform.position = from;
		Transform hitTarget = null;
		float hitDistance = MaxDistance, hitOffset = 0f;
		bool isBonusHit = false;
		foreach (Transform target in Common.AttachTargetObject.transform) {
			bool isBonus = LayerMask.NameToLayer("BonusGold") == target.gameObject.layer || LayerMask.NameToLayer("BonusCash") == target.gameObject.layer;
			if ((!isBonus && target != Common.InGameManager.stageController.targetBoard) || 0f >= step.z) {
				continue;
			}
			float distance = (target.position.z - from.z) / step.z;
			Vector3 point = from + step * distance;
			float offset = new Vector2(point.x - target.position.x, point.y - target.position.y).magnitude;
			if (0f < distance && distance < hitDistance && offset <= (isBonus ? BonusTargetRadius : StageControllerBase.RingRadius(1))) {
				hitDistance = distance;
				hitTarget = target;
				hitOffset = offset;
				isBonusHit = isBonus;
			}
		}
		lastHitPosition = hittedPosition = from + step * hitDistance;

		int addScore = 0;
		int addScoreBonus = 0;
		if (isBonusHit) {
			beforeHitObject = hitTarget.gameObject;
			addScoreBonus = (LayerMask.NameToLayer("BonusCash") == hitTarget.gameObject.layer) ? BonusCash : BonusGold;
		} else if (null != hitTarget) {
			// The smallest ring the hit is in.
			float ringRadius = float.MaxValue;
			foreach (Transform ring in hitTarget) {
				if (hitOffset <= ring.localScale.x / 2f && ring.localScale.x / 2f < ringRadius) {
					ringRadius = ring.localScale.x / 2f;
					beforeHitObject = ring.gameObject;
					addScore = int.Parse(ring.name);
				}
			}
		}
		StartCoroutine(Flight(from, step, speed, hitDistance, addScore, addScoreBonus));
	}

	private IEnumerator Flight(Vector3 from, Vector3 step, float speed, float hitDistance, int addScore, int addScoreBonus)
	{
		for (float flown = 0f; flown < hitDistance; flown += speed * Time.deltaTime) {
			transform.position = from + step * flown;
			yield return null;
		}
		transform.position = hittedPosition;
		if (0 < addScoreBonus) {
			Destroy(beforeHitObject);
		}
		Common.InGameManager.ReachedBullet(addScore, gameObject, addScoreBonus);
	}
}
