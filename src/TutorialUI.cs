/*
 * Steps through a serialized list of tool tips, each with its text and a position. Opening shows
 * the tool tip object and fills it from the step at tutorial_step_index. Closing hides it and
 * advances the index, so open and close are expected to alternate.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialUI : MonoBehaviour 
{
	//**************************************************************************************//
	//************************************* References **************************************//
	//**************************************************************************************//
	public Text tool_tip_text;
	public GameObject tool_tip_game_object;


	//**************************************************************************************//
	//*********************************** Members Variables *********************************//
	//**************************************************************************************//
	[System.Serializable]
	public struct TutorialStep
	{
		public Vector2 tool_tip_coordinates;
		public ObscuredString tool_tip_string;
		public ObscuredFloat tool_tip_open_timer;
		public ObscuredFloat tool_tip_close_timer;
	}
	/// <summary>
	/// Index into tutorial_steps; once it reaches the array length, both triggers return without
	/// doing anything.
	/// </summary>
	public ObscuredInt tutorial_step_index;
	[SerializeField]
	protected TutorialUI.TutorialStep[] tutorial_steps;

	//**************************************************************************************//
	//************************************ AllFunctions ************************************//
	//**************************************************************************************//

	//////////////////////////////////////////////////
	//main functions
	private void setToolTipValues()
	{
		setToolTipTextField();
		setToolTipCoordinates();
	}
	private void setToolTipTextField()
	{
		tool_tip_text.text = tutorial_steps[tutorial_step_index].tool_tip_string;
	}
	private void setToolTipCoordinates()
	{
		// The Vector2 is widened to a Vector3 with a z of 0 and set as the world position.
		tool_tip_game_object.transform.position = tutorial_steps[tutorial_step_index].tool_tip_coordinates;
	}

	private void openToolTipTrigger()
	{
		// Guards the array access in setToolTipValues, which only indexes valid steps.
		if (tutorial_step_index >= tutorial_steps.Length)
		{
			return;
		}

		tool_tip_game_object.SetActive (true);
		setToolTipValues();
	}
	private void closeToolTipTrigger()
	{
		if (tutorial_step_index >= tutorial_steps.Length)
		{
			return;
		}

		// Example: with 3 steps, closing at index 2 makes it 3, and every later open or close is
		// ignored.
		tutorial_step_index++;
		tool_tip_game_object.SetActive (false);
	}
}
