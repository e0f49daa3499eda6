/*
 * Holds the percent sign as a shared wildcard constant.
 */
using System;

namespace CalsaVel.Support
{
  public class PersistenceConstants
  {
    public const String WILDCARD = "%";
  }
}
