using UnityEngine;

public class ShootAI : Shoot
{
    public static ShootAI shareAI;

    // Where a kick may be taken from, in front of the goal.
    public float minX = -15f, maxX = 15f;
    public float minZ = -30f, maxZ = -18f;

    public float BallPositionX
    {
        get { return _ball.transform.position.x; }
    }

    public float BallPositionZ
    {
        get { return _ball.transform.position.z; }
    }

    protected override void Awake()
    {
        base.Awake();
        shareAI = this;
    }

    public void reset()
    {
        reset(Random.Range(minX, maxX), Random.Range(minZ, maxZ));
    }

    public void reset(float x, float z)
    {
        _ball.transform.position = new Vector3(x, _ball.transform.position.y, z);
    }
}
