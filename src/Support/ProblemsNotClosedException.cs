/*
 * An exception with no message or inner exception of its own.
 */
using System;

namespace CalsaVel.Support
{
  public class  ProblemsNotClosedException : Exception
  {
    public ProblemsNotClosedException()
        : base()
    {}
  }
}
