// Stand-in for Unity Standard Assets' AutoMoveAndRotate (not Standard Assets): moves and turns its transform at a steady rate each frame, in its own space.
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class AutoMoveAndRotate : MonoBehaviour
	{
		[Serializable]
		public class Vector3andSpace
		{
			public Vector3 value;
		}

		public Vector3andSpace moveUnitsPerSecond = new Vector3andSpace();
		public Vector3andSpace rotateDegreesPerSecond = new Vector3andSpace();
		public bool ignoreTimescale;

		void Update()
		{
			float deltaTime = ignoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime;
			transform.position = transform.position + transform.rotation * (moveUnitsPerSecond.value * deltaTime);
			transform.Rotate(rotateDegreesPerSecond.value * deltaTime);
		}
	}
}
