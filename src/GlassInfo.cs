/*
 * Serializable record of a glasses profile: id, name, distortion values and field of view.
 */
using System;

[Serializable]
public class GlassInfo
{
	public string id;
	public string name;
	public float[] distortion;
	public int fov;
}
