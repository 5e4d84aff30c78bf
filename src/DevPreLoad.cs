/*
 * On wake, switches to the _preload scene whenever no active GameObject named __app is found in
 * the loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DevPreLoad : MonoBehaviour
{
    public DevPreLoad()
    {
        
    }
	void Awake ()
	{
	    GameObject app = GameObject.Find("__app");

	    if (app == null)
	    {
	        SceneManager.LoadScene("_preload");
	    }
	}
}
