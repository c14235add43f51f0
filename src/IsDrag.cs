using UnityEngine;
using UnityEngine.SceneManagement;

public class IsDrag : MonoBehaviour
{
	/// <summary>
	/// Whether the hold on the stencil zoom up
	/// </summary>
	public static bool IsDraging=false;

}
