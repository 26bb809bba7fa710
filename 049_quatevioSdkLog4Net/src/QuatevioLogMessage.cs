using System.Collections.Generic;
using quatevio.Sdk.Log4Net.Utils;

namespace quatevio.Sdk.Log4Net
{
	/// <summary>
	/// A message template with named values; ToString fills every {Name} placeholder with its
	/// value and lists the values that have no placeholder after it, so log4net renders the plain
	/// text.
	/// </summary>
	public abstract class QuatevioLogMessage
	{
		public string Template { get; protected set; }

		public ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>> Properties { get; } = new ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>>();

		public string ErrorId { get; private set; }

		private static readonly QuatevioLogPropertyKey ErrorIdKey = QuatevioLogPropertyKey.Create("ErrorId");

		protected static T Fill<T>(T message, string template, string errorId, (QuatevioLogPropertyKey, string)[] properties) where T : QuatevioLogMessage
		{
			message.Template = template;
			message.ErrorId = errorId;
			if (errorId != null)
			{
				message.Properties.Add(new KeyValuePair<QuatevioLogPropertyKey, string>(ErrorIdKey, errorId));
			}
			foreach ((QuatevioLogPropertyKey key, string value) in properties)
			{
				message.Properties.Add(new KeyValuePair<QuatevioLogPropertyKey, string>(key, value));
			}
			return message;
		}

		public override string ToString()
		{
			string text = Template ?? string.Empty;
			List<string> unplaced = new List<string>();
			foreach (KeyValuePair<QuatevioLogPropertyKey, string> property in Properties)
			{
				string placeholder = "{" + property.Key.Name + "}";
				if (text.Contains(placeholder))
				{
					text = text.Replace(placeholder, property.Value);
				}
				else
				{
					unplaced.Add(property.Key.Name + "=" + property.Value);
				}
			}
			return unplaced.Count == 0 ? text : text + " [" + string.Join(", ", unplaced) + "]";
		}
	}

	public class ImmutableQuatevioLogMessage : QuatevioLogMessage
	{
		public static QuatevioLogMessage Create(string template, params (QuatevioLogPropertyKey, string)[] properties)
		{
			return Fill(new ImmutableQuatevioLogMessage(), template, null, properties);
		}

		public static QuatevioLogMessage Create(string template, string errorId, params (QuatevioLogPropertyKey, string)[] properties)
		{
			return Fill(new ImmutableQuatevioLogMessage(), template, errorId, properties);
		}
	}

	public class MutableQuatevioLogMessage : QuatevioLogMessage
	{
		public static MutableQuatevioLogMessage Create(string template, params (QuatevioLogPropertyKey, string)[] properties)
		{
			return Fill(new MutableQuatevioLogMessage(), template, null, properties);
		}

		public static MutableQuatevioLogMessage Create(string template, string errorId, params (QuatevioLogPropertyKey, string)[] properties)
		{
			return Fill(new MutableQuatevioLogMessage(), template, errorId, properties);
		}
	}
}
