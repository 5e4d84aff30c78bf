using UnityEngine;

public class GoalKeeperHorizontalFly : MonoBehaviour
{
    public static GoalKeeperHorizontalFly share;

    void Awake()
    {
        share = this;
    }

    // Ends a dive: the keeper on this object stands where it stood at the start.
    public void reset()
    {
        GetComponent<GoalKeeper>().reset();
    }
}
