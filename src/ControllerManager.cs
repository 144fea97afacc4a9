/*
 * Handles player input each frame. Holding the right mouse button rotates the camera's parent with
 * mouse movement; otherwise a left click on the earth counts toward the active power's click
 * number and fires its effect at the hit point. After a power fires, inProgress locks clicks for
 * half a second. setPower selects the power and resets the click count, and Space triggers a
 * screen shake.
 */
using UnityEngine;
using System.Collections;

public class ControllerManager : MonoBehaviour
{
    /*===========================
     *          Singleton       
     ---------------------------*/
    public static ControllerManager instance;

    // Rotation Speed
    [SerializeField]
    private float p_myMovementSpeed;

    [SerializeField]
    private float p_myClampY;

    // Player Camera
    private GameObject p_myCamera;

    // MousePosition for Rotate Camera
    private float p_myLastMousePositionX;
    private float p_myMousePositionX;
    private float p_myLastMousePositionY;
    private float p_myMousePositionY;
	/*------------------------
     *          Power       
     ------------------------*/

    // power to use
    private Power p_myActivatedPower;

	// Click's number
	private int p_myClickNumber;

	// Count
	private int p_myCount;

	/// <summary>
	/// True from a power firing until UnlockCamera clears it 0.5 s later; clicks are ignored
	/// meanwhile.
	/// </summary>
	private bool inProgress;

    /*===========================
     *        Unity API
        ---------------------------*/

    // Initialize the Singleton
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Only the duplicate component is removed, not its GameObject.
            Destroy(this);
        }
    }

    /*===========================
     *      Public Methods
     ---------------------------*/

    public void setPower(Power power)
    {
        p_myActivatedPower = power;
		// Number of clicks needed before the effect fires; the count starts again from zero for
		// each new power.
		p_myClickNumber = power.getClickNumber ();
		p_myCount = 0;
    }

	/*===========================
     *        Unity API
        ---------------------------*/

	void Start()
    {
		inProgress = false;
        // The camera's parent is what rotates and supplies the ray direction.
        p_myCamera = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.gameObject;
    }

    void Update()
    {
        // Previous positions are kept so ChangeCameraPosition can use the per-frame mouse delta.
        p_myLastMousePositionX = p_myMousePositionX;
        p_myLastMousePositionY = p_myMousePositionY;

        p_myMousePositionX = Input.mousePosition.x;
        p_myMousePositionY = Input.mousePosition.y;

        if(Input.GetKeyDown(KeyCode.Space))
        {
            ScreenShakeManager.instance.ScreenShake();
        }

        if (Input.GetMouseButton(1))
        {
            ChangeCameraPosition();
        }
		else if (!inProgress)
        {
            if (p_myActivatedPower != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit hit;
                    Vector3 mousePosition = Input.mousePosition;
                    // The point 10 units in front of the camera under the cursor becomes the ray
                    // origin, and the ray is cast along the camera rig's forward.
                    mousePosition.z = 10;
                    mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);

                    if (Physics.Raycast(mousePosition, p_myCamera.transform.forward, out hit))
                    {
                        if (hit.collider.tag == "Earth")
                        {
							p_myCount++;
							// The count is not reset after firing, so once it reaches the
							// threshold each further click on the earth fires again until setPower
							// is called.
							if (p_myCount >= p_myClickNumber)
							{
								inProgress = true;
                                
                                p_myActivatedPower.PowerEffect(hit.point);
                                
                                StartCoroutine(UnlockCamera());
							}
                        }
                    }
                }
            }
        }
    }

    IEnumerator UnlockCamera()
    {
        yield return new WaitForSeconds(0.5f);

        inProgress = false;
    }

    /*===========================
     *      Privates Methods
     =========================*/

    void ChangeCameraPosition()
    {
        float addX = (p_myMousePositionX - p_myLastMousePositionX) * p_myMovementSpeed * Time.deltaTime;
        float addY = (p_myLastMousePositionY - p_myMousePositionY) * p_myMovementSpeed * Time.deltaTime ;
        // Horizontal mouse movement turns the rig around Y; vertical movement changes X with its
        // sign inverted.
        Vector3 newRotation = p_myCamera.transform.eulerAngles + new Vector3(addY, addX, 0);

        float diffMax = Mathf.Abs(-90-newRotation.x);
        float diffMin = Mathf.Abs(270-newRotation.x);
        
        // eulerAngles gives x in 0 to 360; values above 90 lie closer to 270 than to -90 and are
        // shifted down by 360. So 350 becomes -10 before clamping to ±p_myClampY, while 30 stays
        // 30.
        if(diffMin < diffMax)
        {
            newRotation.x -= 360;
        }
        newRotation.x = Mathf.Clamp(newRotation.x, -p_myClampY, p_myClampY);
        p_myCamera.transform.eulerAngles = newRotation;
    }
}
