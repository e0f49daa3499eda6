/*
 * Exception with only a parameterless constructor, so it carries the base class's default message.
 */
using System;

namespace CalsaVel.Support
{
    public class ServiceCallsNotFinishedException : Exception
    {
        public ServiceCallsNotFinishedException() : base() { }
    }
}
