namespace TORTEZA.Reader
{
    /// <summary>
    /// What a reader factory is given to make a reader; the base of each reader's own parameters.
    /// </summary>
    public class CreateParam
    {
    }
}
