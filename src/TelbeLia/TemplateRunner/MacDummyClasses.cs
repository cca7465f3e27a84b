/*
 * An internal class whose only member is an empty public constructor; it holds no state.
 */
namespace TelbeLia.TemplateRunner
{
	internal class MacDummyClasses
	{
		public MacDummyClasses()
		{
		}
	}
}
