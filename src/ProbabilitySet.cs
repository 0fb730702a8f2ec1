/// <summary>
/// An id with its weight, for Calculation.GetRandomID.
/// </summary>
public class ProbabilitySet
{
    public int Id;
    public float Probability;

    public ProbabilitySet(int id, float probability)
    {
        Id = id;
        Probability = probability;
    }
}
