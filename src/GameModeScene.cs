/*
 * Base MonoBehaviour for the stage scripts; it holds a camera state machine reference that
 * subclasses can use.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameModeScene : MonoBehaviour
{
  protected CameraStateMachine camera_state_machine;

  private void Awake()
  {
  }
}
