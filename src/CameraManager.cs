using UnityEngine;

public class CameraManager : MonoBehaviour {


	public bool			panningEnabled;
	public bool			zoomingEnabled;
	
	private float 		cameraViewPortSize;
	private float		zoomTouchesOldDistance;
	private Vector2 	oldPanPoint;
	private bool 		panMovementGoing;
	private Vector3 	panMovementResidual = Vector3.zero;
	private Vector3		panPreviousPosition;	// For Mouse
	private GameObject	lastHitObject;

	// CameraManager constants
	private const float cameraDistanceMax = 20f;
	private const float cameraDistanceMin = 2f;
	private const float zoomSpeedForOthers = 12f;
	private const float zoomSpeedForTouches = 0.02f;
	private const float zoomDistanceMargin = 0.01f;
	private const float panMinSpeed = 1.4f;
	private const float panSmoothness = 0.005f;
	private const float panMinResidualMovement = 0.0001f;
	private const float panResidualDecreasingFactor = 0.95f;

	void Start()
	{
		this.cameraViewPortSize = cameraDistanceMin * 2;
		this.SetCameraToMenuMode ();
	}

	void LateUpdate()	// Unity refers you to update the camera position in LateUpdate.
	{
		this.ZoomAndPan ();
	}

	// ================================================= Menu 
	
	public void SetCameraToMenuMode()
	{
		this.panMovementResidual = Vector3.zero;
		this.panningEnabled = false;
		this.zoomingEnabled = false;
		this.panMovementGoing = false;
		this.lastHitObject = null;
		this.cameraViewPortSize = cameraDistanceMin * 2;
		this.GetComponent<Camera>().orthographicSize = this.cameraViewPortSize;
		this.transform.position = new Vector3(0, 0, -5);
	}


	// ================================================= Starting with Game Mode
	public void StartPlayMode()
	{
		this.SetCameraViewportSizeToStartingValue ();
		this.panningEnabled = true;
		this.zoomingEnabled = true;
		this.panMovementGoing = false;
		this.lastHitObject = null;
	}

	// Function to return the camera to a default or common viewport size,
	// eg. level change, game mode change - since one can zoom and pan all over the place
	public void SetCameraViewportSizeToStartingValue()
	{
		this.cameraViewPortSize = cameraDistanceMin * 2;
	}

	public void CenterCameraTo(Vector2 target)
	{
		this.transform.position = new Vector3 (target.x, target.y, this.transform.position.z);
	}

	//=================================================
	private void ZoomAndPan()
	{
		this.CheckMovement ();

		this.ZoomAndPanForTouchScreen ();

		this.ZoomForAllOtherPlatforms ();

		this.PanAllOtherPlatforms ();
	}

