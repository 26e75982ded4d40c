// Stand-in for Mono.GetOptions, which no registry serves: the members that AppServer calls, with
// the parsing handed to Mono.Options.
using System;
using System.Collections.Generic;
using System.Reflection;
using Mono.Options;

namespace Mono.GetOptions
{
	public enum OptionsParsingMode
	{
		Linux = 1,
		Windows = 2,
		Both = 3
	}

	/// <summary>
	/// Marks a public field of an Options subclass as an option; its long name is the field name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class OptionAttribute : Attribute
	{
		public string Description;
		public char ShortForm;

		public OptionAttribute(string description, char shortForm)
		{
			Description = description;
			ShortForm = shortForm;
		}
	}

	/// <summary>
	/// Fills the subclass's option fields from the command line; what is no option ends in
	/// RemainingArguments.
	/// </summary>
	public class Options
	{
		public OptionsParsingMode ParsingMode = OptionsParsingMode.Both;
		public string[] RemainingArguments = new string[0];

		public void ProcessArgs(string[] args)
		{
			List<string> remaining = new List<string>();
			List<string> options = new List<string>();
			foreach (string arg in args)
			{
				// Slash switches are options only in the Windows modes.
				if (arg.StartsWith("/") && (ParsingMode & OptionsParsingMode.Windows) == 0)
					remaining.Add(arg);
				else if (arg.StartsWith("-") && (ParsingMode & OptionsParsingMode.Linux) == 0)
					remaining.Add(arg);
				else
					options.Add(arg);
			}
			remaining.AddRange(BuildOptionSet().Parse(options));
			RemainingArguments = remaining.ToArray();
		}

		OptionSet BuildOptionSet()
		{
			OptionSet set = new OptionSet();
			foreach (FieldInfo field in GetType().GetFields())
			{
				OptionAttribute option = (OptionAttribute)System.Attribute.GetCustomAttribute(field, typeof(OptionAttribute));
				if (option == null)
					continue;
				FieldInfo target = field;
				string prototype = option.ShortForm + "|" + field.Name;
				if (field.FieldType == typeof(bool))
					set.Add(prototype, option.Description, v => target.SetValue(this, v != null));
				else
					set.Add(prototype + "=", option.Description, v => target.SetValue(this, Convert.ChangeType(v, target.FieldType)));
			}
			return set;
		}

		public void DoAbout()
		{
			Assembly a = Assembly.GetEntryAssembly() ?? GetType().Assembly;
			Console.WriteLine("{0} {1}", AssemblyText<AssemblyTitleAttribute>(a, t => t.Title), a.GetName().Version);
			Console.WriteLine(AssemblyText<AssemblyCopyrightAttribute>(a, t => t.Copyright));
			Console.WriteLine(AssemblyText<AssemblyDescriptionAttribute>(a, t => t.Description));
			Console.WriteLine();
		}

		public void DoHelp()
		{
			DoAbout();
			Console.WriteLine("Usage: {0} [options]", Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly().GetName().Name : "program");
			Console.WriteLine("Options:");
			BuildOptionSet().WriteOptionDescriptions(Console.Out);
		}

		static string AssemblyText<T>(Assembly a, Func<T, string> value) where T : Attribute
		{
			T attribute = (T)System.Attribute.GetCustomAttribute(a, typeof(T));
			return attribute == null ? "" : value(attribute);
		}
	}
}
