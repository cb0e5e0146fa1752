/*
 * Moves this object every frame along an ellipse centred on its parent's origin, with x =
 * cos(counter)·width and y = sin(counter)·height.
 */
using UnityEngine;
namespace RT1
{
	public class BallR : MonoBehaviour
	{
		public float speedBall = 5;
		public float width = 200;
		public float height = 200;
		float counter;

		public void SetballParameters(float w, float h, float s)
		{
			width = w;
			height = h;
			speedBall = s;
		}
		// Update is called once per frame
		void Update()
		{
			// counter is an angle in radians that grows by speedBall per second; with speedBall 5,
			// one lap (2π) takes about 1.26 seconds.
			counter = counter + Time.deltaTime * speedBall;

			float x = Mathf.Cos(counter) * width;
			float y = Mathf.Sin(counter) * height;
			float z = 0;
			transform.localPosition = new Vector3(x, y, z);
		}
	}
}
