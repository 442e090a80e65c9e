/*
 * Adjusts how properties and enum values appear in a property grid. PropertyDescriptorEx wraps an
 * existing descriptor and replaces its display name, description and read-only flag; value access,
 * reset and serialization pass straight to the wrapped descriptor. EnumConverterEx translates enum
 * values to and from strings through a dictionary. GlobalizedEnumConverter fills that dictionary
 * from resource strings keyed by each member's name.
 */
namespace MMO
{
	using System;
    using System.Collections.Generic;
	using System.ComponentModel;
    using System.Resources;
    using MMO.Properties;


    ///
    /// Modified PropertyDescriptor:
    ///              1) Changes to the display name
    ///              2) Changes to the description
    ///              3) Changes to the read-only state
    ///              
    public class PropertyDescriptorEx : PropertyDescriptor
    {
        /// <summary>
        /// All value access is forwarded here, so the wrapper holds no property value of its own.
        /// </summary>
        private PropertyDescriptor basePropertyDescriptor;
        private string displayName = "";
        private string description = "";
        private bool isReadOnly;

        /// <summary>
        /// The four constructors differ only in which overrides they set. Overrides left unset keep
        /// the empty default and fall back to the wrapped descriptor, and the read-only flag is
        /// copied from it unless it is passed in.
        /// </summary>
        public PropertyDescriptorEx(PropertyDescriptor basePropertyDescriptor)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            this.isReadOnly = basePropertyDescriptor.IsReadOnly;
        }

        public PropertyDescriptorEx(PropertyDescriptor basePropertyDescriptor, string displayName)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            this.displayName = displayName;
            this.isReadOnly = basePropertyDescriptor.IsReadOnly;
        }

        public PropertyDescriptorEx(PropertyDescriptor basePropertyDescriptor, string displayName, bool isReadOnly)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            this.displayName = displayName;
            this.isReadOnly = isReadOnly;
        }

        public PropertyDescriptorEx(PropertyDescriptor basePropertyDescriptor, string displayName, string description)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            this.displayName = displayName;
            this.description = description;
            this.isReadOnly = basePropertyDescriptor.IsReadOnly;
        }

        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }


        public override Type ComponentType
        {
            get { return basePropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// Passing an empty name to a constructor has the same effect as passing none: the wrapped
        /// descriptor's name is shown.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.displayName))
                    return displayName;
                else
                    return basePropertyDescriptor.DisplayName;
            }
        }

        public override string Description
        {
            get
            {
                if (description.Length > 0)
                    return description;
                else
                    return basePropertyDescriptor.Description;
            }
        }

        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }

        /// <summary>
        /// Returns the flag fixed at construction, not a live value from the wrapped descriptor;
        /// SetValue is still forwarded whatever this reports.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return this.isReadOnly; }
        }

        public override string Name
        {
            get { return basePropertyDescriptor.Name; }
        }

        public override Type PropertyType
        {
            get { return basePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override void SetValue(object component, object value)
        {
            basePropertyDescriptor.SetValue(component, value);
        }
    }

//-------------------------
// Enum Converter Classes
//-------------------------
    public class EnumConverterEx<T> : System.ComponentModel.EnumConverter
    {

        /// <summary>
        /// Maps each enum value to its display string and is read in both directions. ConvertTo
        /// needs every value it converts to be a key here, because the indexer throws
        /// KeyNotFoundException for a missing one.
        /// </summary>
        public Dictionary<T, string> enumValues = new Dictionary<T, string>();

        public EnumConverterEx(Type enumType)
            : base(enumType)
        {
            // See the derived class GlobalizedEnumConverter<T>!!
        }

        /// <summary>
        /// A string is looked up by its display text, scanning the pairs for the first one whose
        /// text matches exactly. Unmatched text yields null instead of falling through to the base
        /// enum parsing. Any other value goes to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                if (enumValues.ContainsValue((string)value))
                {
                    foreach (KeyValuePair<T, string> pair in enumValues)
                    {
                        if (pair.Value == (string)value)
                            return pair.Key;
                    }
                }
                return null;
            }
            else
                return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Only values of type T converted to string use the dictionary; other values or targets go
        /// to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is T)
                    return enumValues[(T)value];
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

    } // EnumConverterEx

    public class GlobalizedEnumConverter<T> : EnumConverterEx<T>
    {
        /// <summary>
        /// The dictionary is filled from the members of T, while the base converter receives
        /// enumType. Each member's ToString name is used as the resource key: a member named Points
        /// looks up the resource string Points. A missing resource stores null as the display text.
        /// </summary>
        public GlobalizedEnumConverter(Type enumType)
            : base(enumType)
        {
            enumValues.Clear();
            foreach (T enumValue in Enum.GetValues(typeof(T)))
            {
                enumValues.Add(enumValue, Resources.ResourceManager.GetString(enumValue.ToString()));
            }
        }
    } // GlobalizedEnumConverter
}
