/*
 * Copies public property values by name from any object into a newly created object of the
 * requested type, using reflection and skipping values that cannot be copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalviLio
{
    internal static class ExtensionMethods
    {
        private static void MatchAndMap<TSource, TDestination>(this TSource source, TDestination destination)
            where TSource : class, new()
            where TDestination : class, new()
        {
             // If the source or destination is null, nothing is copied, so HmsMapProperties then
             // returns a default instance.
             if (source != null && destination != null)
            {
                List<PropertyInfo> sourcePropertyInfo = source.GetType().GetProperties().ToList();
                List<PropertyInfo> destinationPropertyInfo = destination.GetType().GetProperties().ToList();
                foreach (var sourceProperty in sourcePropertyInfo)
                {
                    // Names must match exactly, including case. A source property with no property
                    // of the same name on the destination is skipped.
                    var destinationProperty = destinationPropertyInfo.Find(item => item.Name == sourceProperty.Name);
                    if (destinationProperty != null)
                    {
                        try
                        {
                            // A type mismatch, a read-only target or a getter that throws raises
                            // an exception here. The exception is swallowed, and that property
                            // keeps its previous value.
                            destinationProperty.SetValue(destination, sourceProperty.GetValue(source, null), null);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
            }
        }

        internal static TDestination HmsMapProperties<TDestination>(this object source) where TDestination : class, new()
        {
            TDestination destinationObj = new TDestination();
            source.MatchAndMap(destinationObj);
            return destinationObj;
        }
    }
}
