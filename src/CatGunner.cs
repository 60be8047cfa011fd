/*
 * Turns a character's arm and head toward a 2D trigger target and starts or stops a hand animation
 * as the target's distance crosses a band. A trigger enter sets a single target and enables both
 * aim routines. Each Update then mirrors the shoulder and neck by scale, points the hand and head
 * at the target, and recomputes the range. Once the target is cleared, the arm and head ease back
 * to their starting directions and switch their own updates off. Subclasses hook in through the
 * virtual methods.
 */
using UnityEngine;
using DG.Tweening;

public class CatGunner : MonoBehaviour
{

	/// <summary>
	/// The target is in range only when its distance is strictly between x and y; with (1,10), a
	/// distance of 10 is out.
	/// </summary>
	public Vector2 range = new Vector2 (1, 10);

	public float margin = 0;
	public float marginHead = 0;

	public Transform rightHand;
	public Transform rightShoulder;

	public Transform head;
	public Transform neck;

	protected Transform target;

	public ParticleSystem bulletCases;
	public ParticleSystem bullets;

	private Vector3 initialRight;
	private Vector3 initialUp;

	protected bool allowUpdate;
	protected bool allowHeadUpdate;

	private float bulletCasesStartSpeed;
	private float bulletStartSpeed;

	private Vector3 handAimingRight = new Vector3 (1, -1, 1);
	private Vector3 handAimingLeft = new Vector3 (1, 1, 1);

	private Vector3 headLookingRight = new Vector3 (-1, -1, 1);
	private Vector3 headUp = new Vector3 (1, .15f, 0);

	private Vector3 parentLocalScale = new Vector3 (-1, -1, 1);

	[SerializeField] protected Vector3 targetAimOffset = new Vector3 (-1, 0, 0);

	protected Animator rightHandAnimator;

	void Start ()
	{
		Init ();
	}

	/// <summary>
	/// Trigger events are ignored until Init has cached the rest directions.
	/// </summary>
	bool initDone = false;

	protected void Init ()
	{
		rightHandAnimator = rightHand.GetComponent<Animator> ();
		if (rightHandAnimator != null) {
			rightHandAnimator.SetTrigger ("Stop");
		}
		
		// Rest directions that the arm and head snap back to once no target remains.
		initialRight = rightHand.right;
		initialUp = head.up;

		if (bulletCases != null) {
			bulletCasesStartSpeed = bulletCases.startSpeed;
			bulletStartSpeed = bullets.startSpeed;
		}
		initDone = true;
	}

	bool _isInRange = false;

	bool isInRange {
		get{ return _isInRange; }
		set {
			// Acting only on a change makes Start, Stop and RangeChange run once per transition
			// rather than every frame.
			if (_isInRange != value) {
				_isInRange = value;
				if (value) {
					if (rightHandAnimator != null) {
						rightHandAnimator.SetTrigger ("Start");
					}
				} else {
					if (rightHandAnimator != null) {
						rightHandAnimator.SetTrigger ("Stop");
					}
				}
				this.RangeChange ();
			}
		}
	}

	void Update ()
	{
		HandleUpdate ();
		AfterUpdated ();
	}
	
	virtual protected void AfterUpdated ()
	{
		//do nothing here, just to call after this
	}

	private float distance;

	protected void HandleUpdate ()
	{
		HandleAim (rightShoulder, rightHand, initialRight, handAimingRight, handAimingLeft);
		HandleAimHead (neck, head, initialUp, headLookingRight, parentLocalScale, headUp);
		if (target != null) {
			distance = Vector3.Distance (target.position, this.transform.position);
			// Compares the distance between the two positions against the band.
			isInRange = distance > range.x && distance < range.y;
		}
	}

	private void HandleAim (Transform parent, Transform aim, Vector3 fallback, Vector3 toRight, Vector3 toLeft)
	{
		if (!allowUpdate) {
			return;
		}
		if (target != null) {
			// If the target is more than margin to the right, mirror the shoulder and negate the
			// particle speeds so shots fly the other way.
			if (target.position.x - margin > this.transform.position.x) {
				parent.localScale = Vector3.Lerp (parent.localScale, toRight, .3f);
				if (bulletCases != null) {
					bulletCases.startSpeed = -bulletCasesStartSpeed;
					bullets.startSpeed = -bulletStartSpeed;
				}
			} else {
				parent.localScale = Vector3.Lerp (parent.localScale, toLeft, .3f);
				if (bulletCases != null) {
					bulletCases.startSpeed = bulletCasesStartSpeed;
					bullets.startSpeed = bulletStartSpeed;
				}
				HandLeft ();
			}
			aim.right = target.position - aim.position + targetAimOffset;
		} else {

			// With no target, the arm eases 30% per frame until it is within 0.05 of its rest
			// direction, then snaps there and stops updating.
			if (Vector3.Distance (aim.right, fallback) > .05f) {
				parent.localScale = Vector3.Lerp (parent.localScale, toLeft, .5f);
				aim.right = Vector3.Lerp (aim.right, fallback, .3f);
			} else {
				if (bulletCases != null) {
					bulletCases.startSpeed = bulletCasesStartSpeed;
				}
				if (bullets != null) {
					bullets.startSpeed = bulletStartSpeed;
				}
				parent.localScale = Vector3.one;
				aim.right = fallback;
				allowUpdate = false;
			}
		}
	}

	void HandleAimHead (Transform parent, Transform aim, Vector3 fallback, Vector3 toRight, Vector3 parentLocalScale, Vector3 headUp)
	{
		if (!allowHeadUpdate) {
			return;
		}
		if (target != null) {
			//margin
			if (target.position.x - marginHead > this.transform.position.x) {
				parent.localScale = toRight;
				aim.up = (target.position - aim.position);
			} else {
				HeadFallback (aim, parent, fallback, parentLocalScale, headUp);
			}
		} else {
			if (HeadFallback (aim, parent, fallback, parentLocalScale, headUp)) {
				allowHeadUpdate = false;
			}
		}
	}

	bool HeadFallback (Transform aim, Transform parent, Vector3 fallback, Vector3 parentLocalScale, Vector3 headUp)
	{
		// Returns true only after both the head direction and the neck scale are within 0.01 of
		// the fallback pose and have been snapped.
		if (Vector3.Distance (aim.up, headUp) > .01f || Vector3.Distance (parent.localScale, parentLocalScale) > .01f) {
			parent.localScale = Vector3.Lerp (parent.localScale, parentLocalScale, .2f);
			aim.up = Vector3.Lerp (aim.up, headUp, .2f);
		} else {
			parent.localScale = Vector3.one;
			aim.up = fallback;
			return true;
		}
		return false;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (initDone) {
			TargetEnter (other.transform);
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		if (initDone) {
			TargetLeave (other.transform);
		}
	}

	virtual public void TargetEnter (Transform other)
	{
		// Only the first collider becomes the target; others are ignored until it is cleared.
		if (target == null) {
			target = other.transform; 
			allowUpdate = true;
			allowHeadUpdate = true;
		}
	}

	virtual public void TargetLeave (Transform other)
	{
		// If the target was in range, this fires Stop and RangeChange before the target is
		// cleared.
		if (target == other.transform) {
			this.isInRange = false;
			target = null; 
		}
	}
	
	virtual public void RangeChange ()
	{
		// Runs only on a transition, so a target first seen outside the band is kept until it
		// enters the band and leaves again.
		if (!isInRange) {
			target = null; 
		}
	}

	virtual public void HandLeft ()
	{
		
	}
}
