// Part of the plain stand-in for BepInEx (the mod loader): turns setting values into file text and back.
using System;
using System.Globalization;
using System.Text;

namespace BepInEx.Configuration
{
    /// <summary>
    /// Converts the setting types the stand-in supports (string, bool, the integer types, float,
    /// double, decimal, enums) to and from their text in a config file, with InvariantCulture.
    /// Booleans are written lower-case and read case-insensitively.
    /// </summary>
    public static class TomlTypeConverter
    {
        public static bool CanConvert(Type type)
        {
            return type == typeof(string) || type == typeof(bool) || type.IsEnum || IsNumber(type);
        }

        private static bool IsNumber(Type type)
        {
            return type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
                || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong)
                || type == typeof(float) || type == typeof(double) || type == typeof(decimal);
        }

        public static string ConvertToString(object value, Type valueType)
        {
            if (!CanConvert(valueType))
            {
                throw new InvalidOperationException($"Cannot convert from type {valueType}");
            }
            if (value == null)
            {
                return "";
            }
            if (valueType == typeof(string))
            {
                return Escape((string)value);
            }
            if (valueType == typeof(bool))
            {
                return ((bool)value) ? "true" : "false";
            }
            if (valueType.IsEnum)
            {
                return value.ToString();
            }
            return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
        }

        public static object ConvertToValue(string value, Type valueType)
        {
            if (!CanConvert(valueType))
            {
                throw new InvalidOperationException($"Cannot convert to type {valueType.Name}");
            }
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (valueType == typeof(string))
            {
                return Unescape(value);
            }
            string text = value.Trim();
            if (valueType == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (valueType.IsEnum)
            {
                return Enum.Parse(valueType, text, true);
            }
            if (valueType == typeof(float))
            {
                return float.Parse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            if (valueType == typeof(double))
            {
                return double.Parse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            if (valueType == typeof(decimal))
            {
                return decimal.Parse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(text, valueType, CultureInfo.InvariantCulture);
        }

        private static string Escape(string text)
        {
            var builder = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': builder.Append(@"\\"); break;
                    case '\n': builder.Append(@"\n"); break;
                    case '\r': builder.Append(@"\r"); break;
                    case '\t': builder.Append(@"\t"); break;
                    default: builder.Append(c); break;
                }
            }
            return builder.ToString();
        }

        private static string Unescape(string text)
        {
            var builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    switch (next)
                    {
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        case 't': builder.Append('\t'); break;
                        case '\\': builder.Append('\\'); break;
                        default: builder.Append('\\').Append(next); break;
                    }
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
