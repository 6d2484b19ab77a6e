/*
 * Moves the player along the lane lines of track sections. A NoLinePoint follows the current line,
 * and the transform is copied from it each frame at mSpeed. mSpeed is set to 9 at game start and
 * gains 0.6 per boost, up to 18. When the point reaches the end of its line, the Track supplies
 * the next section and the player attaches to its nearest lane. If there is no next section, the
 * player freezes and TrackFinished fires. Turning moves to the neighbouring lane in the section's
 * array. The component also answers the Player's requests for state, raycasts for ground each
 * physics step, and turns trigger contacts into item hits.
 */
using UnityEngine;
using System.Collections;

public class PlayerPhysics : MonoBehaviour {

	private const float kBoostSpeed = 0.6f;
	private const float kMinSpeed = 9.0f;
	private const float kMaxSpeed = 18f;

	/// <summary>
	/// While true, Update holds the player still but keeps broadcasting the transform, and turns
	/// are ignored.
	/// </summary>
	private bool mIsFrozen;
	private bool mIsGrounded;
	private bool mIsFuelEmpty;
	/// <summary>
	/// Cleared by lane-off items or by the lane-change event; when false it blocks turns in both
	/// directions.
	/// </summary>
	private bool mIsLaneChangeAllowed = true;
	/// <summary>
	/// Starts as kRight and flips only on entering a section that points the opposite way; neutral
	/// sections leave it unchanged.
	/// </summary>
	private Section.Dir mDir;
	private float mSpeed;
	private int mGroundLayer;
	private NoLinePoint mLinePoint;
	private Player mPlayer;
	private Section mCurrentSection;
	private Track mTrack;
	private Vector3 mGroundNormal;
	private Vector3 mGroundPos;
	private Vector3 mVelocity;

	private void Awake () {
		mDir = Section.Dir.kRight;

		GameObject lpGO = new GameObject("PlayerLinePoint");
		mLinePoint = lpGO.AddComponent<NoLinePoint>();
		mLinePoint.mIsOrientToLine = true;
		mLinePoint.mIsOrientSmoothed = true;

		// Ground raycasts in FixedUpdate only hit colliders on the Ground layer.
		mGroundLayer = LayerMask.GetMask(new string[]{"Ground"});

		mPlayer = GetComponent<Player>();
        mPlayer.HandleTurnLeft += OnTurnLeft;
        mPlayer.HandleTurnRight += OnTurnRight;
        mPlayer.HandleVelocityRequest += OnVelocityRequest;
		mPlayer.HandleDeath += OnDeath;
		mPlayer.HandleFreeze += OnFreeze;
		mPlayer.HandleIsGroundedRequest += OnIsGroundedRequest;
		mPlayer.HandleBoost += OnBoost;
		mPlayer.HandleSectionRequest += OnSectionRequest;
		mPlayer.HandleDirRequest += OnDirRequest;
		mPlayer.HandleFuelEmpty += OnFuelEmpty;
		mPlayer.HandleHitItem += OnHitItem;
		mPlayer.HandleIsLaneChangeAllowed += OnIsLaneChangeAllowed;
		mPlayer.HandleSpeedRequest += OnSpeedRequest;

		Game game = FindObjectOfType<Game>();
		game.HandleGameStart += OnGameStart;

		mTrack = FindObjectOfType<Track>();
		mTrack.HandleStartSectionBuilt += OnStartSectionSpawned;
    }


	private void AttachToSection (Section inSection) {
		float dis = 0;
		GameObject vehicle = null;
		NoLine line;
		NoLine[] lines = null;

		// When the section supplies a vehicle, the player snaps to its transform first, so
		// GetClosestLine measures from the vehicle's position.
		inSection.RequestVehicleGameObject(ref vehicle);

		if (vehicle != null) {
			transform.position = vehicle.transform.position;
			transform.rotation = vehicle.transform.rotation;

			mPlayer.FireVehicleChanged(vehicle.GetComponent<Vehicle>());
		}

		inSection.RequestLaneLines(ref lines);

		// The point is placed on the nearest lane at the distance along it that lies closest to
		// the player, not at the lane's start.
		line = GetClosestLine(lines, ref dis);
		mLinePoint.line = line;
		mLinePoint.TranslateAlongLine(dis);
		mCurrentSection = inSection;

		if (mDir == Section.Dir.kRight && inSection.mDir == Section.Dir.kLeft) {
			mDir = Section.Dir.kLeft;
		}

		else if (mDir == Section.Dir.kLeft && inSection.mDir == Section.Dir.kRight) {
			mDir = Section.Dir.kRight;
		}
	}

