/*
 * An exception built either from a message alone or from a message plus the inner exception that
 * caused it.
 */
using System;

namespace CalsaVel.Support
{
  public class ServiceLevelAgreementInvalidException : Exception
  {
    public ServiceLevelAgreementInvalidException(String _message)
      : base(_message)
    {}

    public ServiceLevelAgreementInvalidException(String _message, Exception _innerException)
      : base(_message, _innerException)
    {}
  }
}
