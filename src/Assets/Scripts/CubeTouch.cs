using UnityEngine;

namespace Assets.Scripts
{
	public class CubeTouch : MonoBehaviour
	{
		public CubeTouch()
		{

		}

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		void OnMouseDown()
		{
			// Each click clones this object, and the clone carries this script, so clones can be
			// clicked too.
			var copy = Instantiate(this);
			copy.transform.position = transform.position;
		}
	}
}
