using System.Reflection;

namespace Peltazo.Framwork
{
    /// <summary>
    /// Escapes the angle brackets in an entity's text before it is stored.
    /// </summary>
    public static class SCharFilter
    {
        /// <summary>
        /// Replaces "&lt;" and "&gt;" in every public writable string property and returns the same
        /// entity.
        /// </summary>
        public static T Filter<T>(T entity)
        {
            if (entity == null)
                return entity;
            foreach (PropertyInfo property in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.PropertyType != typeof(string) || !property.CanWrite || !property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                string value = (string)property.GetValue(entity, null);
                if (value != null)
                    property.SetValue(entity, value.Replace("<", "&lt;").Replace(">", "&gt;"), null);
            }
            return entity;
        }
    }
}
