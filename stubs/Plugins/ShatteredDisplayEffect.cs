// Stand-in for the shattered screen effect: prints that it ran.
using UnityEngine;

public class ShatteredDisplayEffect : MonoBehaviour
{
	public void OnExecute() => Player.Print("[effect] shattered display");
}
