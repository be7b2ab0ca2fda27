using UnityEngine;

/// <summary>
/// Marks a hint object; LevelManager reveals hints in order of HintId, from 1 up.
/// </summary>
public class HintScript : MonoBehaviour {
	public int HintId;
}
