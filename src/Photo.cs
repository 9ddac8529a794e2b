/*
 * Serializable pair of strings for a photo's big and small versions.
 */
using System;

[Serializable]
public class Photo
{
	public string big;

	public string small;
}
