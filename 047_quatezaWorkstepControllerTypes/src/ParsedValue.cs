/*
 * Holds a value together with a flag that tells whether it was absent from the XML, so a default
 * can be told apart from an explicit setting.
 */
namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// ParsedValue
	/// </summary>
	public class ParsedValue<T>
	{
		public ParsedValue()
		{
		}

		public ParsedValue(T defaultValue, bool notSetInXml = false)
		{
			_value = defaultValue;
			_notSetInXml = notSetInXml;
		}

		private bool _notSetInXml;
		private T _value;
		
		public T Value
		{
			get => _value;
			set
			{
				_value = value;
				_notSetInXml = false; //If a value is set, its always set
			}
		}

		public bool NotSetInXml => _notSetInXml;

		/// <summary>
		/// Sets both the value and the flag at once and returns this, so calls can be chained.
		/// </summary>
		public ParsedValue<T> Update(T value, bool notSetInXml)
		{
			_value = value;
			_notSetInXml = notSetInXml;
			return this;
		}
	}
}
