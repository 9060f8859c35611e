/*
 * Stores material presets as an asset with the current preset name, a names array and the section
 * to restore; a component hidden from the Add Component menu can hold a reference to it.
 */
using UnityEngine;

public class UBER_MaterialPresetCollection : ScriptableObject
{
	[HideInInspector]
	[SerializeField]
	public string currentPresetName;

	[HideInInspector]
	[SerializeField]
	public UBER_PresetParamSection whatToRestore;

	[HideInInspector]
	[SerializeField]
	public UBER_MaterialPreset[] matPresets;

	[HideInInspector]
	[SerializeField]
	public string[] names;
}

public class UBER_Global
{
 public static bool initPresetCollection = true;
}

[AddComponentMenu("")]
public class UBER_MaterialPresetCollectionReference : MonoBehaviour
{
	[HideInInspector]
	public UBER_MaterialPresetCollection	collectionReference;
}
