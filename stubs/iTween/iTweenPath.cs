// Stand-in for iTween's iTweenPath component: a named list of nodes that registers itself while
// enabled, so that iTweenPath.GetPath(name) hands a copy of the nodes to a tween.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>(System.StringComparer.OrdinalIgnoreCase);

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

	void OnEnable()
	{
		paths[pathName] = this;
	}

	void OnDisable()
	{
		iTweenPath registered;
		if (paths.TryGetValue(pathName, out registered) && registered == this) paths.Remove(pathName);
	}

	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		if (paths.TryGetValue(requestedName, out path)) return path.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
