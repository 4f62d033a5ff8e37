/*
 * Drives one fish through its life: free swimming, chasing a group's bait, gathering at
 * GameMaster.groupPoint, then a scripted run-up and jump along two Bezier curves before physics
 * takes over again. Update picks the stage from the flags baited, grouped and jumped, which
 * FishGroup sets from outside, and from whether the fish is in water. Steering goes through
 * MoveTowards, which writes Rigidbody velocity, while the curve stages write transform.position
 * directly with the body kinematic. Every enabled fish is kept in the static allFish list that the
 * spawner reads for counts and despawning.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fish : MonoBehaviour {
	public             FishProfile profile;

	/// <summary>
	/// Non-null once the fish joins a FishGroup; Update then steers to group.bait, and OnDisable
	/// takes the fish out of group.fishes.
	/// </summary>
	internal FishGroup group;
	protected    Rigidbody rigidbody;

#region states

	/// <summary>
	/// Set by FishGroup when the group enters the Group state; switches Update from chasing the
	/// bait to grouping.
	/// </summary>
	public       bool baited;
	/// <summary>
	/// Set by FishGroup.OrderedRelease when this fish's turn to jump comes, which starts the curve
	/// stage.
	/// </summary>
	public       bool grouped;
	/// <summary>
	/// Set once the jump curve is finished; from then on the fish no longer counts in
	/// AnyFishAggroed.
	/// </summary>
	public       bool jumped;
	protected    bool startedJump;
	public bool InWater {
		// Read fresh on every access by sampling the Crest water level under the fish.
		get                   { return transform.position.y < Crest.OceanRenderer.Instance.GetWaterLevel(transform.position); }
		set                   { inWater = value; }
	}
	/// <summary>
	/// Lets Update keep steering during the scripted jump even while InWater is false.
	/// </summary>
	public bool OnBezier => grouped && !jumped;
	
	internal bool hasKilled;

	/// <summary>
	/// Replaced in Awake by a random value from profile.maxSpeed; caps velocity and sets how fast
	/// the curves are travelled.
	/// </summary>
	internal      float    maxSpeed = 15f;

	private bool inWater = true;

	protected virtual void OnEnable() {
		allFish.Add(this);
	}

	protected virtual void OnDisable() {
		allFish.Remove(this);
		if (group != null) {
			group.fishes.Remove(this);
		}
	}

	protected virtual void Awake() {
		rigidbody = GetComponent<Rigidbody>();

		// Set health
		droploot dl = GetComponent<droploot>();
		if (dl != null) dl.HP = profile.maxHealth;

		maxSpeed = profile.maxSpeed.GetRandom();
	}

	public          GenericTools.Bezier runupBezier;
	public          GenericTools.Bezier jumpBezier;

#endregion

	public virtual void Update() {
		if (InWater || OnBezier) {
			if (group == null) {
				MoveTowards(transform.position + transform.forward);
			} else {
				if (!baited) {
					MoveTowards(group.bait.transform.position);
				} else {
					if (GameMaster.instance.groupPoint != null && !grouped) {
						GroupTo(GameMaster.instance.groupPoint.position);
					} else {
						if (!jumped) {
							// OrderedRelease may already have built both curves before setting
							// grouped; they are only made here if not.
							if (!runupBezier.initialized) {
								CreateRunUpBezier(GetRandomJump());
								// Kinematic so the physics step does not fight the direct position
								// writes of MoveAlongBezier.
								rigidbody.isKinematic = true;
							}

							// lastLerp runs from 0 to 1 on each curve; the run-up is finished
							// first, then the jump curve.
							if (runupBezier.lastLerp < 1f) {
								MoveAlongBezier(ref runupBezier);
							} else if (jumpBezier.lastLerp < 1f) {
								MoveAlongBezier(ref jumpBezier);
								if (!startedJump && !InWater) {
									startedJump = true;
								}
							} else {
								jumped              = true;
								rigidbody.isKinematic = false;
								// Hands the fish back to physics at full speed along its final
								// heading.
								rigidbody.velocity    = transform.forward * maxSpeed;
							}
						} else {
							MoveTowards(transform.position - Vector3.right + Vector3.down * 0.5f);
						}
					}
				}
			}
		} else {
			float speed = 3999f;
			// Out of water and off the curves, gravity is added by hand at 9.82 per second squared
			// and the nose is turned toward the velocity.
			rigidbody.velocity      += Vector3.down * 9.82f * Time.deltaTime;
			transform.rotation      =  Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(rigidbody.velocity), speed * profile.rotateSpeed * Time.deltaTime);
		}

		// Applies after every branch, so no stage leaves the fish faster than maxSpeed.
		if (rigidbody.velocity.magnitude > maxSpeed) {
			rigidbody.velocity = rigidbody.velocity.normalized * maxSpeed;
		}
	}

	/// <summary>
	/// Turns toward targetPos at profile.rotateSpeed degrees per second and changes speed only
	/// along the new heading.
	/// </summary>
	protected void MoveTowards(Vector3 targetPos, float speedMultiplier = 1f, float accelerationMultiplier = 1f) {
		float maxSpeed      = this.maxSpeed * speedMultiplier;
		float acceleration = profile.acceleration * accelerationMultiplier;
		Vector3 direction = targetPos - transform.position;

		transform.rotation      =  Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), profile.rotateSpeed * Time.deltaTime);

		float angleDifferenceAffect = 90f;
		// Acceleration falls off with the angle still to turn: 0 degrees gives full, 45 gives
		// half, 90 or more gives none; a negative acceleration skips this scaling.
		float angleLerp = Mathf.Clamp01(1f - (Vector3.Angle(transform.forward, direction) / angleDifferenceAffect));

		if (acceleration > 0f) {
			acceleration *= angleLerp;
		}

		float speedDiff = maxSpeed - rigidbody.velocity.magnitude;

		// Moves the current speed onto the new forward so the fish never drifts sideways.
		rigidbody.velocity = transform.forward * rigidbody.velocity.magnitude;
		// The step heads toward maxSpeed and is clamped to the gap, so it cannot overshoot: at max
		// 15, speed 14.9, acceleration 3 and deltaTime 0.1 the 0.3 step is cut to 0.1. Above the
		// cap the sign makes it a brake.
		Vector3 addedSpeed = Vector3.ClampMagnitude(Mathf.Sign(speedDiff) * transform.forward * acceleration * Time.deltaTime, Mathf.Abs(speedDiff));
		rigidbody.velocity += addedSpeed;
	}

	public void GroupTo(Vector3 targetPos) {
		float closestGroupMultiplier = 0.2f;
		float distanceAffect = 15f;
		float   dist     = (targetPos - transform.position).magnitude;
		// Grows from 0.2 times maxSpeed at the target to maxSpeed at 15 units or more, since
		// Mathf.Lerp clamps the fraction; MoveTowards multiplies its own maxSpeed by this value.
		float   speedMul = Mathf.Lerp(closestGroupMultiplier * maxSpeed, maxSpeed, dist / distanceAffect);

		MoveTowards(targetPos, speedMul);
	}

	public GenericTools.Bezier GetRandomJump() {
		int     routeIndex = Random.Range(0, GameMaster.instance.routes.Length);
		Transform route = GameMaster.instance.routes[routeIndex];
		// Also stored in jumpBezier, so the returned curve and the field match.
		jumpBezier =  GenericTools.BezierFromRoute(route);
		return jumpBezier;
	}

	/// <summary>
	/// Builds a curve from the current position that leaves along the fish's forward and rises into
	/// the jump's start from 50 units below it.
	/// </summary>
	public void CreateRunUpBezier(GenericTools.Bezier jumpBezier) {
		float runupStrength = 50f;
		float downStrength  = 50f;
		runupBezier               = new GenericTools.Bezier();

		runupBezier.startPoint    = transform.position;
		runupBezier.startControl  = transform.position + transform.forward * runupStrength;
		runupBezier.endPoint      = jumpBezier.startPoint;
		runupBezier.endControl    = runupBezier.endPoint + Vector3.down * downStrength;

		GenericTools.CalculateBezierLength(ref runupBezier);

		runupBezier.initialized = true;
	}

	protected void MoveAlongBezier(ref GenericTools.Bezier bezier) {
		// Aims at a point 0.1 further along the curve so the nose leads the motion; up is
		// perpendicular to that aim and to world forward.
		Vector3 diff            = GenericTools.GetBezierPosition(bezier, Mathf.Clamp01(bezier.lastLerp + 0.1f)) - transform.position;
		Vector3 up              = Vector3.Cross(diff, Vector3.forward);
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(diff, up), profile.rotateSpeed * Time.deltaTime);

		RangeFloat speedBounds = GameMaster.instance ? GameMaster.instance.jumpAngleSpeeds : new RangeFloat(0.8f, 1.2f);
		float maxSpeedAngle = GameMaster.instance ? GameMaster.instance.jumpMaxSpeedAngle : 45f;
		// Heading straight left gives speedBounds.min, and headings maxSpeedAngle or more away
		// from left give speedBounds.max.
		float     angleLerp  = Mathf.Clamp01(Vector3.Angle(transform.forward, Vector3.left) / maxSpeedAngle);
		float     angleSpeed = Mathf.Lerp(speedBounds.min, speedBounds.max, angleLerp);

		float     speed      = maxSpeed * Time.deltaTime;
		// Equals compares the struct's field values, so the multiplier applies when the curve
		// being walked matches jumpBezier.
		if (GameMaster.instance && GameMaster.instance.useAngleSpeedMultipliers && Equals(bezier, jumpBezier)) {
			speed *= angleSpeed;
		}
		// Turns distance into curve fraction: speed 15 and deltaTime 0.02 move 0.3 units, which on
		// a 30-unit curve adds 0.01.
		float     add        = speed / bezier.length;

		bezier.lastLerp += add;

		transform.position = GenericTools.GetBezierPosition(bezier, bezier.lastLerp);
	}

	public void InitializeSpawned() {
		// Called by FishSpawner right after instantiation so new fish start at full speed along
		// their facing.
		rigidbody.velocity = transform.forward * maxSpeed;
	}

	void OnDrawGizmos() {
		if (runupBezier.initialized) GenericTools.DrawBezier(runupBezier, 0.05f);
		if (jumpBezier.initialized) GenericTools.DrawBezier(jumpBezier, 0.05f);
	}

	public GenericTools.Bezier GetRunUpBezier() => runupBezier;

	public GenericTools.Bezier GetJumpBezier()  => jumpBezier;

	public static List<Fish> allFish = new List<Fish>();

	/// <summary>
	/// True when any fish belongs to a group and has not yet finished its jump.
	/// </summary>
	public static bool       AnyFishAggroed() {
		bool any = false;
		foreach (var fish in allFish) {
			if (fish.group != null && !fish.jumped) {
				any = true;
				break;
			}
		}
		
		return any;
	}
	
	
}
