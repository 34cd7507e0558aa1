/*
 * Keeps a row of children scrolling without end: while the mouse button is up, Update moves a
 * child from one end of the row to the other and shifts the row by the same fixed distance, so the
 * visible content does not jump.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class InfiniteScrollbar : MonoBehaviour
{
	protected ObscuredFloat hack_timer = 0.0001f;
	protected ObscuredFloat automatic_adjustment_distance = 530f;

	//Initialization
	void Start()
	{
		/*
		 * Hack to prevent scrollbar from going to its 0 position
		 */
		GetComponentInParent<ScrollRect>().elasticity = 0;
		transform.GetChild(transform.childCount - 1).SetAsFirstSibling();
		transform.GetChild(transform.childCount - 1).SetAsFirstSibling();
		transform.localPosition += new Vector3(-400f, 0, 0);
	}

	void Update()
	{
		// Elasticity stays zero from Start until this short timer runs out, then is set to 0.1.
		if (hack_timer > 0)
		{
			hack_timer -= Time.deltaTime;
			GetComponentInParent<ScrollRect>().elasticity = 0.1f;
			return;
		}

		if (!Input.GetMouseButton(0))
		{
			if (transform.localPosition.x < -1400)
			{
				repositionFirstChild();
			}

			if (transform.localPosition.x > -800)
			{
				repositionLastChild();
			}
		}
	}

	void repositionLastChild()
	{
		transform.GetChild(transform.childCount - 1).SetAsFirstSibling();
		transform.localPosition -= new Vector3(automatic_adjustment_distance, 0, 0);
	}

	void repositionFirstChild()
	{
		transform.GetChild(0).SetAsLastSibling();
		transform.localPosition += new Vector3(automatic_adjustment_distance, 0, 0);
	}
}
