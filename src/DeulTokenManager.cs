/*
 * Spawns collectible token objects, scales their value when they are collected, and credits the
 * result to the account. spawnDeulToken creates a token from a prefab, sets its value, subscribes
 * deulTokenCollected to that token's collection event and pushes it with a random force. On
 * collection, deulTokenCollected applies deul_token_modifier, notifies listeners of
 * onDeulTokenCollected, then passes the scaled amount to Account.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class DeulTokenManager
{
    public delegate void DeulTokenCollectedDelegate(DeulToken.Earning earning);
    public static DeulTokenCollectedDelegate onDeulTokenCollected;
    private static DeulToken.DeulTokenCollectedDelegate token_collected_handler;

    public static ObscuredFloat deul_token_modifier = 1.0f;

    /// <summary>
    /// Some members share a value (Grasshopper and W19 are both 2, SL58 and KEK9 are both 3), so
    /// converting a number back to a member name cannot tell those weapons apart.
    /// </summary>
    public enum SurvivalDeulTokenRagdollShotReward
    {
        RagdollShotWithGrasshopper = 2,
        RagdollShotWithSL58 = 3,
        RagdollShotWithBottle = 10,
        RagdollShotWithSamuelJr = 7,
        RagdollShotWithClock24 = 5,
        RagdollShotWithKEK9 = 3,
        RagdollShotWithAlfred = 6,
        RagdollShotWithWastepewser = 15,
        RagdollShotWithDeanchester = 1,
        RagdollShotwithW19 = 2,
        RagdollShotWithRocketLauncher = 5,
        RagdollShotWithSandyEagle = 4

    }


    public static void spawnDeulToken(ObscuredInt the_deul_token_value, ObscuredVector2 spawn_position, ObscuredVector2 max_random_velocity_vector, ObscuredVector2 min_random_velocity_vector, bool is_puppet_masters = false)
    {
        GameObject new_deul_token = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("DeulToken"), (Vector2)spawn_position, Quaternion.identity);

        new_deul_token.GetComponent<DeulToken>().token_value = the_deul_token_value;

        // Every spawned token is wired to deulTokenCollected, so the modifier and the account
        // credit apply to all tokens created here.
        new_deul_token.GetComponent<DeulToken>().onDeulTokenCollected += deulTokenCollected;

        if (is_puppet_masters)
        {
            new_deul_token.layer = LayerMask.NameToLayer("Hair");
        }

        // Each axis is drawn on its own from the min and max vectors; for example, min (-2, 5) and
        // max (2, 10) give an x in [-2, 2] and a y in [5, 10].
        ObscuredFloat random_x_coordinate = Random.Range((float)min_random_velocity_vector.x, (float)max_random_velocity_vector.x);

        ObscuredFloat random_y_coordinate = Random.Range((float)min_random_velocity_vector.y, (float)max_random_velocity_vector.y);


        ObscuredVector2 random_velocity_vector = new Vector2(random_x_coordinate, random_y_coordinate);

        new_deul_token.GetComponent<Rigidbody2D>().AddForce(random_velocity_vector);
    }

    
    public static void deulTokenCollected(DeulToken.Earning the_earning)
    {
        
        // The value is scaled and then truncated toward zero, so 15 tokens with a modifier of 1.5
        // become 22, not 22.5.
        the_earning.deul_token_value = (int)((int)the_earning.deul_token_value * (float)deul_token_modifier);

        // Listeners are called before Account is credited, and they receive the earning that
        // already holds the scaled value.
        if (onDeulTokenCollected != null)
        {
            onDeulTokenCollected(the_earning);
        }

        Account.addDeulTokensWithoutModifier(the_earning.deul_token_value);

    }


    /// <summary>
    /// Returns 20 whenever GameManager.new_game_mode is null, whatever the game mode type is, and 0
    /// otherwise.
    /// </summary>
    public static ObscuredInt getDeulTokenValue()
    {
        if (GameManager.new_game_mode == null)
        {
            if (GameManager.game_mode.GAME_MODE_TYPE == GameMode.GameModeType.Survival)
            {
                return 20;
            }

            return 20;
        }

        return 0;
    }

}
