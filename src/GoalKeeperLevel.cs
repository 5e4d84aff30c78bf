using UnityEngine;

public class GoalKeeperLevel : MonoBehaviour
{
    public static GoalKeeperLevel share;

    // A wall kick that the scene asks for; DemoShoot.Update handles it once.
    public bool wall { get; set; }

    public int level;

    void Awake()
    {
        share = this;
    }

    public void setLevel(int level)
    {
        this.level = level;
    }
}