	private void CheckMovement()   // for touch and UI elements
	{
		if (Input.touchCount == 1)  // Single touch to drag the map or select a unit/enemy.
		{
			// The trick to determine if a touch is over a UI widget (without actually hitting it)
			// is to perform the 'raycast' into the scene and then further ask if the resulting collider's game
			// object is one of your widget touch detecting scripts.
			if (Input.GetTouch (0).phase == TouchPhase.Began || Input.GetTouch (0).phase == TouchPhase.Ended)
			{
				Debug.Log ("Checking touch 1 raycast.");
				Ray ray = this.GetComponent<Camera> ().ScreenPointToRay (Input.GetTouch (0).position);
				RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);         // The scene is an empty 2D scene.
				if (hit.collider != null)
				{
					Debug.Log ("Touch 1 hits collider.");
					GameObject hittedObject = hit.transform.gameObject;
					if (Input.GetTouch (0).phase == TouchPhase.Began)
					{
						Debug.Log ("Touch 1 began.");
						lastHitObject = hittedObject;
						hittedObject.SendMessage ("OnPointerDown");
					}
					if (Input.GetTouch (0).phase == TouchPhase.Ended)
					{
						Debug.Log ("Touch 1 ended.");
						if (lastHitObject == hittedObject)
						{
							// This message must be sent by the widget only if the touch release happens hovering the widget.
							hittedObject.SendMessage ("OnPointerUpAsButton");
						}
					}
				}
				if (Input.GetTouch (0).phase == TouchPhase.Ended && lastHitObject != null)
				{
					// The release goes to the pressed widget, wherever the touch ends.
					lastHitObject.SendMessage ("OnPointerUp");
					lastHitObject = null;
				}
			}
		}
	}

	private void ZoomAndPanForTouchScreen()
	{
		if (Input.touchCount == 1 && panningEnabled)     // SINGLE FINGER PANNING
		{
			this.PanTouchScreen ();
		}

		if (Input.touchCount == 2 && zoomingEnabled)    // ZOOMING - TWO FINGER TAP
		{
			this.ZoomTouchScreen ();
		}

		// Pan residual movement
		if (Input.touchCount == 0 && panMovementResidual.sqrMagnitude > 0 && panningEnabled)
		{	
			this.ResidualPanTouchScreen ();
		}
	}

	// Pan code for touches
    // This allows panning, single finger dragging for touches
	private void PanTouchScreen()
	{
       
		Touch t1 = Input.GetTouch (0);
		if (t1.phase == TouchPhase.Began)
		{
			oldPanPoint = t1.position;
			panMovementResidual = Vector3.zero;
			panMovementGoing = true;
		}
		else if (t1.phase == TouchPhase.Moved && panMovementGoing)
		{
			Vector3 deltaVP = this.GetComponent<Camera> ().ScreenToViewportPoint (this.oldPanPoint - t1.position);
			if (this.PanMovement (deltaVP, false))
				oldPanPoint = t1.position;
		}

	}

	// Function handles residual movement of the camera BUT
	// here it is decreasing in magnitude
	private void ResidualPanTouchScreen()
	{
		// Compare to Zero (Epsilon might be better) if not, Set residual movement to zero and stop movement.
		if (panMovementResidual.sqrMagnitude < panMinResidualMovement)
		{    		
			panMovementResidual = Vector3.zero;
			panMovementGoing = false;
		}
		else
		{	// Decrease/axcelerate previous movement and apply it again to the object.
			PanMovementWithMoveVector (panMovementResidual, true);
			panMovementResidual = panMovementResidual * panResidualDecreasingFactor;
		}
	}

	// ZOOM IN AND OUT TOUCH CONTROL -----------
	private void ZoomTouchScreen()
	{
		panMovementGoing = false;
		panMovementResidual = Vector3.zero;		// Zooming stops action of panning

		Touch t1 = Input.GetTouch (0);
		Touch t2 = Input.GetTouch (1);
		float zoomTouchesDistance = Mathf.Abs (Vector2.Distance (t1.position, t2.position));

		// DETECT NEW ZOOM START
		if (HasTwoFingerTouchBegun(t1, t2))
		{
			zoomTouchesOldDistance = zoomTouchesDistance;
		}
			// else if it is not start new zoom and there is a significant increase or decrease in zoom
		else if (zoomTouchesDistance > zoomTouchesOldDistance * (1f + zoomDistanceMargin) ||
		         zoomTouchesDistance < zoomTouchesOldDistance * (1f - zoomDistanceMargin))   // EG. if by one percent etc.
		{
			float pinchMagnitudeDifference = zoomTouchesOldDistance - zoomTouchesDistance;	// all of the change since the last applied zoom
			
			// Different speeds are need for orthographic and perspective cameras.
			cameraViewPortSize += pinchMagnitudeDifference * zoomSpeedForTouches * this.GetComponent<Camera>().orthographicSize;
				
			// "Tighter" versus "Looser" zoom - so camera won't close in too much or zoom out too much..
			// Makes a Min and Max zoom for zooming so it won't zoom to close or far away from the objects.
			cameraViewPortSize = Mathf.Clamp (cameraViewPortSize, cameraDistanceMin, cameraDistanceMax);
				
			// apply the changes in distance - to the actual size in the viewport
			this.GetComponent<Camera>().orthographicSize = cameraViewPortSize;
			zoomTouchesOldDistance = zoomTouchesDistance;
		}
	}

	// Get the average position of both touches.
	// Just an example for a method to get the midpoint of two touch's positions in Vector2D
	// could use this in a one or two finger pan
	private Vector2 GetMidpoint(Touch touch1, Touch touch2) 
	{
		return Vector2.Lerp (touch1.position, touch2.position, 0.5f);
	}

   // returns true if a two fingered zoom or pinch is being measured
   // should occur before any MOVED and STATIONARY stage
   // 
   // Is called to compensate for a zero pinchMagnitudeDifference when one of the touches is lifted while the other one stays in place.
	private static bool HasTwoFingerTouchBegun(Touch touch1, Touch touch2)
	{
		if (	touch1.phase == TouchPhase.Began && touch2.phase == TouchPhase.Began ||
		       touch1.phase == TouchPhase.Stationary && touch2.phase == TouchPhase.Began ||
		       touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Began)
			return true;
		return false;
	}

   
	// FOR PC/MAC/EDITOR platforms: mouse scroll wheel
	private void ZoomForAllOtherPlatforms()
	{
		if (zoomingEnabled)
		{
            // This method of zooming reverses the directions for some reason..
			float scrollWheel = Input.GetAxis ("Mouse ScrollWheel");
			cameraViewPortSize += scrollWheel * zoomSpeedForOthers * -1;
			cameraViewPortSize = Mathf.Clamp (cameraViewPortSize, cameraDistanceMin, cameraDistanceMax);   // constant values used for camera limits

			this.GetComponent<Camera>().orthographicSize = cameraViewPortSize;

		}
	}

    // FOR PC/MAC/EDITOR platforms:
    // right click holding with the mouse to pan
    // this button is held down and the mouse is dragged (the difference between where the mouse last was and its new position)
    private void PanAllOtherPlatforms()
	{
		if (panningEnabled) {
			if (Input.GetMouseButtonDown (1)) {
				panPreviousPosition = Input.mousePosition;
			}
			if (Input.GetMouseButton (1)) {

				Vector3 deltaScreen = Input.mousePosition - panPreviousPosition;
				Vector3 deltaVP = this.GetComponent<Camera> ().ScreenToViewportPoint (deltaScreen * -1f);
				if (this.PanMovement (deltaVP, false))
					panPreviousPosition = Input.mousePosition;
			}
		}
	}

	// Pan camera and store residual movement for a later time.
    // Method attempts to pan a panning vector
    // Takes a camera viewport offset as an input, which is a normalised vector in the range [0-1].
	// 	Pan,  described as samething but coming from the concept to get the delta screen position in viewport

	private bool PanMovement ( Vector3 deltaVP, bool isResidualMovement )
	{
		float xMovement = deltaVP.x * panMinSpeed * cameraViewPortSize;
		float yMovement = deltaVP.y *  panMinSpeed * cameraViewPortSize;
        Vector3 movementVector = new Vector3(xMovement, yMovement, 0);    

        return this.PanMovementWithMoveVector(movementVector, isResidualMovement);
	}

    //This method actually does the panning. It takes a vector and tries to move the camera.
    // it makes sure that the vector is sufficiently large (because panning with small values doesn't work that well in terms of framerate)
    // and if it is a proper movement vector (ie. not resulting from the small residual it gained from panResidualDecreasingFactor),
    // then set the new residual vector.
    // Then our residual pan will become this extremely small value every frame.
    // Returns whether it moved, so that the callers keep smaller movements until they add up.
    private bool PanMovementWithMoveVector(Vector3 moveVector, bool isResidualMovement)
    {
        if (moveVector.sqrMagnitude > panSmoothness)
        {
            if (!isResidualMovement)
            {
                panMovementResidual = moveVector;
            }

            // pan movement
            transform.Translate(moveVector, Space.World);

            // Locks the camera within the grid world (don't show the user the backdrop)
            float xLimit, yLimit;
            xLimit = Mathf.Clamp(this.transform.position.x, GameManager.ins.bm.mapLimits.xUnityMin, GameManager.ins.bm.mapLimits.xUnityMax);
            yLimit = Mathf.Clamp(this.transform.position.y, GameManager.ins.bm.mapLimits.yUnityMin, GameManager.ins.bm.mapLimits.yUnityMax);
            this.transform.position = new Vector3(xLimit, yLimit, this.transform.position.z);
            return true;
        }
        return false;
    }
}
