using UnityEngine;

public class SlowMotion : MonoBehaviour
{
    public static SlowMotion share;

    void Awake()
    {
        share = this;
    }

    // Back to normal speed.
    public void reset()
    {
        Time.timeScale = 1f;
    }
}
