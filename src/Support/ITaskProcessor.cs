/*
 * Contract for handling a single domain Task passed in by the caller.
 */
using CalsaVel.Domain;

namespace CalsaVel.Support
{
	public interface ITaskProcessor
	{
		void Process(Task taskToProcess);
	}
}
