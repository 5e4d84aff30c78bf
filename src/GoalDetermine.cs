using UnityEngine;

public class GoalDetermine : MonoBehaviour
{
    public static GoalDetermine share;

    // Goals scored in a row.
    public int goals;

    void Awake()
    {
        share = this;
    }

    // A new turn. Telling a goal from a miss is not in this code, so no turn's outcome is kept here.
    public void reset()
    {
    }

    // After a restart the run of goals starts again, from a new position.
    public void resetConfirmed()
    {
        goals = 0;
        DemoShoot.share.Reset(true);
    }
}
