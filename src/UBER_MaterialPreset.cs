/*
 * Serializable data holding a named shader and a list of property entries, each with slots for
 * float, color, vector and texture values plus a texture offset and scale.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UBER_MaterialProp
{
	[SerializeField]
	public string name;

	[SerializeField]
	public float floatValue;

	[SerializeField]
	public Color colorValue;

	[SerializeField]
	public Vector4 vectorValue;

	[SerializeField]
	public Texture textureValue;

	[SerializeField]
	public Vector2 textureOffset;

	[SerializeField]
	public Vector2 textureScale;
}

[System.Serializable]
public class UBER_MaterialPreset
{
	[SerializeField]
	public string name;

	[SerializeField]
	public Shader shader;

	[SerializeField]
	public UBER_MaterialProp[] props;
}
