namespace Peltazo.Common.BaseDal
{
    /// <summary>
    /// Base of the Reports DALs; they hold all their SQL themselves.
    /// </summary>
    public class BaseDal
    {
    }

    /// <summary>
    /// Marks a DAL of entity T keyed by K.
    /// </summary>
    public interface IPeltazoDal<T, K>
    {
    }
}
