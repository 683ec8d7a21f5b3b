// Stand-in for the spine-unity runtime as the cross-promotion code uses it (not Spine): skeleton data from raw JSON/atlas text, a UI graphic that loads it.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class AtlasAsset : ScriptableObject
	{
		public string rawAtlasData;
		public Material[] materials;
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAsset[] atlasAssets = new AtlasAsset[0];
		public float scale = 0.01f;
		public string rawJsonData;
		public string[] fromAnimation = new string[0];
		public string[] toAnimation = new string[0];
		public float[] duration = new float[0];

		/// <summary>Stand-in data (not Spine): the animation names read from the skeleton JSON.</summary>
		public List<string> animationNames;

		/// <summary>Reads the skeleton JSON once; null when there is no data.</summary>
		public List<string> GetAnimationNames()
		{
			if (animationNames != null) return animationNames;
			if (string.IsNullOrEmpty(rawJsonData)) return null;
			animationNames = new List<string>();
			using (JsonDocument doc = JsonDocument.Parse(rawJsonData))
			{
				JsonElement animations;
				if (doc.RootElement.TryGetProperty("animations", out animations))
				{
					foreach (JsonProperty p in animations.EnumerateObject()) animationNames.Add(p.Name);
				}
			}
			return animationNames;
		}
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string startingAnimation;
		public bool startingLoop;

		/// <summary>Stand-in state (not Spine): whether a skeleton is loaded.</summary>
		public bool IsValid { get; private set; }

		/// <summary>Loads the skeleton from its data asset (again when overwrite).</summary>
		public void Initialize(bool overwrite)
		{
			if (IsValid && !overwrite) return;
			IsValid = false;
			if (skeletonDataAsset == null) return;
			List<string> names = skeletonDataAsset.GetAnimationNames();
			if (names == null) return;
			IsValid = true;
		}
	}
}
