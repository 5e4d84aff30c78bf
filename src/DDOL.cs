/*
 * Keeps this component's GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DDOL : MonoBehaviour {
    public DDOL() {
        
    }
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
