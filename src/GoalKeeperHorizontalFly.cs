using UnityEngine;

public class GoalKeeperHorizontalFly : MonoBehaviour
{
    public static GoalKeeperHorizontalFly share;

    private Vector3 _startPosition;

    void Awake()
    {
        share = this;
        _startPosition = transform.position;
    }

    // Ends a dive: the keeper is back where it stood at the start.
    public void reset()
    {
        transform.position = _startPosition;
    }
}
