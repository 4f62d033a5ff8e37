using UnityEngine;

public class FollowTarget_X_Y : MonoBehaviour
{
    public GameObject TargetObj_Player;
    public float Follow_X_Distance;
    public float Follow_Y_Distance;
    public float Follow_Z_Distance;

    // After the target has moved this frame, keep the camera at the target plus the distances
    void LateUpdate()
    {
        transform.position = TargetObj_Player.transform.position + new Vector3(Follow_X_Distance, Follow_Y_Distance, Follow_Z_Distance);
    }
}
