using UnityEngine;
using System.Collections;

/// <summary>
/// One character's states as ShowCharaStates shows them. A struct, so the elements of a new array can
/// be written field by field.
/// </summary>
public struct CharaStatesData {
	public int hp;
	public int atk;
	public string name;
	public string nameplate;
	public string skillname;
	public string skillefect;
}
