using UnityEngine;

public class Shoot : MonoBehaviour
{
    public static Shoot share;

    public GameObject _ball;

    protected virtual void Awake()
    {
        share = this;
    }
}
