using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A value with the weight it has in a weighted random pick (RNGUtility.getWeightedRandomInt).
/// </summary>
public class WeightedInt
{
    public ObscuredInt value;
    public ObscuredInt weight;

    public WeightedInt(ObscuredInt the_value, ObscuredInt the_weight)
    {
        value = the_value;
        weight = the_weight;
    }
}