	private IEnumerator DelayFuelEmptyFreeze () {
		mIsFuelEmpty = true;
		// Waits until a physics step finds ground, then three more frames, before freezing, so a
		// player who runs dry in the air still lands first.
		while (!mIsGrounded) {
			yield return null;
		}
		yield return null;
		yield return null;
		yield return null;
		mIsFrozen = true;
	}

	private void FixedUpdate () {
		mIsGrounded = false;
		RaycastHit hit;
		// The ray starts one unit above the player along its up axis and reaches 1.5 units down,
		// so ground up to half a unit below the player counts as grounded.
		if (Physics.Raycast(transform.position + transform.up * 1f, -transform.up, out hit, 1.5f, mGroundLayer)) {
			mIsGrounded = true;
			mGroundNormal = hit.normal;
			mGroundPos = hit.point;
		}
	}

	/// <summary>
	/// Picks the lane whose closest point is nearest the player, with ties keeping the earlier
	/// lane. inDis receives the distance along that lane to its closest point. The array must not
	/// be empty.
	/// </summary>
	private NoLine GetClosestLine (NoLine[] inLines, ref float inDis) {
		float dis = 0, lineDis = 0;
		float tdis, tlineDis;
		Vector3 p;
		NoLine line = inLines[0];

		p = NoLine.GetClosestPoint(inLines[0], transform.position, out dis);
		tdis = Vector3.Distance(transform.position, p);
		for (int i = 1; i < inLines.Length; i++) {
			p = NoLine.GetClosestPoint(inLines[i], transform.position, out lineDis);
			tlineDis = Vector3.Distance(transform.position, p);
			if (tlineDis < tdis) {
				tdis = tlineDis;
				dis = lineDis;
				line = inLines[i];
			}
		}

		inDis = dis;
		return line;
	}

	private void OnBoost () {
		mSpeed += kBoostSpeed;
		// For example, a boost at 17.8 would give 18.4, which is capped to 18.
		if (mSpeed > kMaxSpeed) {
			mSpeed = kMaxSpeed;
		}
	}

	private void OnDeath (Vector3 inT) {
		mSpeed = 0;
	}

	private void OnDirRequest (ref Section.Dir inT) {
		inT = mDir;
	}

