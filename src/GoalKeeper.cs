using UnityEngine;

public class GoalKeeper : MonoBehaviour
{
    public static GoalKeeper share;

    private Vector3 _startPosition;

    void Awake()
    {
        share = this;
        _startPosition = transform.position;
    }

    // Puts the keeper back where it stood at the start.
    public void reset()
    {
        transform.position = _startPosition;
    }
}
