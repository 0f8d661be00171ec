/*
 * Copies public instance property values by name from a source object to a target, using
 * reflection. The first overload creates the target through its public parameterless constructor
 * and then calls the second overload. Only source properties that have a setter are copied, and a
 * same-named target property must accept the value or SetValue throws.
 */
using System;
using System.Linq;
using System.Reflection;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// clone class
    /// </summary>
    public class CloneHelper
    {
        public static Tout Clone<Tin, Tout>(Tin item)
        {
            Tout clonedObject = Activator.CreateInstance<Tout>();
            Clone(item, clonedObject);

            return clonedObject;
        }
        //copy property info from source object to destination
        public static Tout Clone<Tin, Tout>(Tin source, Tout targetObject)
        {
            var sourceProperties =
                source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var targetProperties =
                targetObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var sProperty in sourceProperties)
            {
                PropertyInfo tProperty = targetProperties.FirstOrDefault(s => (s.Name == sProperty.Name));
                // The setter check is made on the source property. Source properties without a
                // setter are skipped even when the target could take the value.
                if ((tProperty != null) && (sProperty.SetMethod != null))
                {
                    tProperty.SetValue(targetObject, sProperty.GetValue(source));
                }
            }

            return targetObject;
        }
    }
}
