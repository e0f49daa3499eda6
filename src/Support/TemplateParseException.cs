using System;

namespace CalsaVel.Support
{
	/// <summary>
	/// Thrown When a tag could not be parsed
	/// </summary>
	[Serializable]
	public class TemplateParseException : Exception
	{
		public TemplateParseException() : base(string.Empty)
		{ }

		public TemplateParseException(string _message) : base(_message)
		{ }

		public TemplateParseException(string _message, Exception _exception) : base(_message,_exception)
		{ }
	}

} // EOnamespace
