using UnityEngine;

public class ToolBoxHandler : MonoBehaviour {

	/// <summary>
	/// Whether the toolbox is open; MechanicPlay closes it when the mechanic leaves the tool spot.
	/// </summary>
	public static bool Toolkiton;

	// A click on the ToolBoxButton opens the toolbox.
	void OnClick () {
		Toolkiton=true;
	}
}
