using System.Reflection;

namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// This attribute is used to represent a string value
    /// for a value in an enum.
    /// </summary>
    public class StringValue : System.Attribute
    {
        private readonly string _value;

    /// <summary>
    /// Constructor specifying the StringValue
    /// </summary>
    /// <param name="value">The StringValue</param>
    public StringValue(string value)
    {
      _value = value;
    }

    /// <summary>
    /// Gets the value 
    /// </summary>
    public string Value
    {
      get { return _value; }
    }
    }

    /// <summary>
    /// Returns the string value
    /// </summary>
    public static class StringEnum
    {
        /// <summary>
        /// Gets the string value
        /// </summary>
        /// <param name="value">the string value</param>
        /// <returns>the attribute</returns>
        public static string GetStringValue(System.Enum value)
        {
            // Get the field
            string output = null;
            System.Type type = value.GetType();
            // The field is found by the enum name, so a value matching no single named member,
            // such as a combined flags value, has no field and fi is null.
            FieldInfo fi = type.GetField(value.ToString());

            // Get the string value attributes
            StringValue[] attributes = fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];

            // Return the first if there was a match.
            if (attributes.Length > 0)
                output = attributes[0].Value;

            // Returns null when the enum member has no StringValue attribute; when several are
            // present, the first returned by reflection is used.
            return output;
        }
    }
}
