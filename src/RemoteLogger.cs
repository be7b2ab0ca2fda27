using UnityEngine;

/// <summary>
/// Writes a level's play record, one row of fields, to the log.
/// </summary>
public class RemoteLogger : MonoBehaviour {

	public void SendLog(string[] row)
	{
		Debug.Log("Level log: " + string.Join(";", row));
	}
}
