/*
 * Lazily creates one GameObject that survives scene loads and carries a SharedCoroutiner,
 * returning that same component on every later call.
 */
using UnityEngine;

public class SharedCoroutiner : MonoBehaviour
{
	static SharedCoroutiner s_instance = null;
	public static SharedCoroutiner Instance()
	{
		if (s_instance == null)
		{
			GameObject go = new GameObject();
			DontDestroyOnLoad(go);
			go.name = typeof(SharedCoroutiner).ToString();
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;

			s_instance = go.AddComponent<SharedCoroutiner>();
		}
		return s_instance;
	}
}
