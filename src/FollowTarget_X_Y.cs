using UnityEngine;

public class FollowTarget_X_Y : MonoBehaviour
{
    public GameObject TargetObj_Player;
    public float Follow_X_Distance;
    public float Follow_Y_Distance;
    public float Follow_Z_Distance;

    // Keep the camera at the target plus the distances; CameraShake adds its offset later in the frame
    void Update()
    {
        transform.position = TargetObj_Player.transform.position + new Vector3(Follow_X_Distance, Follow_Y_Distance, Follow_Z_Distance);
    }
}
