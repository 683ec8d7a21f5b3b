// Stand-in for Curved World's controller (VacuumShaders.CurvedWorld) (not Curved World): keeps the bend and bias the shaders would read.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller : MonoBehaviour
	{
		public Vector3 _V_CW_Bend;
		public Vector3 _V_CW_Bias;

		public Vector3 GetBend()
		{
			return _V_CW_Bend;
		}

		public void SetBend(Vector3 bend)
		{
			_V_CW_Bend = bend;
		}

		public Vector3 GetBias()
		{
			return _V_CW_Bias;
		}

		/// <summary>A bias below zero is kept as zero.</summary>
		public void SetBias(Vector3 bias)
		{
			_V_CW_Bias = new Vector3(bias.x < 0f ? 0f : bias.x, bias.y < 0f ? 0f : bias.y, bias.z < 0f ? 0f : bias.z);
		}
	}
}
