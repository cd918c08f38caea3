/*
 * Lets XAML bind to an enum's members: the constructor takes an enum type, rejects null or
 * non-enum types, and ProvideValue returns Enum.GetValues for that type.
 */
using System;
using System.Windows.Markup;

namespace TorriNo.Enums {
    public class EnumBindingSourceExtension : MarkupExtension {
        public Type EnumType { get; private set; }

        public EnumBindingSourceExtension(Type enumType) {
            if (enumType == null || !enumType.IsEnum)
                throw new Exception("Tried casting non-enum as enum type.");

            EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return Enum.GetValues(EnumType);
        }
    }
}
