using UnityEngine;

public class Wall : MonoBehaviour
{
    public static Wall share;

    public Transform goal;
    public float distanceFromBall = 9.15f;

    public bool IsWall
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    void Awake()
    {
        share = this;
    }

    /// <summary>
    /// Stands the wall on the line from the ball to the goal, distanceFromBall from the ball.
    /// </summary>
    public void setWall(Vector3 ballPosition)
    {
        Vector3 toGoal = goal.position - ballPosition;
        toGoal.y = 0;
        Vector3 spot = ballPosition + toGoal.normalized * distanceFromBall;
        transform.position = new Vector3(spot.x, transform.position.y, spot.z);
    }
}
