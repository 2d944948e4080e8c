/*
 * A XAML markup extension that formats text with string.Format, where the format and each argument
 * may be a constant or a binding. ProvideValue wraps the format first and then the arguments into
 * a one-way MultiBinding. Its shared converter takes the first value as the format and the rest as
 * arguments, and a bad format is logged and shown with a prefix instead of thrown.
 */
using PCWidget.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace PCWidget.Utility
{
	/// <summary>
	/// A FormatExtension object components.
	/// </summary>
	public class FormatExtension : MarkupExtension
	{
		/// <summary>
		/// The BoundFormatConverter.
		/// </summary>
		public class BoundFormatConverter : IMultiValueConverter
		{
			/// <summary>
			/// Formats the first value with the remaining values as arguments.
			/// </summary>
			public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
			{
				// ProvideValue always adds the format binding, so this check only fires when the
				// converter is used elsewhere.
				if (values.Length == 0)
					throw new ArgumentException("values must have at least one element", "parameter");

				string format = values[0] == null ? string.Empty : values[0].ToString();
				try
				{
					// With values {"{0}-{1}", 3, 4}, case 3 returns "3-4". More than three
					// arguments go through the array overload.
					switch (values.Length)
					{
						case 1:
							return format;
						case 2:
							return string.Format(format, values[1]);
						case 3:
							return string.Format(format, values[1], values[2]);
						case 4:
							return string.Format(format, values[1], values[2], values[3]);
						default:
							return string.Format(format, values.Skip(1).ToArray());
					}
				}
				catch (FormatException formatExcep)
				{
					Logger.Current.Exception(formatExcep);
					// For example, format "{2}" with one argument throws and yields
					// "[FormatError]{2}".
					return "[FormatError]" + format;
				}
			}

			public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// One stateless converter instance is shared by every FormatExtension.
		/// </summary>
		private static IMultiValueConverter converter_ = new BoundFormatConverter();
		
		private readonly object format_;
		private readonly object[] extensionArgs_;

		public FormatExtension(object format, object arg1) : this(format, new [] { arg1 }) { }
		public FormatExtension(object format, object arg1, object arg2) : this(format, new [] { arg1, arg2 }) { }
		public FormatExtension(object format, object arg1, object arg2, object arg3) : this(format, new [] { arg1, arg2, arg3 }) { }

		public FormatExtension(object format, object[] args)
		{
			if (!(format is string) && !(format is BindingBase))
				throw new ArgumentException("format must be string or binding", "format");

			format_ = format;
			extensionArgs_ = args;
		}

		/// <summary>
		/// Builds a one-way MultiBinding of the format and its arguments.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			var multiBinding = new MultiBinding { Mode = BindingMode.OneWay };
			multiBinding.Converter = converter_;

			// A constant is wrapped in a Binding whose Source is the value itself, so it reaches
			// the converter unchanged.
			var subBinding = (format_ as BindingBase) ?? new Binding { Source = format_ };
			multiBinding.Bindings.Add(subBinding);

			foreach (object arg in extensionArgs_)
			{
				subBinding = (arg as BindingBase) ?? new Binding { Source = arg };
				multiBinding.Bindings.Add(subBinding);
			}

			return multiBinding.ProvideValue(serviceProvider);
		}
	}
}
