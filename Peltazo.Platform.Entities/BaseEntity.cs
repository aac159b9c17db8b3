/*
 * Requires each derived entity to name its primary key as a string.
 */
namespace Peltazo.Platform.Entities
{
    [System.Serializable]
    public abstract class BaseEntity
    {
        public abstract string PrimaryKey
        {
            get;
        }
    }
}
