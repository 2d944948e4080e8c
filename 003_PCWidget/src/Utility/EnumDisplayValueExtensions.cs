/*
 * Reads the DisplayAttribute of an enum member to get a display name and a sort order, falling
 * back to the member name and 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Resources;

namespace PCWidget.Utility
{
    static class EnumDisplayValueExtensions
    {
        public static string ToName<T>( this T source )
            where T : Enum
        {
            if( source is null )
            {
                throw new ArgumentException( "source is null." );
            }

            // The field is looked up by the value's ToString(). A flags combination or undefined
            // number has no such field, and the lookup then throws.
            var attribute = source.GetType().GetField( source.ToString()) !.GetCustomAttribute<DisplayAttribute>();

            if( attribute != null && !string.IsNullOrEmpty( attribute.GetName() ) )
            {
                Type? resourceType = attribute.ResourceType;
                if( resourceType is not null)
                {
                    // When ResourceType is set, Name is a resource key, looked up for the current
                    // UI culture.
                    ResourceManager rm = new( resourceType );
                    return rm.GetString( attribute.Name )!;
                }
                return attribute.Name!;
            }

            return source.ToString();
        }

        public static int GetOrder<T>( this T source )
            where T : Enum
        {
            var attribute = source.GetType().GetField( source.ToString()) !.GetCustomAttribute<DisplayAttribute>();

            // Order is read only after GetOrder() shows it was set, because the Order property
            // throws when it is unset.
            if( attribute != null && attribute.GetOrder().HasValue )
            {
                return attribute.Order;
            }

            return 0;
        }
    }
}
