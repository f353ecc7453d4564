/*
 * Each helper returns the new value and sets the caller's ref flag to true when it differs from
 * the old one, so several field updates can share one flag. The flag is never reset to false.
 */
using System; 
using System.Collections.Generic; 

namespace AuditCore 
{
	public class ChangeDetector
	{
		public static string SetStringIfChanged(string oldValue, string newValue, ref bool changed)
		{
			if (oldValue != newValue)
			{
				changed = true;
			}
			return newValue;
		}

		public static DateTime SetDateTimeIfChanged(DateTime? oldValue, DateTime newValue, ref bool changed)
		{
			// A missing old date always counts as a change.
			if (!oldValue.HasValue || oldValue.GetValueOrDefault() != newValue)
			{
				changed = true;
			}
			return newValue;
		}

		public static QuestionType SetQuestionTypeIfChanged(object oldValue, QuestionType newValue, ref bool changed)
		{
			// A null or empty old value counts as a change. Otherwise it is parsed with
			// Enum.Parse, which throws on text that names no member.
			if (oldValue == null || oldValue.ToString() == "")
			{
				changed = true;
			}else
			{
				QuestionType oldType = (QuestionType)Enum.Parse(typeof(QuestionType),oldValue.ToString());
				if (oldType != newValue)
				{
					changed = true;
				}
			}

			return newValue;
		}
	}

	[Serializable]
	public enum QuestionType
	{
		Radiobox,
		Checkbox,
		Textbox
	}
}
