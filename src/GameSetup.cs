using UnityEngine;

public class GameSetup : MonoBehaviour {

	/// <summary>
	/// Set by MechanicPlay when a level ends.
	/// </summary>
	public static bool isLevelFinish;
}
