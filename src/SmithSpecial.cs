using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// FUNCTION: Create a bunch of illusionary smith hunters where as we have one smith hunter and a bunch of fake
/// smith hunters that are mimicking his movements but are in the wrong spot. It's a sci-fi concept that is
/// possibly invented in the future.
/// </summary>

public class SmithSpecial : CharacterSpecial
{
    [SerializeField]
    GameObject fake_smith_agent_prefab;

    /// <summary>
    /// Spawns one fake agent two units to the side the character faces: at x 10 it lands at x 8
    /// when mirrored, else at x 12.
    /// </summary>
    public void spawnAgent()
    {
        // variables
        ObscuredVector2 agent_position;

        if (GetComponent<BaseCharacter>().is_mirrored)
        {
            agent_position = new Vector2(transform.position.x - 2.0f, transform.position.y);
        }
        else
        {
            agent_position = new Vector2(transform.position.x + 2.0f, transform.position.y);
        }

        // create our agent
        GameObject new_agent = GameObject.Instantiate(fake_smith_agent_prefab, (Vector2)agent_position, Quaternion.identity);

        // Parenting waits a frame, so the agent sits at its world spawn point first and then
        // follows this character.
        StartCoroutine(waitForEndOfFrame(new_agent));
    }

    /// <summary>
    /// WaitForEndOfFrame resumes after rendering of the current frame, so the agent is drawn once
    /// before it becomes a child.
    /// </summary>
    IEnumerator waitForEndOfFrame(GameObject new_agent)
    {
        yield return new WaitForEndOfFrame();

        new_agent.transform.SetParent(transform);
    }
}
