// Stands in for the UBER shader asset's UBER_PresetParamSection, the type of a field that
// UBER_MaterialPresetCollection keeps; nothing reads it, so it has no members.
public enum UBER_PresetParamSection { }
