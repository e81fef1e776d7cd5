/*
 * Static helpers that read Unity touch input: single-touch position and taps, hit tests against
 * screen rectangles, two-finger distance and a pinch value. Most queries read Input.touches
 * directly on each call. deltaPosition depends on the Update of an InputInterface component in the
 * scene, which tracks the first touch from frame to frame. molette keeps the previous pinch
 * distance in a static field between calls. All state is static, so every component shares it.
 */
using UnityEngine;

public class InputInterface : MonoBehaviour {

	private static float _previousPinch = 0f;
	private static Vector3? _previousPosition = null;
	private static Vector3? _deltaPosition = null;

	public static int touchCount() {
		return Input.touchCount;
	}

	/// <summary>
	/// Returns the first touch's screen position with z set to 0, or zero when no finger is down.
	/// </summary>
	public static Vector3 position() {
		if (Input.touchCount > 0) {
			return Input.touches [0].position;
		} else {
			return Vector3.zero;
		}
	}

	/// <summary>
	/// With two or more touches it returns the midpoint of the first two, so (0,0) and (100,50)
	/// give (50,25); any further touches are ignored.
	/// </summary>
	public static Vector3 positionMean() {
		if (Input.touchCount > 1) {
			return (Input.touches[0].position+Input.touches[1].position)/2;
		} else if (Input.touchCount > 0) {
			return Input.touches [0].position;
		} else {
			return Vector3.zero;
		}
	}

	/// <summary>
	/// True only on the frame a single finger lands; a second finger makes it false.
	/// </summary>
	public static bool ClicDown() {
		return
			Input.touchCount == 1
			&& Input.touches [0].phase == TouchPhase.Began;
	}

    public static bool ClicUp() {
        return
            Input.touchCount == 1
            && Input.touches[0].phase == TouchPhase.Ended;
    }

    /// <summary>
    /// Unlike ClicDown(), any number of touches is allowed. It is true if any touch begins inside
    /// zone, which is measured in screen pixels.
    /// </summary>
    public static bool ClicDown(Rect zone) {
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.touches [i].phase == TouchPhase.Began) {
				if (zone.Contains (Input.touches [i].position)) {
					return true;
				}
			}
		}
		return false;
    }

	/// <summary>
	/// A touch counts as held until it ends or is canceled.
	/// </summary>
	public static bool Clic(Rect zone) {
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.touches [i].phase == TouchPhase.Moved
			    || Input.touches [i].phase == TouchPhase.Stationary
			    || Input.touches [i].phase == TouchPhase.Began) {
				if (zone.Contains (Input.touches [i].position)) {
					return true;
				}
			}
		}
		return false;
	}

	public static bool Clic() {
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.touches [i].phase == TouchPhase.Moved
			    || Input.touches [i].phase == TouchPhase.Stationary
			    || Input.touches [i].phase == TouchPhase.Began) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Both touches must be past Began and not yet ended, so the first frame of a two-finger
	/// gesture returns false.
	/// </summary>
	public static bool HasTwoPoints() {
		if (Input.touchCount == 2) {
			if (Input.touches [0].phase == TouchPhase.Moved
			    || Input.touches [0].phase == TouchPhase.Stationary) {
				if (Input.touches [1].phase == TouchPhase.Moved
				    || Input.touches [1].phase == TouchPhase.Stationary) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns -1 whenever HasTwoPoints would be false. With a camera, the depth -camera z places
	/// both points on the world z = 0 plane for a camera facing along +z, so the result is in world
	/// units instead of pixels.
	/// </summary>
	public static float DistanceTwoPoints(Camera camera = null) {
		
		if (Input.touchCount == 2) {
			if (Input.touches [0].phase == TouchPhase.Moved
				|| Input.touches [0].phase == TouchPhase.Stationary) {
				if (Input.touches [1].phase == TouchPhase.Moved
					|| Input.touches [1].phase == TouchPhase.Stationary) {

					if (camera == null) {
						Vector2 point1 = new Vector2 (Input.touches [0].position.x, Input.touches [0].position.y);
						Vector2 point2 = new Vector2 (Input.touches [1].position.x, Input.touches [1].position.y);
						return Vector2.Distance (point1, point2);
					} else {
						Vector3 point1 = camera.ScreenToWorldPoint(
							new Vector3( Input.touches [0].position.x, Input.touches [0].position.y, -camera.transform.position.z));
						Vector3 point2 = camera.ScreenToWorldPoint(
							new Vector3( Input.touches [1].position.x, Input.touches [1].position.y, -camera.transform.position.z));
						return Vector3.Distance (point1, point2);
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Pinch-zoom amount: 0.2 times the change in finger distance since the previous call, so going
	/// from 100 to 110 pixels gives 2. The first call after a reset returns 0.
	/// </summary>
	public static float molette() {
		if (Input.touchCount == 2) {
			if (Input.touches [0].phase == TouchPhase.Moved
				|| Input.touches [0].phase == TouchPhase.Stationary) {
				if (Input.touches [1].phase == TouchPhase.Moved
					|| Input.touches [1].phase == TouchPhase.Stationary) {
					float delta = 0f;
					float pinch = (Input.touches[0].position - Input.touches[1].position).magnitude;
					if (_previousPinch > 0f) {
						delta = pinch - _previousPinch;
					}
					_previousPinch = pinch;
					return delta * 0.2f;
				}
			}
			// The stored distance is cleared only here, when there are two touches but one of them
			// is beginning or ending.
			_previousPinch = 0f;
		}

		return 0f;
	}

	/// <summary>
	/// How far the first touch moved between the last two Update calls; zero when there was no
	/// previous position.
	/// </summary>
	public static Vector3 deltaPosition() {
		if (_deltaPosition.HasValue) {
			return _deltaPosition.Value;
		} else {
			return Vector3.zero;
		}
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The delta is set only from the second frame of a touch onward. Lifting all fingers
		// clears both values, so a new touch never jumps from the old spot.
		if (Input.touchCount > 0) {
			Vector3 position = Input.touches[0].position;
			if (_previousPosition != null) {
				_deltaPosition = position-_previousPosition;
			}   

			_previousPosition = position;
		} else {
            _deltaPosition = null;
            _previousPosition = null;
		}
	}
}
