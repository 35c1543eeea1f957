/*
 * Reads the text of the DescriptionAttribute on an enum member through reflection, returning null
 * when the value names no member or the member has no such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;
namespace RhinoNestKernel.Nesting
{
    public class EnumDescription<T>
    {
        public static string Description(T value)
        {
            // T is unconstrained: value.GetType() needs a non-null value, and Enum.GetName throws
            // when the runtime type is not an enum.
            Type type = value.GetType();
            // GetName gives null for a value that matches no declared member, such as a cast
            // number, which falls through to the null return.
            string name = Enum.GetName(type, value);
            FieldInfo fieldInfo;

            if (name != null)
            {
                fieldInfo = type.GetField(name);
                if (fieldInfo != null)
                {
                    DescriptionAttribute attribute =
                         Attribute.GetCustomAttribute(fieldInfo,
                         typeof(DescriptionAttribute)) as DescriptionAttribute;

                    if (attribute != null)
                    {
                        return attribute.Description;
                    }
                }
            }

            return null;
        }
    }
}
