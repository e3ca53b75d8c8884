/*
 * Turns an enum value into the text of its DescriptionAttribute, or into the value's name when it
 * has none.
 */
namespace RaldaRex.Devices.BioRadio.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    static class EnumHelper
    {
        internal static String GetDescription(this Enum enumValue)
        {
            // GetField finds nothing for undefined numbers or combined flags, whose ToString is
            // not one member name, so fieldInfo can be null.
            FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            DescriptionAttribute[] attributes = (fieldInfo == null) ? null : (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Without an attribute the ToString text is returned, so an undefined value 7 gives
            // "7".
            String retVal = (attributes == null || attributes.Length == 0) ? enumValue.ToString() : attributes[0].Description;
            return retVal;
        }
    }
}