	private void OnDrawGizmos () {
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, 0.1f);
	}

	private void OnFreeze (bool inIsFrozen) {
		mIsFrozen = inIsFrozen;
	}

	private void OnFuelEmpty () {
		// Repeated FuelEmpty events must not start extra freeze coroutines.
		if (mIsFuelEmpty) {
			return;
		}
		StartCoroutine(DelayFuelEmptyFreeze());
	}

	private void OnGameStart () {
		mSpeed = kMinSpeed;
	}

	private void OnHitItem (Item inItem) {
		if (!inItem.mIsVehicleFinish) {
			return;
		}

		NoSound.sInstance.Play("Finish");
		Section section = null;
		// A finish item forces an immediate switch to the next section, as reaching the end of a
		// line does in Update.
		mTrack.RequestSectionChange(ref section, mCurrentSection);
		if (section != null) {
			AttachToSection(section);
		}
	}

	private void OnIsGroundedRequest (ref bool inT) {
		inT = mIsGrounded;
	}

	private void OnIsLaneChangeAllowed (bool inT) {
		mIsLaneChangeAllowed = inT;
	}

	private void OnSectionRequest (ref Section inT) {
		inT = mCurrentSection;
	}

	private void OnSpeedRequest (ref float inT) {
		inT = mSpeed;
	}

	private void OnStartSectionSpawned (Section inStartSection) {
		AttachToSection(inStartSection);
	}

	private void OnTriggerEnter (Collider inCol) {
		// The Item is looked up on the collider's root object, so colliders on child objects still
		// register.
		Item item = inCol.transform.root.GetComponent<Item>();
		if (item == null) {
			return;
		}

		// Lane permission is updated before HitItem fires, so subscribers already see the new
		// state.
		if (item.mIsVehicleLaneOff) {
			mIsLaneChangeAllowed = false;
		}

		else if (item.mIsVehicleLaneOn) {
			mIsLaneChangeAllowed = true;
		}

		mPlayer.FireHitItem(item);
		item.Hit();
	}

	private void OnTurnLeft () {
		if (mIsFrozen || !mIsLaneChangeAllowed) {
			return;
		}
		float dis;
		NoLine line;
		NoLine[] lines = null;
		mCurrentSection.RequestLaneLines(ref lines);
		// Moves to the previous lane in the section's array. On the first lane, or when the
		// current line is not in the array, nothing happens. The new lane is entered at the
		// distance closest to the player's position.
		for (int i = 0; i < lines.Length; i++) {
			if (lines[i] == mLinePoint.line) {
				if (i == 0) {
					break;
				}

				line = lines[i - 1];
				NoLine.GetClosestPoint(line, transform.position, out dis);
				mLinePoint.line = line;
				mLinePoint.Reset();
				mLinePoint.TranslateAlongLine(dis);
				break;
			}
		}
	}

	private void OnTurnRight () {
		if (mIsFrozen || !mIsLaneChangeAllowed) {
			return;
		}
		float dis;
		NoLine line;
		NoLine[] lines = null;
		mCurrentSection.RequestLaneLines(ref lines);
		for (int i = 0; i < lines.Length; i++) {
			if (lines[i] == mLinePoint.line) {
				// The last lane is the edge in this direction; otherwise it mirrors OnTurnLeft
				// using the next lane.
				if (i == lines.Length - 1) {
					break;
				}

				line = lines[i + 1];
				NoLine.GetClosestPoint(line, transform.position, out dis);
				mLinePoint.line = line;
				mLinePoint.Reset();
				mLinePoint.TranslateAlongLine(dis);
				break;
			}
		}
	}

	private void OnVelocityRequest (ref Vector3 inT) {
		inT = mVelocity;
	}

	private void Update () {
		if (mIsFrozen) {
			mPlayer.FireTransformUpdated(transform.position, transform.rotation);
			return;
		}

		float moveAmt = mSpeed * Time.deltaTime;
		// The distance left to the line's end is measured before moving, so any overshoot can be
		// carried into the next section below.
		float endDis = mLinePoint.line.distance - mLinePoint.distance;
		Vector3 pos = transform.position;

		mLinePoint.TranslateAlongLine(moveAmt);
		transform.position = mLinePoint.transform.position;
		transform.rotation = mLinePoint.transform.rotation;

		// This branch runs only when the point sits exactly at the end of its line.
		if (mLinePoint.distance == mLinePoint.line.distance) {
			Section section = null;
			mTrack.RequestSectionChange(ref section, mCurrentSection);
			if (section == null) {
				mIsFrozen = true;
				mPlayer.FireTrackFinished();
			}

			else {
				AttachToSection(section);
			}

			// For example, moving 0.5 with 0.2 left on the old line carries the other 0.3 onto the
			// new one. The transform was already copied above, so that extra distance shows up on
			// the next frame.
			if (moveAmt > endDis) {
				mLinePoint.TranslateAlongLine(moveAmt - endDis);
			}
		}

		// Velocity comes from this frame's displacement: 0.3 units in 1/60 s gives 18 units per
		// second.
		mVelocity = (transform.position - pos) * (1.0f / Time.deltaTime);
		mPlayer.FireTransformUpdated(transform.position, transform.rotation);
	}

}
