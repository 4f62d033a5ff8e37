/*
 * Sets the follow distances of a FollowTarget_X_Y component on the same object from scroll-wheel
 * and screen-edge mouse input. When followBait is set, it instead disables that component and
 * places the object at a fixed offset from followTarget. Update does nothing while the main menu
 * is shown or time is paused. The Y distance is kept between heightLimitNegative and
 * heightLimitPositive.
 */
using Crest;
using UnityEngine;

public class Camera_scroll : MonoBehaviour
{
    public float scrolwheel_sensitivity = 10f;

    public float followXdist = 0;

    public float followYdist = 5;
     
    public float heightLimitPositive  = 2;

    public float heightLimitNegative = -70;

    public float speed = 5f;

    public float scrollCount;

    public bool followBait;

    public bool dontFmove = true;

    public GameObject orginalTarget;

    public GameObject followTarget;

    GameObject cam;


    public bool cameraUnder = false;

    [Header("Lightning")]
    public bool editorMode;


    /// <summary>
    /// Rotation captured in Start; it is reapplied at the top of every Update, before the pause
    /// check, so the object keeps it even while paused.
    /// </summary>
    Quaternion rotation;
    void Start()
    {
        cam = transform.gameObject;
        scrollCount = 0;
        cameraUnder = false;
        rotation = gameObject.transform.rotation;

    }



    // Update is called once per frame
    void Update()
    {
      


        //CameraRotationLock
        gameObject.transform.rotation = rotation;

        



        // This early return also skips the followBait placement, so the object stays where it was
        // while paused.
        if (GamDataCollector.instance.mainMenu.activeInHierarchy || Time.timeScale == 0)
        {
            return;
        }

        if (!followBait)
        {
           
            FollowTarget_X_Y cameraController = gameObject.GetComponent<FollowTarget_X_Y>();
            cameraController.enabled = true;


            var distanceY = cameraController.Follow_Y_Distance;
            var distanceX = cameraController.Follow_X_Distance;



            // Maps mouse height onto -1..1, with the bottom edge at -1 and the top edge at 1; at
            // 90% of the screen height the value is 0.8.
            float clampedMouseY = Mathf.InverseLerp(0, Screen.height, Input.mousePosition.y);
            clampedMouseY = Mathf.Lerp(-1.0f, 1.0f, clampedMouseY);
            float clampedMouseX = Mathf.InverseLerp(0, Screen.width, Input.mousePosition.x);
            Mathf.Lerp(-1.0f, 1.0f, clampedMouseX);


            // Scrolling adds delta times sensitivity to the distance read this frame, so a delta
            // of 1 at sensitivity 10 adds 10.
            followYdist = distanceY + ((Input.mouseScrollDelta.y) * scrolwheel_sensitivity);
            followXdist = distanceX + ((Input.mouseScrollDelta.x) * scrolwheel_sensitivity);
            gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;
            gameObject.GetComponent<FollowTarget_X_Y>().Follow_X_Distance = followXdist;


            if (editorMode)
            {
                if (clampedMouseX > 0 & clampedMouseX < 1)
                {
                    if (clampedMouseY > 0.8f & clampedMouseY < 1f)
                    {

                        // Edge hover adds 0.3 times the mapped value to the distance read before
                        // scrolling, which overwrites any scroll change from this frame; at 0.9
                        // that is +0.27 per frame.
                        followYdist = distanceY + (clampedMouseY * 0.3f);
                        gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;
                    }
                    else
                    if (clampedMouseY < -0.8f & clampedMouseY > -1f)
                    {


                        followYdist = distanceY + (clampedMouseY * 0.3f);
                        gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;
                    }
                }
            }



            else
            
            
            
            if (clampedMouseY > 0.8f & clampedMouseY < 1.1f)
            {

                // Outside editor mode the bands reach past ±1, so the exact top or bottom edge
                // (±1) still moves the camera, while the editor-mode bands exclude it.
                followYdist = distanceY + (clampedMouseY * 0.3f);
                gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;
            }
            else
            if (clampedMouseY < -0.8f & clampedMouseY > -1.1f)
            {


                followYdist = distanceY + (clampedMouseY * 0.3f);
                gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;
            }



            // The clamp runs after all inputs and sets the value 0.01 inside the bound: -75 with
            // the default limit of -70 becomes -69.99.
            if (followYdist < heightLimitNegative)
            {
                followYdist = heightLimitNegative + .01f; 
                gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;
            }


            if (followYdist > heightLimitPositive)
            {
                followYdist = heightLimitPositive - .01f;
                gameObject.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = followYdist;

            }


        }
        else
        {
           


            // The offset uses the X and Z follow distances with zero height, so the object sits
            // level with followTarget.
            var xdistance = cam.GetComponent<FollowTarget_X_Y>().Follow_X_Distance ;

            var zdistance = cam.GetComponent<FollowTarget_X_Y>().Follow_Z_Distance ;

            FollowTarget_X_Y cameraController = gameObject.GetComponent<FollowTarget_X_Y>();

                // Disabling the component stops its Update calls, which leaves the position to
                // this branch alone.
                cameraController.enabled = false;

            var vec = new Vector3 (xdistance, 0, zdistance);
            cam.transform.position = followTarget.transform.position + vec;



        }


       


    }





}
