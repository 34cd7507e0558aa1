using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public static class RNGUtility
{
    /// <summary>
    /// Picks one entry with a chance of its weight over the sum of all weights and returns its
    /// value. For example weights 65 and 35 pick the first entry 65 times in 100.
    /// </summary>
    public static ObscuredInt getWeightedRandomInt(List<WeightedInt> weighted_ints)
    {
        int total_weight = 0;
        foreach (WeightedInt weighted_int in weighted_ints)
        {
            total_weight += weighted_int.weight;
        }

        // The int Range excludes its upper bound, so the roll lands inside exactly one entry.
        int roll = UnityEngine.Random.Range(0, total_weight);
        foreach (WeightedInt weighted_int in weighted_ints)
        {
            if (roll < weighted_int.weight)
            {
                return weighted_int.value;
            }
            roll -= weighted_int.weight;
        }

        // Only reached when the list is empty or every weight is zero.
        throw new System.ArgumentException("No entry with a positive weight (RNGUtility:getWeightedRandomInt)");
    }
}
