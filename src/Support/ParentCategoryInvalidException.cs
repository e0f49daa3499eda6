/*
 * An exception carrying only a message, which is passed straight to Exception.
 */
using System;

namespace CalsaVel.Support
{
  public class ParentCategoryInvalidException : Exception
  {
    public ParentCategoryInvalidException(String _message)
      : base(_message)
    {}
  }
}
