using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager share;

    private Vector3 _offsetFromBall;

    void Awake()
    {
        share = this;
    }

    void Start()
    {
        _offsetFromBall = transform.position - Shoot.share._ball.transform.position;
    }

    // Puts the camera behind the ball again, at the offset it had at the start.
    public void reset()
    {
        transform.position = Shoot.share._ball.transform.position + _offsetFromBall;
    }
}
