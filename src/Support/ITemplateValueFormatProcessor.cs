/*
 * Maps one value to another object; both are typed only as object.
 */
namespace CalsaVel.Support
{
	public interface ITemplateValueFormatProcessor
	{
		object ParseObjectValue(object _value);
	}
}
