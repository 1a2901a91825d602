using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent
{
    public static class Clonehelper
    {
        /// <summary>
        /// Returns a new, untracked entity holding a copy of every column of the source.
        /// </summary>
        public static T Clone<T>(this T source) where T : new()
        {
            T copy = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    property.SetValue(copy, property.GetValue(source));
                }
            }
            return copy;
        }

        /// <summary>
        /// Clears the store-generated key, so the entity is added as a new row and not taken for
        /// the row it was cloned from. The entities have no navigation properties, so there is no
        /// hierarchy to walk.
        /// </summary>
        public static void ClearEntityReference<T>(this T entity, bool checkHierarchy = true)
        {
            foreach (PropertyInfo property in entity.GetType().GetProperties())
            {
                if (property.IsDefined(typeof(KeyAttribute)))
                {
                    property.SetValue(entity, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null);
                }
            }
        }
    }
}
