using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// This class can be used when you wish to load data asynchronously. You can use this class to allow you to observe how far along the method call is and whether the method has finished with its execution.
/// </summary>
public class ALTARIOAsyncOperation
{
	public ObscuredFloat progress = 0f;

	public ObscuredBool is_done = false;

	public virtual IEnumerator callAsync(params object[] arguments)
	{
		// Base version returns after one step and never sets progress or is_done. Subclasses
		// override it to report both.
		yield return 1;
	}
}
