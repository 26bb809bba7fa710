namespace quatevio.Sdk.Log4Net
{
	/// <summary>
	/// Name of one structured log property; the name is also the placeholder {Name} in message
	/// templates and the key in the log4net event properties.
	/// </summary>
	public class QuatevioLogPropertyKey
	{
		public string Name { get; private set; }

		public static QuatevioLogPropertyKey Create(string name)
		{
			return new QuatevioLogPropertyKey { Name = name };
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
