// Stand-in of the Unity engine: animation clips and the objects of levels that come from scene bundles. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AnimationClip : Object
	{
	}

	public static partial class Host
	{
		// Level name -> the root objects of its scene bundle (AssetBundle "Scene" line).
		internal static Dictionary<string, List<GameObject>> sceneObjects = new Dictionary<string, List<GameObject>>();

		// A loaded level holds copies of its scene bundle's objects, named as in the bundle.
		static void PlaceSceneObjects(string level)
		{
			List<GameObject> list;
			if (!sceneObjects.TryGetValue(level, out list))
				return;
			foreach (GameObject go in list)
				go.Clone(null).name = go.name;
		}
	}
}
